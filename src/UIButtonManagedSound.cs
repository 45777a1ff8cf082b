/*
 * Plays one clip through the shared Audio helper when the hover, press, release or click event
 * that matches trigger arrives while the component is enabled. Each handler checks its own pair of
 * trigger values, so a given setting answers only one kind of event.
 */
using UnityEngine;

[AddComponentMenu("NGUI/NorviVia/Interaction/Button Sound (Managed)")]
public class UIButtonManagedSound : MonoBehaviour
{
	public AudioClip audioClip = null;
    public Trigger trigger = Trigger.OnClick;
    	
	public void OnHover (bool isOver)
	{
		if(enabled)
		{
			if((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
			{		
				Audio.PlaySound(audioClip, false);
			}		
		}
	}
	
	public void OnPress(bool isPressed)
	{
		if(enabled)
		{
			if((isPressed && (trigger == Trigger.OnPress)) || (!isPressed && trigger == Trigger.OnRelease))
			{
				Audio.PlaySound(audioClip, false);
			}
		}
	}
	
    public void OnClick()
    {
		if(enabled)
        {
			if(trigger == Trigger.OnClick)
			{
				Audio.PlaySound(audioClip, false);
			}
        }
    }
}
