// Stand-in for NGUI 2.x's UISlider (not NGUI's code): a 0..1 value; a change is sent as
// functionName(float) to eventReceiver, if it has one, as a dragged slider reports it.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;
	[SerializeField] private float current;

	public float sliderValue
	{
		get { return current; }
		set
		{
			if (value == current) return;
			current = value;
			if (eventReceiver != null)
				eventReceiver.SendMessage(functionName, current, SendMessageOptions.DontRequireReceiver);
		}
	}
}
