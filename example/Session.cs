using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

// Marks a static method that builds level N, as the scene of that build index held it.
[AttributeUsage(AttributeTargets.Method)]
public class LevelAttribute : Attribute
{
	public int Index;
	public LevelAttribute(int index) { Index = index; }
}

// Marks a static method that registers resources (prefabs, clips) with the engine.
[AttributeUsage(AttributeTargets.Method)]
public class ResourcesAttribute : Attribute {}

// One run of the game: the engine set up with every level and resource of this program, and the
// typed commands of the README (tap, slide, key, wait, show, background, foreground, peer, quit).
public class Session
{
	public const float FrameTime = 1f / 30f;
	private TextWriter output;

	public Session(TextWriter output)
	{
		this.output = output;
	}

	// Registers the levels and resources, and boots level 0.
	public void Start()
	{
		ResetStatics();
		Host.Reset();
		Host.Out = output;
		foreach (MethodInfo method in typeof(Session).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
		{
			LevelAttribute level = method.GetCustomAttribute<LevelAttribute>();
			if (level != null) Host.RegisterLevel(level.Index, (Action)method.CreateDelegate(typeof(Action)));
			if (method.GetCustomAttribute<ResourcesAttribute>() != null) method.Invoke(null, null);
		}
		Host.Start();
	}

	// The game's static fields as a new process has them, so that a second session in one
	// process (a test's restart) starts as the program does.
	private static Dictionary<FieldInfo, object> initialStatics;

	private static void ResetStatics()
	{
		bool first = initialStatics == null;
		if (first) initialStatics = new Dictionary<FieldInfo, object>();
		foreach (Type type in typeof(Game).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			foreach (FieldInfo field in fields)
			{
				if (field.IsLiteral || field.IsInitOnly) continue;
				object value = field.GetValue(null);
				// A random generator made once per process from a fixed seed (BattleController's
				// battleRandom) is kept unused, and each session draws from a copy of it.
				if (first) { initialStatics[field] = value is System.Random ? Copy(value) : value; continue; }
				object initial = initialStatics[field];
				if (initial is System.Collections.ICollection) initial = Activator.CreateInstance(initial.GetType());
				if (initial is System.Random) initial = Copy(initial);
				field.SetValue(null, initial);
			}
		}
	}

	// A copy of the object graph under a value: arrays of values cloned, structs and objects field by field.
	private static object Copy(object value)
	{
		if (value == null || value is string || value.GetType().IsPrimitive) return value;
		Array array = value as Array;
		if (array != null) return array.Clone();
		object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
		for (Type t = value.GetType(); t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(copy, Copy(f.GetValue(value)));
		return copy;
	}

	public void Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (verb)
		{
			case "tap": Tap(rest); break;
			case "slide":
				int cut = rest.LastIndexOf(' ');
				Slide(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
				break;
			case "key":
				if (rest != "escape") { output.WriteLine("unknown key: " + rest); break; }
				Host.PressKey(KeyCode.Escape);
				Host.Frame(FrameTime);
				break;
			case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "show": output.Write(Screen()); break;
			case "background": Host.Pause(true); break;
			case "foreground": Host.Pause(false); break;
			case "quit": Host.Quit(); break;
			case "peer": Peer(rest); break;
			default: output.WriteLine("unknown command: " + verb); break;
		}
	}

	public void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f && !Host.HasQuit; t += FrameTime)
			Host.Frame(FrameTime);
	}

	// What a touch on a button sends: OnPress(true), OnPress(false), OnClick, to the touched
	// object, as NGUI's camera does; nothing reaches an inactive object, a disabled collider, or
	// a button under an open modal panel.
	public bool Tap(string name)
	{
		GameObject target = Find(name, true);
		if (target == null) { output.WriteLine("nothing to tap: " + name); return false; }
		// A child with its own collider lies on top of its parent button and takes the touch.
		for (Collider cover = Cover(target); cover != null; cover = Cover(target)) target = cover.gameObject;
		Collider collider = target.GetComponent<Collider>();
		if (collider != null && !collider.enabled) { output.WriteLine("not tappable: " + name); return false; }
		GameObject modal = Host.SceneObjects().LastOrDefault(o => o.activeInHierarchy && o.GetComponent<ModalPanel>() != null);
		if (modal != null && !IsUnder(target.transform, modal.transform)) { output.WriteLine("blocked: " + name); return false; }
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Host.Frame(FrameTime);
		return true;
	}

	// The other player's own moves on the stand-in peer plug-in: `peer back` steps back a panel,
	// `peer drop` leaves (the link drops).
	private void Peer(string move)
	{
		PeerPlugin peer = (PeerPlugin)UnityEngine.Object.FindObjectOfType(typeof(PeerPlugin));
		if (move == "back") peer.Back();
		else if (move == "drop") peer.Drop();
		else output.WriteLine("unknown peer move: " + move);
		Host.Frame(FrameTime);
	}

	// An NGUI slider dragged to a value: the value set, and the slider tells its receiver.
	public void Slide(string name, float value)
	{
		GameObject target = Find(name);
		UISlider slider = target != null ? target.GetComponent<UISlider>() : null;
		if (slider == null) { output.WriteLine("no slider: " + name); return; }
		slider.sliderValue = value;
		Host.Frame(FrameTime);
	}

	// An active object by its name, or by the end of its path ("Options/Back"); for a tap, one
	// with a collider first. "Go#4" is the fourth of several alike, in the screen's order.
	public static GameObject Find(string name, bool button = false)
	{
		GameObject found = null;
		int mark = name.LastIndexOf('#'), nth;
		if (mark > 0 && int.TryParse(name.Substring(mark + 1), out nth)) name = name.Substring(0, mark);
		else nth = mark = 0;
		foreach (GameObject o in Host.SceneObjects())
			if (o.activeInHierarchy && (o.name == name || Path(o).EndsWith("/" + name)))
			{
				if ((!button || o.GetComponent<Collider>() != null) && --nth <= 0) return o;
				if (found == null) found = o;
			}
		return mark > 0 ? null : found;
	}

	public static string Path(GameObject o)
	{
		string path = o.name;
		for (Transform t = o.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	private static Collider Cover(GameObject button)
	{
		foreach (Transform child in button.transform)
		{
			Collider collider = child.GetComponent<Collider>();
			if (child.gameObject.activeInHierarchy && collider != null) return collider;
		}
		return null;
	}

	private static bool IsUnder(Transform t, Transform root)
	{
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	// The screen: the loaded level, every active label's text, sprite's name and slider's value,
	// and the camera that is showing.
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder("level " + Application.loadedLevel + "\n");
		foreach (GameObject o in Host.SceneObjects())
		{
			if (!o.activeInHierarchy) continue;
			UILabel label = o.GetComponent<UILabel>();
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
				screen.Append("  label  " + Path(o) + ": " + label.text + "\n");
			UISprite sprite = o.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
				screen.Append("  sprite " + Path(o) + ": " + sprite.spriteName + "\n");
			UISlider slider = o.GetComponent<UISlider>();
			if (slider != null)
				screen.Append("  slider " + Path(o) + ": " + slider.sliderValue.ToString("0.##", CultureInfo.InvariantCulture) + "\n");
			Camera camera = o.GetComponent<Camera>();
			if (camera != null && camera.enabled)
				screen.Append("  camera " + Path(o) + "\n");
		}
		return screen.ToString();
	}
}
