// Stand-in for NGUI 2.x's UIGrid (not NGUI's code): lays its active children out in one row, in
// order, 200 units apart, on Start, on Reposition() and on the next Update after repositionNow.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	const float Cell = 200f;

	public bool repositionNow;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int x = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf)
				child.localPosition = new Vector3(Cell * x++, 0f, child.localPosition.z);
	}
}
