using System;
using System.Collections.Generic;
using UnityEngine;

// Marks the panel that takes every touch while it is open (the notification dialog): a tap
// elsewhere does not reach its button, as the panel's full-screen collider stopped it.
public class ModalPanel : MonoBehaviour {}

// Helpers to build a level's objects as the scene held them.
public static class Ui
{
	private static AudioClip click;

	// The buttons' click sound (blank art: a clip with a length only).
	public static AudioClip ClickClip
	{
		get
		{
			if (click == null) click = new AudioClip { name = "Click", length = 0.2f };
			return click;
		}
	}

	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		o.SetActive(active);
		return o;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(GameObject parent, string name, string sprite = "")
	{
		UISprite s = Add<UISprite>(name, parent);
		s.spriteName = sprite;
		return s;
	}

	// A button as the scenes made them: a collider, the project's UIButtonEvent naming the
	// handler on its target, and the managed click sound.
	public static GameObject Button(GameObject parent, string name, GameObject target, string function, int param = 0)
	{
		GameObject button = Obj(name, parent);
		button.AddComponent<BoxCollider>();
		UIButtonEvent e = button.AddComponent<UIButtonEvent>();
		e.targets = new TargetObject[] { new TargetObject { target = target, functionName = function, param = param } };
		button.AddComponent<UIButtonManagedSound>().audioClip = ClickClip;
		Label(button, "Label", name);
		return button;
	}

	// A second handler the button's UIButtonEvent also sends, as a scene's button could name several.
	public static GameObject AlsoSend(GameObject button, GameObject target, string function, int param = 0)
	{
		UIButtonEvent e = button.GetComponent<UIButtonEvent>();
		List<TargetObject> targets = new List<TargetObject>(e.targets);
		targets.Add(new TargetObject { target = target, functionName = function, param = param });
		e.targets = targets.ToArray();
		return button;
	}

	// The buttons that pass a number: the project's UIAnimatedButton, which plays its sprite
	// frames (the atlas sprites named by its prefix) back, then sends its handler.
	public static GameObject AnimatedButton(GameObject parent, string name, GameObject target, string function, int param = 0)
	{
		GameObject button = Obj(name, parent);
		button.AddComponent<UISprite>().atlas = ButtonAtlas;
		UIAnimatedButton b = button.AddComponent<UIAnimatedButton>();
		b.Label = Label(button, "Label", name).gameObject;
		b.prefix = "Button ";
		b.target = target;
		b.functionName = function;
		b.param = param;
		return button;
	}

	private static UIAtlas atlas;

	// The atlas of the animated buttons' frames (blank art: the names only).
	public static UIAtlas ButtonAtlas
	{
		get
		{
			if (atlas == null)
				atlas = Host.BuildAsset(() =>
				{
					UIAtlas a = Obj("Buttons Atlas").AddComponent<UIAtlas>();
					foreach (string frame in new[] { "Button 1", "Button 2", "Button 3" })
						a.spriteList.Add(new UIAtlas.Sprite { name = frame });
					return a;
				});
			return atlas;
		}
	}

	public static UISlider Slider(GameObject parent, string name, GameObject receiver, string function, float value)
	{
		UISlider slider = Add<UISlider>(name, parent);
		slider.sliderValue = value;
		slider.eventReceiver = receiver;
		slider.functionName = function;
		return slider;
	}

	public static T Tween<T>(GameObject o, float duration, GameObject receiver = null, string callWhenFinished = null) where T : UITweener
	{
		T tween = o.AddComponent<T>();
		tween.duration = duration;
		tween.eventReceiver = receiver;
		tween.callWhenFinished = callWhenFinished;
		tween.enabled = false;
		return tween;
	}

	// A clip on the object's Animation, with its events (time, function) sent to that object.
	public static AnimationClip Clip(GameObject o, string name, float length, WrapMode mode = WrapMode.Once, params object[] events)
	{
		Animation anim = o.GetComponent<Animation>() ?? o.AddComponent<Animation>();
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		clip.wrapMode = mode;
		for (int i = 0; i < events.Length; i += 2)
			clip.AddEvent(new AnimationEvent { time = Convert.ToSingle(events[i]), functionName = (string)events[i + 1] });
		anim.AddClip(clip, name);
		return clip;
	}
}
