using UnityEngine;

// One step of the card and slot tutorial: the dialog panel shown at that step.
[System.Serializable]
public class TutorialDialog
{
	public GameObject panel;
}

// Drives the dialog-led tutorial battles (the scene at level 2). tutorialIndex says which
// tutorial runs: 0 the card and slot tutorial, 1 to 3 the nodes of Campaign.Missions[1].
[System.Serializable]
public class TutorialHandler : MonoBehaviour
{
	[System.NonSerialized]
	public static TutorialHandler Manager;

	public int tutorialIndex;
	public int Index;
	public Collider[] buttons;
	public TutorialDialog[] dialog;

	public event System.Action<int> OnStateChange;

	public virtual void Awake()
	{
		Manager = this;
	}

	// Moves to the next step: the step's dialog panel replaces the last one, and the listeners
	// (the slot machine) hear the new Index.
	public virtual void OnNext()
	{
		if (Index < dialog.Length && dialog[Index].panel != null) dialog[Index].panel.SetActive(false);
		Index++;
		if (Index < dialog.Length && dialog[Index].panel != null) dialog[Index].panel.SetActive(true);
		if (OnStateChange != null) OnStateChange(Index);
	}
}
