/*
 * Sends configured messages to several targets when a button event matches the chosen trigger. A
 * timer drops any send made within ButtonFrequency seconds of the last one. Each TargetObject
 * names one receiver, a method and an int argument passed to it.
 */
using UnityEngine;

[System.Serializable]
public class TargetObject{
	public GameObject target;
	public bool includeChildren = false;
	public string functionName;
	public int param;
}

[AddComponentMenu("NGUI/NorviVia/Interaction/Button Event")]
public class UIButtonEvent : MonoBehaviour {
	
	public Trigger trigger = Trigger.OnPress;
	public TargetObject[] targets;
	public float ButtonFrequency = 0.25f;
	private float ButtonFrequencyTimer = 0;
		
	public void Update() {
		// The timer counts down by elapsed time and stops at exactly 0, which is the only value
		// Send accepts.
		if (ButtonFrequencyTimer > 0)
			ButtonFrequencyTimer = Mathf.Clamp(ButtonFrequencyTimer-1*Time.deltaTime, 0, ButtonFrequency);
	}
		
	public void OnClick(){
		if(trigger == Trigger.OnClick){
			Send();
		}
	}
	
	public void OnPress(bool isPressed){
		if(((isPressed) && (trigger == Trigger.OnPress)) || 
			((!isPressed) && (trigger == Trigger.OnRelease))){
				Send();
		}
	}
	
	public void  Send ()
	{

		if (!enabled || !gameObject.active)return;
		if(ButtonFrequencyTimer != 0) return;
			// The timer is armed before sending: with 0.25, a second press 0.1 s later is ignored.
			ButtonFrequencyTimer = ButtonFrequency;

		for(int i=0;i<targets.Length;i++)
		{
			if (targets[i].target != null && !string.IsNullOrEmpty(targets[i].functionName))
			{
				// The target and all of its descendants get the message, since the target's own
				// Transform is included.
				if (targets[i].includeChildren)
				{
					Transform[] transforms = targets[i].target.GetComponentsInChildren<Transform>();
					foreach (Transform t in transforms) t.gameObject.SendMessage(targets[i].functionName, targets[i].param, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					targets[i].target.SendMessage(targets[i].functionName, targets[i].param, SendMessageOptions.DontRequireReceiver);
				}
			}
		
		}
		
}
}
