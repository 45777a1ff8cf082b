using UnityEngine;

// The fighter prefabs (Characters/<Name>) and their camera rigs (Cameras/<Name> P1|P2 Cameras,
// and Big Cameras/... set further back, used against a wide fighter), one of each per roster entry.
// Art is not part of this program: a fighter is its clips (lengths and events), its animation
// groups, its hit reaction with its effects and sounds, its hit colliders and its shadow (BlobShadow,
// or RaycastBlobShadow on the wide fighters). Swift's clips take over the camera (CameraOverride) and
// Volt's normal attack launches a missile (MissileController).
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
			bool wide = sheet.useWideCam;
			Host.RegisterResource("Characters/" + name, () => Fighter(name, wide));
			foreach (string side in new[] { "P1", "P2" })
			{
				string s = side;
				Host.RegisterResource("Cameras/" + name + " " + s + " Cameras", () => Rig(name + " " + s + " Cameras", s, 6f));
				Host.RegisterResource("Big Cameras/" + name + " " + s + " Cameras", () => Rig(name + " " + s + " Cameras", s, 10f));
			}
		}
	}

	private static GameObject Fighter(string name, bool wide)
	{
		GameObject fighter = Ui.Obj(name);
		BoxCollider body = fighter.AddComponent<BoxCollider>();
		body.center = new Vector3(0, 1, 0);
		body.size = new Vector3(1, 2, 1);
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
		hit.blockHit = Sound("Block Hit");
		hit.weakHit = Sound("Weak Hit");
		hit.mediumHit = Sound("Medium Hit");
		hit.strongHit = Sound("Strong Hit");
		hit.lowHit = Sound("Low Hit");
		fighter.AddComponent<EffectsController>();
		if (wide)
		{
			GameObject shadow = Ui.Obj("Shadow", fighter);
			shadow.AddComponent<Projector>();
			shadow.AddComponent<RaycastBlobShadow>();
		}
		else
		{
			BlobShadow blob = fighter.AddComponent<BlobShadow>();
			blob.shadow = Ui.Add<Projector>("Blob Shadow").gameObject;
			blob.size = 1.5f;
		}

		ToggleObject toggle = fighter.AddComponent<ToggleObject>();
		toggle.Weak = new Collider[] { Ui.Add<BoxCollider>("Hit Weak", fighter) };
		toggle.Medium = new Collider[] { Ui.Add<BoxCollider>("Hit Medium", fighter) };
		toggle.Strong = new Collider[] { Ui.Add<BoxCollider>("Hit Strong", fighter) };
		toggle.Low = new Collider[] { Ui.Add<BoxCollider>("Hit Low", fighter) };
		fighter.AddComponent<Striker>();

		AnimationClip attack = fighter.GetComponent<Animation>()["Attack1"].clip;
		if (name == "Swift")
		{
			CameraOverride over = fighter.AddComponent<CameraOverride>();
			over.introCam = Ui.Add<Camera>("Intro Cam", fighter);
			over.introCam.enabled = false;
			over.introCam.gameObject.SetActive(false);
			over.cameraOverrides = new[] { Ui.Add<Camera>("Override Cam", fighter) };
			over.cameraOverrides[0].gameObject.SetActive(false);
			attack.AddEvent(new AnimationEvent { time = 0.1f, functionName = "OverrideCamera", intParameter = 0 });
			attack.AddEvent(new AnimationEvent { time = 0.9f, functionName = "CloseOverrideCam" });
		}
		if (name == "Volt")
		{
			GameObject missile = Ui.Obj("Volt Missile");
			MissileController m = missile.AddComponent<MissileController>();
			m.fx = Ui.Obj("Missile FX").transform;
			m.sfx = Sound("Missile Hit");
			missile.AddComponent<MissileContact>();
			fighter.AddComponent<Launcher>().missile = missile;
			attack.AddEvent(new AnimationEvent { time = 0.2f, functionName = "Launch" });
		}
		return fighter;
	}

	// A sound (blank art: a clip with a length only).
	private static AudioClip Sound(string name)
	{
		return new AudioClip { name = name, length = 0.3f };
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
				// The strike touches the floor too (GroundController).
				GroundController ground = (GroundController)FindObjectOfType(typeof(GroundController));
				if (ground != null) ground.SendMessage("OnCollisionEnter", new Collision(hit.gameObject, new Vector3(point.x, 0, point.z), Vector3.up));
				return;
			}
	}
}

// What the missile fighter's attack clip did at its launch event: the missile prefab instantiated
// at the fighter's hands, aimed at the other side's fighter (tag P1 or P2), and Initialize.
public class Launcher : MonoBehaviour
{
	public GameObject missile;

	public void Launch()
	{
		MissileController m = ((GameObject)Instantiate(missile, transform.position + Vector3.up, transform.rotation)).GetComponent<MissileController>();
		m.targetTag = gameObject.tag == "P1" ? "P2" : "P1";
		m.Initialize();
	}
}

// The contact Unity's physics made when a missile reached its target: once the missile is inside
// the target fighter's box collider, OnCollisionEnter with that fighter.
public class MissileContact : MonoBehaviour
{
	public void LateUpdate()
	{
		GameObject target = GameObject.FindWithTag(GetComponent<MissileController>().targetTag);
		BoxCollider body = target == null ? null : target.GetComponent<BoxCollider>();
		if (body == null) return;
		Vector3 d = transform.position - target.transform.position - body.center;
		Vector3 half = Vector3.Scale(body.size, target.transform.lossyScale) * 0.5f;
		if (Mathf.Abs(d.x) <= Mathf.Abs(half.x) && Mathf.Abs(d.y) <= Mathf.Abs(half.y) && Mathf.Abs(d.z) <= Mathf.Abs(half.z))
			SendMessage("OnCollisionEnter", new Collision(target, transform.position, -transform.forward));
	}
}
