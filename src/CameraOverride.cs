/*
 * Per-character camera overrides. A character object carries its own cameras in cameraOverrides
 * and shows them in place of the CameraController's selected camera. On start it waits, one frame
 * at a time, until objects tagged P1 and P2 both exist. If this object is P2 and has a
 * ToggleObject, it then negates the y rotation of its override and intro cameras to mirror them.
 * OverrideCamera and CloseOverrideCam work as a pair: the first hides the selected camera and
 * shows cameraOverrides[i], and the second hides the override and turns the selected camera back
 * on. With dontUseifP1 set, a P1-tagged object ignores these calls.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraOverride : CameraHandler {

    private CameraController camControl;

    public Camera introCam;

    public bool dontUseifP1;

    public override void Awake(){
        camControl = FindObjectOfType(typeof(CameraController)) as CameraController;

    }

    public override void Start() {
        StartCoroutine("FindCharacter");

    }

    public override IEnumerator FindCharacter(){
         Debug.Log("Looking For Characters");
         GameObject p1 =null;
         GameObject p2 =null;
         // Keeps polling every frame for as long as either tag is missing.
         while (p1 == null || p2 == null) {
             p1 = GameObject.FindWithTag("P1");
             p2 = GameObject.FindWithTag("P2");
             yield return null;
         }
         if (gameObject.tag == "P2") {
             ToggleObject tg = gameObject.GetComponent<ToggleObject>();
             if (tg) {
                 for (int x = 0; x < cameraOverrides.Length; x += 1) {
                     // Example: a local y of 30 becomes -30. Unity reports angles from 0 to 360,
                     // so a y of 330 becomes -330, which is the same as 30.
                     cameraOverrides[x].transform.localEulerAngles = new Vector3(cameraOverrides[x].transform.localEulerAngles.x, (-1) * cameraOverrides[x].transform.localEulerAngles.y, cameraOverrides[x].transform.localEulerAngles.z);
                 }

                 introCam.transform.localEulerAngles = new Vector3(introCam.transform.localEulerAngles.x, (-1) * introCam.transform.localEulerAngles.y, introCam.transform.localEulerAngles.z);
             }
         }
         // The coroutine was started by name in Start, so it is stopped by the same name.
         StopCoroutine("FindCharacter");
    }

    public override void OverrideCamera(int i) {
        if (dontUseifP1 && gameObject.tag == "P1") {
            return;
        }
        if (camControl == null) {
            camControl = FindObjectOfType(typeof(CameraController)) as CameraController;
        }
        // Both the Camera component and its object are turned off. The camera is kept in storedCam
        // so CloseOverrideCam can restore it if no controller is found then.
        if (camControl != null && camControl.SelectedCamera != null) {
            camControl.SelectedCamera.camera.enabled = false;
            camControl.SelectedCamera.gameObject.SetActive(false);
            storedCam = camControl.SelectedCamera;
        }
        if (storedCam != null) {
            storedCam.enabled = false;
            storedCam.gameObject.SetActive(false);
        }
        if (currentCam != null) {
            currentCam.gameObject.SetActive(false);
        }
        // i must be a valid index into cameraOverrides or this line throws. The previous override
        // was hidden just above, so switching overrides hides the one shown before.
        currentCam = cameraOverrides[i];

        currentCam.gameObject.SetActive(true);
        currentID = i;

    }

    public override void CloseOverrideCam() {
        if (dontUseifP1 && gameObject.tag == "P1") {
            return;
        }
        if (camControl == null) {
            camControl = FindObjectOfType(typeof(CameraController)) as CameraController;
        }

        if (currentCam != null) {
            currentCam.gameObject.SetActive(false);
            currentCam = null;
        }
        // With a controller present, its current SelectedCamera is restored, which need not be
        // storedCam if the selection changed in the meantime. storedCam is used only when no
        // controller can be found.
        if (camControl != null) {


            if (camControl.SelectedCamera != null) {
                camControl.SelectedCamera.enabled = true;
                camControl.SelectedCamera.gameObject.SetActive(true);
            }
        }else if (storedCam != null) {
            storedCam.enabled = true;
            storedCam.gameObject.SetActive(true);
        }
        currentID = 0;

    }

    public override void OnChangeIdleCam(int i) {
        if (gameObject.tag == "P1") {
            if (dontUseifP1) {
                return;
            }
            // Only the instance whose name matches the selected P1 character reacts, so other
            // characters with the same tag leave the cameras alone. It turns off the controller's
            // P1 intro camera rather than the selected camera.
            if (gameObject.name == Game.Manager.P1Sub.Name) { //if the name of the selected character matches the player's selected character...
                CameraController.Manager.P1IntroCam.enabled = false;
                if (currentCam != null) {
                    currentCam.gameObject.SetActive(false);
                }
                currentCam = cameraOverrides[i];

                currentCam.gameObject.SetActive(true);
                currentID = i;
            }
        }
        // The dontUseifP1 flag has no effect on this P2 branch.
        if (gameObject.tag == "P2" && gameObject.name == Game.Manager.P2Sub.Name) { //if the name of the selected character matches the player's selected character...
                CameraController.Manager.P2IntroCam.enabled = false;
                if (currentCam != null) {
                    currentCam.gameObject.SetActive(false);
                }
                currentCam = cameraOverrides[i];

                currentCam.gameObject.SetActive(true);
                currentID = i;
        }

    }

    public override void Shake(float f) {
        // Forwards to CameraExtension and uses no state from this object.
        CameraExtension.ShakeCamera(f);
    }
}
