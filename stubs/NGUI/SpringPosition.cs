// Stand-in for NGUI 2.x's SpringPosition (not NGUI's code): while enabled, pulls localPosition
// toward target (the gap shrinks e-fold each tenth of a second) and disables itself once there.
using System;
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target;

	void Update()
	{
		float k = 1f - (float)Math.Exp(-10f * Time.deltaTime);
		Vector3 pos = transform.localPosition;
		pos = new Vector3(pos.x + (target.x - pos.x) * k, pos.y + (target.y - pos.y) * k, pos.z + (target.z - pos.z) * k);
		float dx = target.x - pos.x, dy = target.y - pos.y, dz = target.z - pos.z;
		if (dx * dx + dy * dy + dz * dz < 0.0001f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}
