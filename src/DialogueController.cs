using UnityEngine;

[System.Serializable]
public class DialogueAction {
	public EndActions Action;
	public int Parameter;
}

[System.Serializable]
public class DialogueEntry{
	public string leftImage;
	public string rightImage;
	public string avatarName;
	public string localizeAvatarName;
	public string dialogueText;
	public string sceneBG;
	/// <summary>
	/// Seconds between letters as the text types out: 0.1 gives ten letters a second.
	/// </summary>
	public float letterPause = 0.1f;
}

public partial class DialogueController
{
	// Types the current entry out: while typing, one more letter of charArray every letterPause
	// seconds, into the bubble and the narrator label alike. OnNext resets charIndex.
	private void TypeDialogue()
	{
		if (isTyping && charIndex < charArray.Length && Time.time - lastType >= entries[entryIndex].letterPause)
		{
			txtDialogue.text += charArray[charIndex];
			narrator.text += charArray[charIndex];
			charIndex++;
			lastType = Time.time;
		}
	}
}
