/*
 * Switches the view between the main camera and tagged per-player battle and intermission cameras.
 * Start finds the main-tagged camera, registers the static Manager and starts SetupCamera, which
 * waits frame by frame until Game.isCameraReady and then fills the four camera arrays from tagged
 * objects. OnCamera enables a random camera for one player, CloseCamera disables the last one
 * picked, OpenMain returns to the main camera, and OpenIntermission cycles through the main and
 * intermission cameras. Setup must finish before any of these calls index the arrays. The
 * intermission indexes are never assigned here, so element 0 of each intermission array is always
 * used.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OldCameraController : MonoBehaviour{
    [System.NonSerialized]
	public static OldCameraController Manager;
    // cameras
    public Camera[] P1Cameras;
    public Camera[] P2Cameras;
    public Camera[] P1InterMissionCam;
    public Camera[] P2InterMissionCam;

    // default cam
    private Camera myCamera;

    // index of the current camera to be enabled
    private int Camera1Index;
    private int Camera2Index;
    private int Inter1CamIndex;
    private int Inter2CamIndex;
    public bool isCamSetup;

    public void Start(){
        myCamera  = (Camera)GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera));
        Manager = (OldCameraController)FindObjectOfType(typeof(OldCameraController));
        StartCoroutine("SetupCamera");
    }

    // can only be called when the game starts since all
    // the cameras are disabled
    public IEnumerator SetupCamera() {
        // Until cameras are ready, waits one frame, starts a fresh copy of this coroutine and lets
        // this one end, so the check repeats every frame.
        if(!Game.isCameraReady){
            yield return null;
            StartCoroutine("SetupCamera");
        }
        else if (!isCamSetup && Game.isCameraReady) {
            GameObject[] P1Camera = GameObject.FindGameObjectsWithTag("P1Camera");
            P1Cameras = new Camera[P1Camera.Length];

            GameObject[] P2Camera = GameObject.FindGameObjectsWithTag("P2Camera");
            P2Cameras = new Camera[P2Camera.Length];

            GameObject[] P1InterCam = GameObject.FindGameObjectsWithTag("P1InterCamera");
            P1InterMissionCam = new Camera[P1InterCam.Length];

            GameObject[] P2InterCam = GameObject.FindGameObjectsWithTag("P2InterCamera");
            P2InterMissionCam = new Camera[P2InterCam.Length];

            // Each loop is bounded by the P2 array length, so the P1 and P2 tags must have equal
            // counts, and so must the two intermission tags.
            for (int i = 0; i < P2Camera.Length; i++) {
                P1Cameras[i] = (Camera)P1Camera[i].GetComponent(typeof(Camera));
                P2Cameras[i] = (Camera)P2Camera[i].GetComponent(typeof(Camera));
            }

            for (int x = 0; x < P2InterCam.Length; x++) {
                P1InterMissionCam[x] = (Camera)P1InterCam[x].GetComponent(typeof(Camera));
                P2InterMissionCam[x] = (Camera)P2InterCam[x].GetComponent(typeof(Camera));
            }

            // isCamSetup keeps any later run from rebuilding the arrays.
            isCamSetup = true;
            StopCoroutine("SetupCamera");
        }
    }

    // used to enable camera
    public void OnCamera(int player) {
       // CloseIntermission stops all coroutines, which also ends a running intermission cycle
       // before a battle camera is chosen.
       CloseIntermission();
       switch(player){
       case 1:
           CloseCamera(1);
           CloseCamera(2);
           // Random.Range with ints excludes the upper bound, so three cameras give index 0, 1 or
           // 2.
           int camI1 = Random.Range(0, P1Cameras.Length);
           P1Cameras[camI1].enabled = true;
           Game.ActiveCamera = P1Cameras[camI1];
           // The index is kept so that CloseCamera later turns off exactly this camera.
           Camera1Index = camI1;
           myCamera.enabled = false;
        break;
       case 2:
           CloseCamera(2);
           CloseCamera(1);
           int camI2 = Random.Range(0, P2Cameras.Length);
           P2Cameras[camI2].enabled = true;
           Game.ActiveCamera = P2Cameras[camI2];
           Camera2Index = camI2;
           myCamera.enabled = false;
        break;
       }
   }

    // used to disable camera
    public void CloseCamera(int player) {
        switch(player){
        case 1:
            P1Cameras[Camera1Index].enabled = false;
        break;
        case 2:
            P2Cameras[Camera2Index].enabled = false;
        break;
        }
   }
    public void OpenMain() {
       CloseCamera(1);
       CloseCamera(2);
       CloseIntermission();
       
       myCamera.enabled = true;
       Game.ActiveCamera = myCamera;
    }
    /// <summary>
    /// Shows the main camera for 3 seconds, P1 intermission for 4 and P2 intermission for 4, then
    /// restarts itself. The loop runs until CloseIntermission or OnCamera stops all coroutines.
    /// </summary>
    public IEnumerator OpenIntermission() {
        CloseCamera(1);
        CloseCamera(2);
        P1InterMissionCam[Inter1CamIndex].enabled = false;
        P2InterMissionCam[Inter2CamIndex].enabled = false;
        myCamera.enabled = true;
        Game.ActiveCamera = myCamera;
        yield return new WaitForSeconds(3f);
        myCamera.enabled = false;
        P1InterMissionCam[Inter1CamIndex].enabled = true;
        Game.ActiveCamera = P1InterMissionCam[Inter1CamIndex];
        yield return new WaitForSeconds(4f);
        P1InterMissionCam[Inter1CamIndex].enabled = false;
        P2InterMissionCam[Inter2CamIndex].enabled = true;
        Game.ActiveCamera = P2InterMissionCam[Inter2CamIndex];
        yield return new WaitForSeconds(4f);
        yield return null;
        StartCoroutine("OpenIntermission");
    }
    public void CloseIntermission() {
        StopAllCoroutines();
        P1InterMissionCam[Inter1CamIndex].enabled = false;
        P2InterMissionCam[Inter2CamIndex].enabled = false;
    }
    /// <summary>
    /// Shows the P1 intermission camera for 2 seconds, then switches to the P2 one and leaves it
    /// enabled.
    /// </summary>
    public IEnumerator Intro() {
        myCamera.enabled = false;
        P1InterMissionCam[Inter1CamIndex].enabled = true;
        yield return new WaitForSeconds(2f);
        P1InterMissionCam[Inter1CamIndex].enabled = false;
        P2InterMissionCam[Inter2CamIndex].enabled = true;
    }
}
