using UnityEngine;
using System.Collections;

// Base of the per-fighter camera overrides (CameraOverride): the override cameras, the camera
// they replace and the one showing. The methods are reached from animation events.
[System.Serializable]
public class CameraHandler : MonoBehaviour
{
	public Camera[] cameraOverrides;
	public Camera storedCam;
	public Camera currentCam;
	public int currentID;

	public virtual void Awake() {}
	public virtual void Start() {}
	public virtual IEnumerator FindCharacter() { yield break; }
	public virtual void OverrideCamera(int i) {}
	public virtual void CloseOverrideCam() {}
	public virtual void OnChangeIdleCam(int i) {}
	public virtual void Shake(float f) {}
}

public static class CameraExtension
{
	// Jolts the camera that is showing by up to amount on x and y.
	public static void ShakeCamera(float amount)
	{
		Camera cam = CameraController.Manager != null && CameraController.Manager.SelectedCamera != null ? CameraController.Manager.SelectedCamera : Camera.main;
		if (cam == null) return;
		cam.transform.localPosition += new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
	}
}
