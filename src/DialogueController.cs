/*
 * Plays a scripted dialogue from a list of DialogueEntry records, showing one at a time. Each
 * shows a background, left and right avatar sprites, a speaker name, and text typed letter by
 * letter. The text goes in a speech bubble, or in a narrator panel when the entry has no
 * avatarName. OnLocalize swaps fonts and replaces names and texts with localized ones before Start
 * shows the first entry. Update syncs the sprites and layout to entries[entryIndex] every frame,
 * works out whether typing is still under way and calls TypeDialogue. OnNext first finishes the
 * current text, then moves on, and past the last entry it calls OnSkip to run endActions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public partial class DialogueController : MonoBehaviour
{
	public string key;
	public UISprite sprSceneBG;
	public UISprite sprLeftAvatar;
	public UISprite sprRightAvatar;
	public UILabel txtName;
	public UILabel txtDialogue;

	public DialogueAction[] endActions;
	public List<DialogueEntry> entries;
	/// <summary>
	/// Index of the shown entry. OnNext keeps it within 0 to entries.Count - 1.
	/// </summary>
	public int entryIndex = 0;
	
	/// <summary>
	/// Worked out again every Update from how much text has been typed so far.
	/// </summary>
	private bool isTyping = false;
	private float lastType = 0.0f;
	/// <summary>
	/// Letters of the current entry's text. With charIndex, it marks the next letter TypeDialogue
	/// adds.
	/// </summary>
	private char[] charArray;
	private int charIndex = 0;

	//add adjustible baloon left and right
	public GameObject baloon;
	public UILabel narrator;
	public GameObject narratorPanel;
	
	public virtual void Start()
	{
		// Needs at least one entry. Sprites, name and text come from entry 0, while the bubble
		// side below uses entryIndex.
		sprSceneBG.spriteName = entries[0].sceneBG;

		
		if (!String.IsNullOrEmpty(entries[0].leftImage))
		{
			sprLeftAvatar.spriteName = entries[0].leftImage;
			sprLeftAvatar.MakePixelPerfect();
		}
		else
			sprLeftAvatar.transform.gameObject.active = false;
	
		if (!String.IsNullOrEmpty(entries[0].rightImage))
		{
			sprRightAvatar.spriteName = entries[0].rightImage;
			sprRightAvatar.MakePixelPerfect();
		}
		else
			sprRightAvatar.transform.gameObject.active = false;
		
		txtName.text = entries[0].localizeAvatarName;
		txtDialogue.text = string.Empty;

		//new narrator
		narrator.text = string.Empty;
	
		// Setting lastType to now makes the first letter wait one letterPause.
		charArray = entries[0].dialogueText.ToCharArray();
		lastType = Time.time;
		
	// The bubble side comes from which image matches the speaker's avatarName, not the localized
	// name. A negative x scale mirrors the balloon to the left, and the text is moved to fit that
	// side. If neither image matches, the layout stays as it was.
	if(entries[entryIndex].leftImage == entries[entryIndex].avatarName)
		{
			
			baloon.transform.localScale = baloon.transform.localScale 
				= new Vector3(-466,baloon.transform.localScale.y,baloon.transform.localScale.z);
			
			txtDialogue.transform.localPosition = txtDialogue.transform.localPosition 
				= new Vector3(-146.5f,txtDialogue.transform.localPosition.y,txtDialogue.transform.localPosition.z);
		
			
		}
		
		else if(entries[entryIndex].rightImage == entries[entryIndex].avatarName)
		{
		
			baloon.transform.localScale = baloon.transform.localScale 
				= new Vector3(466,baloon.transform.localScale.y,baloon.transform.localScale.z);
			
			txtDialogue.transform.localPosition = txtDialogue.transform.localPosition 
				= new Vector3(-198.98f,txtDialogue.transform.localPosition.y,txtDialogue.transform.localPosition.z);
		}
		
	// An entry without a speaker uses the narrator panel instead of the bubble.
	if(String.IsNullOrEmpty(entries[entryIndex].avatarName))
		
		{
		narratorPanel.SetActive(true);
		narrator.gameObject.SetActive(true);
		baloon.gameObject.SetActive(false);
		txtDialogue.gameObject.SetActive(false);
		
		}
		
		
		
	else
		
		{
		narratorPanel.SetActive(false);
		narrator.gameObject.SetActive(false);
		baloon.gameObject.SetActive(true);
		txtDialogue.gameObject.SetActive(true);
		}
	
		
		Debug.Log("Start: Initialized Dialogue");
		
	}
		
		

	
	public virtual void OnEnable()
	{
		if (Localization.instance != null) OnLocalize(Localization.instance);	
	}

	public virtual void OnLocalize(Localization loc)
	{
		// A result equal to "DlgFont" means the language sets no font. The font is reloaded only
		// when its name differs from the dialogue label's current font.
		string fontName = loc.Get("DlgFont");
		if (fontName != "DlgFont" && txtDialogue.font.name != fontName)
		{
			GameObject font = (GameObject)Resources.Load("Fonts/" + fontName);
			txtName.font = (UIFont)font.GetComponent(typeof(UIFont));
			txtDialogue.font = (UIFont)font.GetComponent(typeof(UIFont));
			narrator.font = (UIFont)font.GetComponent(typeof(UIFont));
			Debug.Log("OnLocalize: Changed Font");
		}


		// The name is looked up by avatarName and the text by key + "Dialogue" + index, so key
		// "Intro" and entry 2 give "IntroDialogue2". An unlocalized name falls back to the
		// avatarName itself. An untranslated text is left as written.
		for (int i = 0; i < entries.Count; i++)
		{
			string avatarName = loc.Get(entries[i].avatarName);
			if (avatarName != entries[i].localizeAvatarName) entries[i].localizeAvatarName = avatarName;

			string diag = loc.Get(key + "Dialogue"+ i);
			if (diag != key + "Dialogue" + i) entries[i].dialogueText = diag;
		}
		Debug.Log("OnLocalize: End Localization");


	}

	public virtual void Update()
	{
		// Sprites are reassigned, and resized with MakePixelPerfect, only when the entry's name
		// differs from the one shown.
		if (sprSceneBG.spriteName != entries[entryIndex].sceneBG)
			sprSceneBG.spriteName = entries[entryIndex].sceneBG;

		if (!String.IsNullOrEmpty(entries[entryIndex].leftImage))
		{
			if (sprLeftAvatar.spriteName != entries[entryIndex].leftImage)
			{
				sprLeftAvatar.spriteName = entries[entryIndex].leftImage;
				sprLeftAvatar.MakePixelPerfect();
			}

			sprLeftAvatar.transform.gameObject.SetActive(true);
		}
		else
			sprLeftAvatar.transform.gameObject.SetActive(false);

		if (!String.IsNullOrEmpty(entries[entryIndex].rightImage))
		{
			if (sprRightAvatar.spriteName != entries[entryIndex].rightImage)
			{
				sprRightAvatar.spriteName = entries[entryIndex].rightImage;
				sprRightAvatar.MakePixelPerfect();
			}
			sprRightAvatar.transform.gameObject.SetActive(true);
		}
		else
			sprRightAvatar.transform.gameObject.SetActive(false);


		// The bubble side is checked again only when the shown name changes, that is when the
		// speaker changes.
		if (txtName.text != entries[entryIndex].localizeAvatarName)
		{
		Debug.Log("Update: txtName.text != entries[" + entryIndex + "].avatarName");
		txtName.text = entries[entryIndex].localizeAvatarName;

			if(entries[entryIndex].leftImage == entries[entryIndex].avatarName)
		{
			
			baloon.transform.localScale = baloon.transform.localScale 
				= new Vector3(-466,baloon.transform.localScale.y,baloon.transform.localScale.z);
			
			txtDialogue.transform.localPosition = txtDialogue.transform.localPosition 
				= new Vector3(-146.5f,txtDialogue.transform.localPosition.y,txtDialogue.transform.localPosition.z);
		
			Debug.Log("Update: Left Bubble");
		}
		
		else if(entries[entryIndex].rightImage == entries[entryIndex].avatarName)
		{
		
			baloon.transform.localScale = baloon.transform.localScale 
				= new Vector3(466,baloon.transform.localScale.y,baloon.transform.localScale.z);
			
			txtDialogue.transform.localPosition = txtDialogue.transform.localPosition 
				= new Vector3(-198.98f,txtDialogue.transform.localPosition.y,txtDialogue.transform.localPosition.z);
			
			Debug.Log("Update: Right Bubble");
		}
		
		
		
		}
		if(String.IsNullOrEmpty(entries[entryIndex].avatarName))
		
		{
		narratorPanel.SetActive(true);
		narrator.gameObject.SetActive(true);
		baloon.gameObject.SetActive(false);
		txtDialogue.gameObject.SetActive(false);
			Debug.Log("Update: Disable Bubble");
		
		}
		
		
		
	else
		
		{
		narratorPanel.SetActive(false);
		narrator.gameObject.SetActive(false);
		baloon.gameObject.SetActive(true);
		txtDialogue.gameObject.SetActive(true);
			Debug.Log("Update: Enable Bubble");
		}
		
		//Check if talking
		isTyping = (string.Compare(txtDialogue.text, entries[entryIndex].dialogueText) < 0);
		TypeDialogue();
	}



	public virtual void OnNext()
	{
		// The first press during typing shows the whole text in both labels. isTyping stays true
		// for the rest of this call, so the entry does not advance until a later press after
		// Update has cleared it.
		if (isTyping)
		{
			txtDialogue.text = entries[entryIndex].dialogueText;
			narrator.text = entries[entryIndex].dialogueText;
			
		}

		// On the last entry, OnSkip runs whether or not typing has finished.
		if (entryIndex >= entries.Count - 1)
			OnSkip();
		else if (!isTyping)
		{

			entryIndex = Mathf.Clamp(entryIndex + 1, 0, entries.Count - 1);



			if (entries[entryIndex].leftImage == entries[entryIndex].avatarName)
		{
			
			baloon.transform.localScale = baloon.transform.localScale 
				= new Vector3(-466,baloon.transform.localScale.y,baloon.transform.localScale.z);
			
			txtDialogue.transform.localPosition = txtDialogue.transform.localPosition 
				= new Vector3(-146.5f,txtDialogue.transform.localPosition.y,txtDialogue.transform.localPosition.z);
		
			
		}
		
		else if(entries[entryIndex].rightImage == entries[entryIndex].avatarName)
		{
		
			baloon.transform.localScale = baloon.transform.localScale 
				= new Vector3(466,baloon.transform.localScale.y,baloon.transform.localScale.z);
			
			txtDialogue.transform.localPosition = txtDialogue.transform.localPosition 
				= new Vector3(-198.98f,txtDialogue.transform.localPosition.y,txtDialogue.transform.localPosition.z);
		}
		
	if(String.IsNullOrEmpty(entries[entryIndex].avatarName))
		
		{
		narratorPanel.SetActive(true);
		narrator.gameObject.SetActive(true);
		baloon.gameObject.SetActive(false);
		txtDialogue.gameObject.SetActive(false);
		
		}
		
		
		
	else
		
		{
		narratorPanel.SetActive(false);
		narrator.gameObject.SetActive(false);
		baloon.gameObject.SetActive(true);
		txtDialogue.gameObject.SetActive(true);
		}
		
			// Clearing the text and charIndex restarts typing for the new entry. lastType is not
			// reset, so the first letter can appear on the next frame.
			charArray = entries[entryIndex].dialogueText.ToCharArray();
			charIndex = 0;

			txtDialogue.text = string.Empty;
			
			narrator.text = string.Empty;


			// Cleared here, then worked out again by the next Update from the now empty text.
			isTyping = false;
			
		}
	}

	/// <summary>
	/// Offered in the inspector's context menu. It fills the fields from child widgets matched by
	/// exact object name, and fields with no matching child keep their values.
	/// </summary>
	[ContextMenu("SetupDialogue")]
	public virtual void SetupDialogue()
	{
		UIWidget[] allChildren = gameObject.GetComponentsInChildren<UIWidget>();
		Debug.Log(allChildren.Length);

		for (int i = 0; i < allChildren.Length; i++)
		{
			string name = allChildren[i].gameObject.name;
			if (name == "Scene BG") sprSceneBG = (UISprite)allChildren[i];
			else if (name == "Character Left") sprLeftAvatar = (UISprite)allChildren[i];
			else if (name == "Character Right") sprRightAvatar = (UISprite)allChildren[i];
			else if (name == "Name Left") txtName = (UILabel)allChildren[i];
			else if (name == "Dialogue RightText") txtDialogue = (UILabel)allChildren[i];
			else if (name == "Sprite Right(DialogueHeaderBG)") baloon = allChildren[i].gameObject;
			else if (name == "Dialogue Text") narrator = (UILabel)allChildren[i];
			else if (name == "Text BG") narratorPanel = allChildren[i].gameObject;
		}
	}

	public virtual void OnSkip()
	{
		// The actions run in array order. Parameter is cast to the matching state enum, or used as
		// the level index, and unknown actions are ignored.
		for (int i = 0; i < endActions.Length; i++)
		{
			EndActions action = endActions[i].Action;
			if (action == EndActions.MapState)
				Game.MapState = (MapStates)endActions[i].Parameter;
			else if (action == EndActions.DialogueState)
				Game.DialogueState = (DialogueStates)endActions[i].Parameter;
			else if (action == EndActions.Level)
				Game.Manager.LoadLevel(endActions[i].Parameter);
			else if (action == EndActions.TutorialState)
				Game.TutorialState = (TutorialStates)endActions[i].Parameter;
		}
	}

	// Types the current entry out: while typing, one more letter of charArray every letterPause
	// seconds, into the bubble and the narrator label alike. OnNext resets charIndex.
	private void TypeDialogue()
	{
		// At most one letter per frame. With letterPause 0.1 at 60 frames a second, a letter
		// appears about every 6 frames.
		if (isTyping && charIndex < charArray.Length && Time.time - lastType >= entries[entryIndex].letterPause)
		{
			txtDialogue.text += charArray[charIndex];
			narrator.text += charArray[charIndex];
			charIndex++;
			lastType = Time.time;
		}
	}
}
