using UnityEngine;

// Prefabs that several levels load from Resources: the 3D portraits of the roster
// (CharacterPortrait/<Name> Portrait, with RotateObject) and the font prefabs (Fonts/<name>).
// Art is not part of this program: a portrait is a blank model.
public static class Prefabs
{
	[Resources]
	public static void Register()
	{
		foreach (CharacterSheet sheet in GameData.Load<CharacterSheet[]>("Characters"))
		{
			string name = sheet.Name;
			Host.RegisterResource("CharacterPortrait/" + name + " Portrait", () =>
			{
				GameObject portrait = Ui.Obj(name + " Portrait");
				portrait.AddComponent<RotateObject>().omnitrix = Ui.Obj("Omnitrix", portrait);
				return portrait;
			});
			// The fighter's callout (Audio/Callouts/<Name>): blank art, a clip with a length only.
			Host.RegisterResource("Audio/Callouts/" + name, () => new AudioClip { name = name, length = 1f });
		}
		foreach (string font in new[] { "DlgFont", "Font" })
		{
			string name = font;
			Host.RegisterResource("Fonts/" + name, () => Ui.Add<UIFont>(name).gameObject);
		}
	}
}
