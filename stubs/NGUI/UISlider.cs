// Stand-in for NGUI 2.x's UISlider (not NGUI's code): a 0..1 value; a change is sent as
// functionName(float) to eventReceiver, as a dragged slider reports it.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	[SerializeField] private float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (v == rawValue) return;
			rawValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}
