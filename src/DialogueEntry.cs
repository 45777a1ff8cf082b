/*
 * Inspector-editable records read by DialogueController: an end action with its int parameter, and
 * one entry's images, speaker, text and typing pause.
 */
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
	public float letterPause = 0.1f;
}
