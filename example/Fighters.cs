using UnityEngine;

// The fighter prefabs (Characters/<Name>) and their camera rigs (Cameras/<Name> P1|P2 Cameras,
// and Big Cameras/... set further back, used against a wide fighter), one of each per roster entry.
// Art is not part of this program: a fighter is its clips (lengths and events), its animation
// groups, its hit reaction and its hit colliders.
public static class Fighters
{
	// Every group the battle plays: the clip, its length, and the strength of the strike it lands
	// at half its length. Each group but Idle queues Idle after its clip.
	private static readonly object[] Groups =
	{
		AnimGroup.Attack1, 1f, "Weak",
		AnimGroup.Attack2, 1f, "Medium",
		AnimGroup.Attack3, 1.2f, "Strong",
		AnimGroup.Throw, 1.2f, "Low",
		AnimGroup.Special, 1.6f, "Strong",
		AnimGroup.Block, 0.6f, null,
		AnimGroup.BlockFlinch, 0.4f, null,
		AnimGroup.BlockToIdle, 0.3f, null,
		AnimGroup.Charge, 0.8f, null,
		AnimGroup.Dazed, 1f, null,
		AnimGroup.Faint, 1f, null,
		AnimGroup.Flinch1, 0.5f, null,
		AnimGroup.Flinch2, 0.5f, null,
		AnimGroup.Flinch3, 0.6f, null,
		AnimGroup.Fall, 0.6f, null,
		AnimGroup.FallFlinch, 0.8f, null,
		AnimGroup.StandUp, 0.5f, null,
		AnimGroup.TellAttack, 0.5f, null,
		AnimGroup.TellBlock, 0.5f, null,
		AnimGroup.TellBreak, 0.5f, null
	};

	private static readonly string[] CameraTags = { "Intro", "Attack1Cam", "Attack2Cam", "Attack3Cam", "BreakCam", "SpecialCam" };

	[Resources]
	public static void Register()
	{
		foreach (CharacterSheet sheet in GameData.Load<CharacterSheet[]>("Characters"))
		{
			string name = sheet.Name;
			Host.RegisterResource("Characters/" + name, () => Fighter(name));
			foreach (string side in new[] { "P1", "P2" })
			{
				string s = side;
				Host.RegisterResource("Cameras/" + name + " " + s + " Cameras", () => Rig(name + " " + s + " Cameras", s, 6f));
				Host.RegisterResource("Big Cameras/" + name + " " + s + " Cameras", () => Rig(name + " " + s + " Cameras", s, 10f));
			}
		}
	}

	private static GameObject Fighter(string name)
	{
		GameObject fighter = Ui.Obj(name);
		fighter.AddComponent<BoxCollider>();
		Ui.Clip(fighter, "Idle", 1f, WrapMode.Loop);
		AnimSet[] sets = new AnimSet[Groups.Length / 3 + 1];
		sets[0] = new AnimSet { Key = AnimGroup.Idle, Clips = new[] { "Idle" } };
		for (int i = 0; i < Groups.Length; i += 3)
		{
			string clip = Groups[i].ToString();
			float length = (float)Groups[i + 1];
			AnimationClip c = Ui.Clip(fighter, clip, length);
			if (Groups[i + 2] != null)
				c.AddEvent(new AnimationEvent { time = length / 2, functionName = "Strike", stringParameter = (string)Groups[i + 2] });
			sets[i / 3 + 1] = new AnimSet { Key = (AnimGroup)Groups[i], Clips = new[] { clip, "Idle" } };
		}
		fighter.AddComponent<AnimationController>().animationGroups = sets;

		HitReaction hit = fighter.AddComponent<HitReaction>();
		hit.hitFX = Ui.Obj("Hit FX").transform;
		hit.blockFX = Ui.Obj("Block FX").transform;

		ToggleObject toggle = fighter.AddComponent<ToggleObject>();
		toggle.Weak = new Collider[] { Ui.Add<BoxCollider>("Hit Weak", fighter) };
		toggle.Medium = new Collider[] { Ui.Add<BoxCollider>("Hit Medium", fighter) };
		toggle.Strong = new Collider[] { Ui.Add<BoxCollider>("Hit Strong", fighter) };
		toggle.Low = new Collider[] { Ui.Add<BoxCollider>("Hit Low", fighter) };
		fighter.AddComponent<Striker>();
		return fighter;
	}

	// The six disabled cameras of one side, tagged as CameraController collects them.
	private static GameObject Rig(string name, string side, float distance)
	{
		GameObject rig = Ui.Obj(name);
		foreach (string tag in CameraTags)
		{
			Camera camera = Ui.Add<Camera>(tag.Replace("Cam", ""), rig);
			camera.enabled = false;
			camera.gameObject.tag = side + tag;
			camera.transform.localPosition = new Vector3(0, 1.5f, -distance);
		}
		return rig;
	}
}

// The contact Unity's physics made when a strike landed: an attack clip's event at the impact
// time ("Strike" with the strength) sends the opponent (tag P1 or P2) OnCollisionEnter with one of
// this fighter's enabled hit colliders of that strength, which ToggleObject tagged "P1Weak" ...
public class Striker : MonoBehaviour
{
	public void Strike(string strength)
	{
		GameObject opponent = GameObject.FindWithTag(gameObject.tag == "P1" ? "P2" : "P1");
		ToggleObject hits = GetComponent<ToggleObject>();
		if (opponent == null || hits == null) return;
		Collider[] colliders = strength == "Weak" ? hits.Weak : strength == "Medium" ? hits.Medium : strength == "Strong" ? hits.Strong : hits.Low;
		foreach (Collider hit in colliders)
			if (hit.enabled)
			{
				Vector3 point = (transform.position + opponent.transform.position) * 0.5f;
				opponent.SendMessage("OnCollisionEnter", new Collision(hit.gameObject, point, (transform.position - point).normalized), SendMessageOptions.DontRequireReceiver);
				return;
			}
	}
}
