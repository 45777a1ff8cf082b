/*
 * Switches the view between a main camera and per-player attack, break, special and intro cameras,
 * keeping the visible one in the static ActiveCamera. Start takes Camera.main as the main camera,
 * and Initialize must then find the twelve tagged cameras. Until Initialize has done so, OnCamera,
 * OpenMain, OpenIntermission and CloseIntermission return without doing anything. A switch
 * disables the current ActiveCamera before enabling the new one. OpenIntermission is a coroutine
 * that shows the main, P1 intro and P2 intro views for three seconds each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Cam : MonoBehaviour {

	[System.NonSerialized]
	public static Cam Manager;
	[System.NonSerialized]
	public static Camera ActiveCamera;

	//Attack Cameras
	private Camera P1Attack1Cam;
	private Camera P1Attack2Cam;
	private Camera P1Attack3Cam;
	private Camera P1BreakCam;
	private Camera P1IntroCam;
	private Camera P1SpecialCam;
	private Camera P2Attack1Cam;
	private Camera P2Attack2Cam;
	private Camera P2Attack3Cam;
	private Camera P2BreakCam;
	private Camera P2IntroCam;
	private Camera P2SpecialCam;

	/// <summary>
	/// Set once by Initialize and checked by every switching method, because the camera fields stay
	/// null until then.
	/// </summary>
	private bool Initialized = false;
	private Camera MainCamera;


	//Activate the default camera.
	public virtual void Start () {
		ActiveCamera = Camera.main;
		MainCamera = ActiveCamera;
	}

	public virtual void Initialize() {
		if(!Initialized) {
			// Each tag must be on an active object that has a Camera. If a tag is missing, the
			// lookup yields null and this line throws, so Initialized stays false and a later call
			// starts the lookups over.
			P1IntroCam = GameObject.FindWithTag("P1Intro").GetComponent(typeof(Camera)) as Camera;
			P1Attack1Cam = GameObject.FindWithTag("P1Attack1Cam").GetComponent(typeof(Camera)) as Camera;
			P1Attack2Cam = GameObject.FindWithTag("P1Attack2Cam").GetComponent(typeof(Camera)) as Camera;
			P1Attack3Cam = GameObject.FindWithTag("P1Attack3Cam").GetComponent(typeof(Camera)) as Camera;
			P1BreakCam = GameObject.FindWithTag("P1BreakCam").GetComponent(typeof(Camera)) as Camera;
			P1SpecialCam = GameObject.FindWithTag("P1SpecialCam").GetComponent(typeof(Camera)) as Camera;
			P2IntroCam = GameObject.FindWithTag("P2Intro").GetComponent(typeof(Camera)) as Camera;
			P2Attack1Cam = GameObject.FindWithTag("P2Attack1Cam").GetComponent(typeof(Camera)) as Camera;
			P2Attack2Cam = GameObject.FindWithTag("P2Attack2Cam").GetComponent(typeof(Camera)) as Camera;
			P2Attack3Cam = GameObject.FindWithTag("P2Attack3Cam").GetComponent(typeof(Camera)) as Camera;
			P2BreakCam = GameObject.FindWithTag("P2BreakCam").GetComponent(typeof(Camera)) as Camera;
			P2SpecialCam = GameObject.FindWithTag("P2SpecialCam").GetComponent(typeof(Camera)) as Camera;
			Initialized = true;
		}
	}

	/// <summary>Receiving the player's CameraController notification.  Cameras are toggled and ActiveCamera is replaced; Used instead of
    /// CameraController for Demo Purposes..</summary>
	/// <param name="CameraID">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="Player">
	/// A <see cref="System.Int32"/>
	/// </param>
	public virtual void OnCamera(int CameraID, int Player) {
		// Player picks the side. CameraID 1 to 3 selects that side's attack cameras, 4 its break
		// camera and 5 its special camera. Any other ID or player leaves the current camera on.
		// Example: OnCamera(4, 2) disables ActiveCamera, enables P2BreakCam and records it as
		// active.
		if(!Initialized)
			return;

		switch(Player) {
			case 1:
				switch (CameraID) {
					case 1:
						ActiveCamera.enabled = false;
						P1Attack1Cam.enabled = true;
						ActiveCamera = P1Attack1Cam;
						break;
					case 2:
						ActiveCamera.enabled = false;
						P1Attack2Cam.enabled = true;
						ActiveCamera = P1Attack2Cam;
						break;
					case 3:
						ActiveCamera.enabled = false;
						P1Attack3Cam.enabled = true;
						ActiveCamera = P1Attack3Cam;
						break;
					case 4:
						ActiveCamera.enabled = false;
						P1BreakCam.enabled = true;
						ActiveCamera = P1BreakCam;
						break;
					case 5:
						ActiveCamera.enabled = false;
						P1SpecialCam.enabled = true;
						ActiveCamera = P1SpecialCam;
						break;
					default:
					break;
				}
				break;
			case 2:
				switch (CameraID) {
					case 1:
						ActiveCamera.enabled = false;
						P2Attack1Cam.enabled = true;
						ActiveCamera = P2Attack1Cam;
						break;
					case 2:
						ActiveCamera.enabled = false;
						P2Attack2Cam.enabled = true;
						ActiveCamera = P2Attack2Cam;
						break;
					case 3:
						ActiveCamera.enabled = false;
						P2Attack3Cam.enabled = true;
						ActiveCamera = P2Attack3Cam;
						break;
					case 4:
						ActiveCamera.enabled = false;
						P2BreakCam.enabled = true;
						ActiveCamera = P2BreakCam;
						break;
					case 5:
						ActiveCamera.enabled = false;
						P2SpecialCam.enabled = true;
						ActiveCamera = P2SpecialCam;
						break;
					default:
					break;
				}
				break;
			default:
			break;
		}
	}

	/// <summary>
	/// Returns to the camera captured in Start, so Start must have run before this or MainCamera is
	/// still null.
	/// </summary>
	public virtual void OpenMain() {
		if(!Initialized)
			return;

		ActiveCamera.enabled = false;
		MainCamera.enabled = true;

		ActiveCamera = MainCamera;
	}

	public virtual IEnumerator OpenIntermission() {
		if(!Initialized)
			yield break;

		// Ready? Fight!
		OpenMain();
		// Each stage waits three seconds, so the whole intermission takes about nine seconds.
		yield return new WaitForSeconds(3);

		// Begin P1's rant ~ > Fight P2...
		ActiveCamera.enabled = false;
		// ActiveCamera is the main camera that OpenMain just enabled, so the main view is hidden
		// before P1's intro camera is shown.
		ActiveCamera = P1IntroCam;
		P1IntroCam.enabled = true;

		yield return new WaitForSeconds(3);

		// P1IntroCam is switched off by name; ActiveCamera was set to it above.
		P1IntroCam.enabled = false;
		ActiveCamera = P2IntroCam;
		P2IntroCam.enabled = true;

		yield return new WaitForSeconds(3);

		// OpenMain switches off P2IntroCam through ActiveCamera and ends the sequence on the main
		// view.
		OpenMain();
	}

	public virtual void CloseIntermission() {
		if(!Initialized)
			return;

		// Both intro cameras are turned off, but ActiveCamera is left unchanged and no other
		// camera is enabled here.
		P1IntroCam.enabled = false;
		P2IntroCam.enabled = false;
	}

	//Main
	public virtual void Main(){
		// Finds the scene's Cam component and stores it in the static Manager for other scripts to
		// call.
		Manager = FindObjectOfType(typeof(Cam)) as Cam;

		//Just to remind to set 'Manager' object.
		if (Manager == null) {
			Debug.Log("Could not locate the Camera Manager.");
		}
	}//Main()
}
