/*
 * Switches the battle view between the main camera and tagged intro, attack, break and special
 * cameras, tracking the active one in SelectedCamera. Start polls CheckCameras until
 * Game.isCameraReady and the tagged cameras are found. Until then isCamSetup stays false and the
 * switching methods return early. OnCamera picks a random camera from a player's group, OpenMain
 * returns to the main camera, and OpenIntermission cycles main, P1 intro and P2 intro views every
 * 3 s until CloseIntermission stops all coroutines. SetupCamera is a coroutine that does the same
 * tag lookup.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class CameraController : MonoBehaviour {

	/// <summary>
	/// Shared instance, assigned in Awake or Start only while still null, so a later instance never
	/// replaces it.
	/// </summary>
	[System.NonSerialized]
	public static CameraController Manager;
	
	//Our main camera
	private Camera myCamera;
	/// <summary>
	/// Becomes true once the tag lookups are done; OnCamera, OpenMain, OpenIntermission and
	/// CloseIntermission do nothing while it is false.
	/// </summary>
	public bool isCamSetup = false;
	
	//The camera we want to be active at any time
	public Camera SelectedCamera;
		
	//Cameras, arranged in arrays so that we can add more without having to change a thing in code
		public Camera[] P1Attack1Cam;
		/// <summary>
		/// Every array here is replaced by CheckCameras or SetupCamera with cameras tagged by the
		/// field's own name, so inspector assignments are overwritten once setup runs.
		/// </summary>
		public Camera[] P1Attack2Cam;
		public Camera[] P1Attack3Cam;
		public Camera[] P1BreakCam;
		public Camera P1IntroCam;
		public Camera[] P1SpecialCam;
		
		public Camera[] P2Attack1Cam;
		public Camera[] P2Attack2Cam;
		public Camera[] P2Attack3Cam;
		public Camera[] P2BreakCam;
		public Camera P2IntroCam;
		public Camera[] P2SpecialCam;
		
		/// <summary>
		/// Not looked up by tag: these stay as assigned in the inspector, and every use checks them
		/// for null.
		/// </summary>
		public Camera p1SubIntroCam;
		public Camera p2SubIntroCam;
	
	/// <summary>
	/// True while the intro cycle runs; CloseIntermission clears it.
	/// </summary>
	public bool isIntermission = false;	
	
	//New method, blegh
	public virtual void Awake(){
		if (Manager == null) Manager = (CameraController) FindObjectOfType(typeof (CameraController));
		
		// Camera.main is the camera tagged MainCamera; starting SelectedCamera on it means the
		// first switch disables the main view.
		myCamera = Camera.main;
		SelectedCamera = myCamera;
	}
	
	//New awake method because for some reason Awake no longer works correctly :D
	public virtual void Start () {
		if (Manager == null) Manager = (CameraController) FindObjectOfType(typeof (CameraController));
		myCamera = Camera.main;
		SelectedCamera = myCamera;
		
		// Polls every 0.01 s, starting after 0.01 s; CheckCameras cancels the repeat itself once
		// setup succeeds.
		InvokeRepeating("CheckCameras", 0.01f, 0.01f);
	}
	
	public virtual void CheckCameras () {
		// Does nothing until the game reports cameras ready, and nothing once setup has succeeded.
		if ( Game.isCameraReady && !isCamSetup ) {
			
			int i = 0;
			
			// Objects tagged P1Intro and P2Intro must exist by now, because GetComponent is called
			// directly on the lookup result.
			P1IntroCam = GameObject.FindWithTag("P1Intro").GetComponent<Camera>();
			P2IntroCam = GameObject.FindWithTag("P2Intro").GetComponent<Camera>();
			
			GameObject[] P1Attack1Cams = GameObject.FindGameObjectsWithTag("P1Attack1Cam");
			P1Attack1Cam = new Camera[P1Attack1Cams.Length];
			// Each array is sized to the number of tagged objects; an object without a Camera
			// leaves a null entry.
			for (i = 0; i < P1Attack1Cams.Length; i++)
				P1Attack1Cam[i] = P1Attack1Cams[i].GetComponent<Camera>();
			
			GameObject[] P1Attack2Cams = GameObject.FindGameObjectsWithTag("P1Attack2Cam");
			P1Attack2Cam = new Camera[P1Attack2Cams.Length];
			for (i = 0; i < P1Attack2Cams.Length; i++)
				P1Attack2Cam[i] = P1Attack2Cams[i].GetComponent<Camera>();
			
			GameObject[] P1Attack3Cams = GameObject.FindGameObjectsWithTag("P1Attack3Cam");
			P1Attack3Cam = new Camera[P1Attack3Cams.Length];
			for (i = 0; i < P1Attack3Cams.Length; i++)
				P1Attack3Cam[i] = P1Attack3Cams[i].GetComponent<Camera>();
			
			GameObject[] P1BreakCams = GameObject.FindGameObjectsWithTag("P1BreakCam");
			P1BreakCam = new Camera[P1BreakCams.Length];
			for (i = 0; i < P1BreakCams.Length; i++)
				P1BreakCam[i] = P1BreakCams[i].GetComponent<Camera>();
			
			GameObject[] P1SpecialCams = GameObject.FindGameObjectsWithTag("P1SpecialCam");
			P1SpecialCam = new Camera[P1SpecialCams.Length];
			for (i = 0; i < P1SpecialCams.Length; i++)
				P1SpecialCam[i] = P1SpecialCams[i].GetComponent<Camera>();
			
			
			GameObject[] P2Attack1Cams = GameObject.FindGameObjectsWithTag("P2Attack1Cam");
			P2Attack1Cam = new Camera[P2Attack1Cams.Length];
			for (i = 0; i < P2Attack1Cams.Length; i++)
				P2Attack1Cam[i] = P2Attack1Cams[i].GetComponent<Camera>();
			
			GameObject[] P2Attack2Cams = GameObject.FindGameObjectsWithTag("P2Attack2Cam");
			P2Attack2Cam = new Camera[P2Attack2Cams.Length];
			for (i = 0; i < P2Attack2Cams.Length; i++)
				P2Attack2Cam[i] = P2Attack2Cams[i].GetComponent<Camera>();
			
			GameObject[] P2Attack3Cams = GameObject.FindGameObjectsWithTag("P2Attack3Cam");
			P2Attack3Cam = new Camera[P2Attack3Cams.Length];
			for (i = 0; i < P2Attack3Cams.Length; i++)
				P2Attack3Cam[i] = P2Attack3Cams[i].GetComponent<Camera>();
			
			GameObject[] P2BreakCams = GameObject.FindGameObjectsWithTag("P2BreakCam");
			P2BreakCam = new Camera[P2BreakCams.Length];
			for (i = 0; i < P2BreakCams.Length; i++)
				P2BreakCam[i] = P2BreakCams[i].GetComponent<Camera>();
			
			GameObject[] P2SpecialCams = GameObject.FindGameObjectsWithTag("P2SpecialCam");
			P2SpecialCam = new Camera[P2SpecialCams.Length];
			for (i = 0; i < P2SpecialCams.Length; i++)
				P2SpecialCam[i] = P2SpecialCams[i].GetComponent<Camera>();
			
			// Only the first camera of each group is checked, and each group needs at least one
			// tagged object for index 0 to exist. A null there keeps setup false, so the lookup
			// runs again on the next tick.
			isCamSetup =
				P1IntroCam != null && 
					P2IntroCam != null && 
						P1Attack1Cam[0] != null && 
							P2Attack1Cam[0] != null && 
								P1Attack2Cam[0] != null && 
									P2Attack2Cam[0] != null && 
										P1Attack3Cam[0] != null && 
											P2Attack3Cam[0] != null && 
												P1BreakCam[0] != null && 
													P2BreakCam[0] != null && 
														P1SpecialCam[0] != null && 
															P2SpecialCam[0] != null;
			// On failure the warning is logged again on every tick, i.e. every 0.01 s, until all
			// cameras are found.
			if (isCamSetup)
				CancelInvoke("CheckCameras");
			else 
				Debug.LogWarning("Not all cameras have been setup. Retrying.");
		
		}
	}
	
	//Sets up the camera
	public virtual IEnumerator SetupCamera () {
		
		//If the cameras aren't ready yet, run this method again in the next frame
		if ( !Game.isCameraReady ) {
			// Waits one frame and then starts a fresh copy of itself, so it checks once per frame
			// until cameras are ready.
			yield return null;
			// Started by name so that StopCoroutine("SetupCamera") can stop it, since stopping by
			// string only affects coroutines started by string.
			StartCoroutine("SetupCamera");
		}
		else {
			
			//Security check, no need to redo if executed multiple times
			if ( !isCamSetup && Game.isCameraReady ) {
				
				int i = 0;
				
				//Load our 'trigger' cameras
				P1IntroCam = GameObject.FindWithTag("P1Intro").GetComponent<Camera>();
				P2IntroCam = GameObject.FindWithTag("P2Intro").GetComponent<Camera>();
				
				//Get the attack cameras
				GameObject[] P1Attack1Cams = GameObject.FindGameObjectsWithTag("P1Attack1Cam");
				P1Attack1Cam = new Camera[P1Attack1Cams.Length];
				for (i = 0; i < P1Attack1Cams.Length; i++)
					P1Attack1Cam[i] = P1Attack1Cams[i].GetComponent<Camera>();
				
				GameObject[] P1Attack2Cams = GameObject.FindGameObjectsWithTag("P1Attack2Cam");
				P1Attack2Cam = new Camera[P1Attack2Cams.Length];
				for (i = 0; i < P1Attack2Cams.Length; i++)
					P1Attack2Cam[i] = P1Attack2Cams[i].GetComponent<Camera>();
				
				GameObject[] P1Attack3Cams = GameObject.FindGameObjectsWithTag("P1Attack3Cam");
				P1Attack3Cam = new Camera[P1Attack3Cams.Length];
				for (i = 0; i < P1Attack3Cams.Length; i++)
					P1Attack3Cam[i] = P1Attack3Cams[i].GetComponent<Camera>();
				
				GameObject[] P1BreakCams = GameObject.FindGameObjectsWithTag("P1BreakCam");
				P1BreakCam = new Camera[P1BreakCams.Length];
				for (i = 0; i < P1BreakCams.Length; i++)
					P1BreakCam[i] = P1BreakCams[i].GetComponent<Camera>();
				
				GameObject[] P1SpecialCams = GameObject.FindGameObjectsWithTag("P1SpecialCam");
				P1SpecialCam = new Camera[P1SpecialCams.Length];
				for (i = 0; i < P1SpecialCams.Length; i++)
					P1SpecialCam[i] = P1SpecialCams[i].GetComponent<Camera>();
				
				
				GameObject[] P2Attack1Cams = GameObject.FindGameObjectsWithTag("P2Attack1Cam");
				P2Attack1Cam = new Camera[P2Attack1Cams.Length];
				for (i = 0; i < P2Attack1Cams.Length; i++)
					P2Attack1Cam[i] = P2Attack1Cams[i].GetComponent<Camera>();
				
				GameObject[] P2Attack2Cams = GameObject.FindGameObjectsWithTag("P2Attack2Cam");
				P2Attack2Cam = new Camera[P2Attack2Cams.Length];
				for (i = 0; i < P2Attack2Cams.Length; i++)
					P2Attack2Cam[i] = P2Attack2Cams[i].GetComponent<Camera>();
				
				GameObject[] P2Attack3Cams = GameObject.FindGameObjectsWithTag("P2Attack3Cam");
				P2Attack3Cam = new Camera[P2Attack3Cams.Length];
				for (i = 0; i < P2Attack3Cams.Length; i++)
					P2Attack3Cam[i] = P2Attack3Cams[i].GetComponent<Camera>();
				
				GameObject[] P2BreakCams = GameObject.FindGameObjectsWithTag("P2BreakCam");
				P2BreakCam = new Camera[P2BreakCams.Length];
				for (i = 0; i < P2BreakCams.Length; i++)
					P2BreakCam[i] = P2BreakCams[i].GetComponent<Camera>();
				
				GameObject[] P2SpecialCams = GameObject.FindGameObjectsWithTag("P2SpecialCam");
				P2SpecialCam = new Camera[P2SpecialCams.Length];
				for (i = 0; i < P2SpecialCams.Length; i++)
					P2SpecialCam[i] = P2SpecialCams[i].GetComponent<Camera>();
				
				//Finished everything!
				isCamSetup = true;
				// Unlike CheckCameras, setup here is marked done without checking any camera for
				// null.
				StopCoroutine("SetupCamera");
			}
		}
	}
	
	//Use this to announce we need a new camera NOW
	public virtual void OnCamera(int CameraID, int Player){
		// Requests arrive before setup finishes are dropped, not queued.
		if (isCamSetup == false) return;
		
		// Stops every coroutine on this behaviour, including a running intermission cycle, and
		// hides the intro cameras before the new view is chosen.
		CloseIntermission();
		
		if (Player == 1){
			// CameraID 1 to 3 pick an attack group, 4 the break group and 5 the special group; any
			// other ID leaves the view unchanged.
			switch(CameraID){
				case 1:
					 SelectedCamera.enabled = false;
					 // The integer form of Random.Range excludes its maximum, so with 3 cameras
					 // the index is 0, 1 or 2.
					 int Cam1Rand = Random.Range(0,P1Attack1Cam.Length);
					 P1Attack1Cam[Cam1Rand].enabled = true;
					 SelectedCamera = P1Attack1Cam[Cam1Rand];
				break;
			
				case 2:
					SelectedCamera.enabled = false;
					int Cam2Rand = Random.Range(0,P1Attack2Cam.Length);
					P1Attack2Cam[Cam2Rand].enabled = true;
					SelectedCamera = P1Attack2Cam[Cam2Rand];
				break;
			
				case 3:
					SelectedCamera.enabled = false;
					int Cam3Rand = Random.Range(0,P1Attack3Cam.Length);
					P1Attack3Cam[Cam3Rand].enabled = true;
					SelectedCamera = P1Attack3Cam[Cam3Rand];
				break;
				
				case 4:
					SelectedCamera.enabled = false;
					int Cam4Rand = Random.Range(0,P1BreakCam.Length);
					P1BreakCam[Cam4Rand].enabled = true;
					SelectedCamera = P1BreakCam[Cam4Rand];
				break;
				
				case 5:
					SelectedCamera.enabled = false;
					int Cam5Rand = Random.Range(0,P1SpecialCam.Length);
					P1SpecialCam[Cam5Rand].enabled = true;
					SelectedCamera = P1SpecialCam[Cam5Rand];
				break;
			}
			
		}
		
		// Player values other than 1 or 2 change nothing.
		if (Player == 2){
			switch(CameraID){
				case 1:
					 SelectedCamera.enabled = false;
					 int Cam1Rand = Random.Range(0,P2Attack1Cam.Length);
					 P2Attack1Cam[Cam1Rand].enabled = true;
					 SelectedCamera = P2Attack1Cam[Cam1Rand];
				break;
			
				case 2:
					SelectedCamera.enabled = false;
					int Cam2Rand = Random.Range(0,P2Attack2Cam.Length);
					P2Attack2Cam[Cam2Rand].enabled = true;
					SelectedCamera = P2Attack2Cam[Cam2Rand];
				break;
			
				case 3:
					SelectedCamera.enabled = false;
					int Cam3Rand = Random.Range(0,P2Attack3Cam.Length);
					P2Attack3Cam[Cam3Rand].enabled = true;
					SelectedCamera = P2Attack3Cam[Cam3Rand];
				break;
				
				case 4:
					SelectedCamera.enabled = false;
					int Cam4Rand = Random.Range(0,P2BreakCam.Length);
					P2BreakCam[Cam4Rand].enabled = true;
					SelectedCamera = P2BreakCam[Cam4Rand];
				break;
				
				case 5:
					SelectedCamera.enabled = false;
					int Cam5Rand = Random.Range(0,P2SpecialCam.Length);
					P2SpecialCam[Cam5Rand].enabled = true;
					SelectedCamera = P2SpecialCam[Cam5Rand];
				break;
				
				default:
				return;
			}
		}
	}
	//End void OnCamera
	
	
	//This void is executed to reset to a normal playing camera
	public virtual void OpenMain(){
		if (isCamSetup == false) return;
		
		// Ends any intro cycle first so it cannot re-enable an intro camera after the main view is
		// restored.
		CloseIntermission();
		
		//Disable current camera
		SelectedCamera.enabled = false;
		
		//Set the Cam to the Main Camera
		myCamera.enabled = true;
		SelectedCamera = myCamera;
			
	}
	// End void OpenMain
	
	
	public virtual IEnumerator OpenIntermission(){
		// Ends at once before setup, so no camera changes and isIntermission stays false.
		if (!isCamSetup) yield break;
		isIntermission = true;
		
		// Unity's bool conversion skips this when SelectedCamera is null or destroyed.
		if (SelectedCamera) SelectedCamera.enabled = false;
		
		//Reference the cameras
		if(P1IntroCam == null)
			P1IntroCam = GameObject.FindWithTag("P1Intro").GetComponent<Camera>();
		// The intro cameras are found again by tag if their references were lost since setup.
		if(P2IntroCam == null)
			P2IntroCam = GameObject.FindWithTag("P2Intro").GetComponent<Camera>();
		
		P1IntroCam.enabled = false;
		P2IntroCam.enabled = false;
		
		if (myCamera == null)	
			myCamera = Camera.main;
		SelectedCamera = myCamera;
		myCamera.enabled = true;
		
		// The main camera is shown for the first 3 s of each cycle.
		yield return new WaitForSeconds(3);
		
		//P1 intro cam
		myCamera.enabled = false;
		// The P1 substitute's intro camera is used only when the current P1 is the substitute,
		// that camera is assigned, and BattleController's P1Sub object is active; otherwise the
		// regular P1 intro camera is used.
		if (Game.Manager.P1 == Game.Manager.P1Sub && p1SubIntroCam != null && BattleController.Manager.P1Sub.activeSelf) {
			SelectedCamera = p1SubIntroCam;
			p1SubIntroCam.enabled = true;
			p1SubIntroCam.gameObject.SetActive(true);
		}
		else {
			SelectedCamera = P1IntroCam;
			P1IntroCam.enabled = true;
		}
		
		yield return new WaitForSeconds(3);
		
		//P2 intro cam
		if (p1SubIntroCam != null) {
			// The P1 substitute camera is switched off and deactivated before P2's phase begins.
			p1SubIntroCam.enabled = false;
			p1SubIntroCam.gameObject.SetActive(false);
		}
		
		P1IntroCam.enabled = false;
		
		// Uses the same three conditions as P1, applied to P2 and its substitute.
		if (Game.Manager.P2 == Game.Manager.P2Sub && p2SubIntroCam != null && BattleController.Manager.P2Sub.activeSelf) {
			SelectedCamera = p2SubIntroCam;
			p2SubIntroCam.enabled = true;
			p2SubIntroCam.gameObject.SetActive(true);
		}
		else {
			SelectedCamera = P2IntroCam;
			P2IntroCam.enabled = true;
		}
		
		
		// After 3 s on P2's view and the end of the frame, the coroutine restarts itself by name,
		// so the cycle repeats about every 9 s until CloseIntermission stops it.
		yield return new WaitForSeconds(3);
		yield return new WaitForEndOfFrame();
		StartCoroutine("OpenIntermission");
	}
	
	public virtual void  CloseIntermission (){
		if (isCamSetup == false) return;
			
		// This also stops SetupCamera and any other coroutine started on this behaviour.
		StopAllCoroutines();
		
		// The intro cameras must be non-null here, unlike the optional substitute cameras below.
		P1IntroCam.enabled = false;
		P2IntroCam.enabled = false;
		
		if (p1SubIntroCam != null) {
			p1SubIntroCam.gameObject.SetActive(false);
			p1SubIntroCam.enabled = false;
		}
		
		if (p2SubIntroCam != null) {
			p2SubIntroCam.enabled = false;
			p2SubIntroCam.gameObject.SetActive(false);
		}
		
		isIntermission = false;
	}
}
