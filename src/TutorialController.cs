/*
 * Steps a scripted battle tutorial through the numbered TutorialStates. Each state shows the panel
 * at the same index, enables or disables the tap, button and spin colliders, and for some states
 * makes a player move and starts an enemy action coroutine on BattleControls. Update applies a
 * state's setup on the first frame it sees a state higher than PrevState. OnNext moves to the next
 * state, either from a tap through OnNextPress or from Update when a turn ends in states 8 and 17.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TutorialController : MonoBehaviour
{
	// The tutorial is broken up into different parts.
	// A panel off dialogue carries a stage from one part to the next.
	public new GameObject[] Panels; // Each screen in the tutorial is its own panel.
	public new BoxCollider ScreenTap;
	
	// Button colliders.
	public new BoxCollider BtnAttack;
	public new BoxCollider BtnDefend;
	public new BoxCollider BtnThrow;
	public new BoxCollider BtnSpecial;
	public new BoxCollider SpinCollider;
	
	public BattleController BattleControls;
	
	public new GameObject AttackHelp;
	public new GameObject DefenseHelp;
	public new GameObject BreakHelp;
	
	private int PrevState;
	
	[System.NonSerialized]
	public static TutorialController Instance;
	
	
	private float NextDelay;
	private bool stateChanged;
	public TutorialController()
	{
		// -1 lies below any state value of zero or more, so the first Update always treats the
		// current state as new and runs its setup.
		PrevState = -1;
	}
	
	
	public virtual void Awake()
	{
		// Instance holds whichever TutorialController FindObjectOfType returns, shared through the
		// static field.
		Instance = (TutorialController)UnityEngine.Object.FindObjectOfType(typeof(TutorialController));
	}
	
	public virtual void Start ()
	{
		BattleControls.Initialize();
	}
	
	public virtual void Update ()
	{
		NextDelay = Mathf.Max (0, NextDelay-Time.deltaTime);
		// The flag is cleared each frame, so OnNextPress refuses only within the frame in which
		// OnNext advanced.
		stateChanged = false;
		
		// if we are in the throw tutorial and havent broke yet, just return
		if (Game.TutorialState == TutorialStates.Tutorial27 && BattleControls.isInitialized)
			if (BattleControls.BattleState != BattleStates.Select)
				return;
			
		// If this is the first update of the round or the player broke, take action.
		if (PrevState < (int)Game.TutorialState)
			PrevState = (int)Game.TutorialState;
		else
		{
			// States that are already set up do nothing more, except 8 and 17. Those wait for the
			// battle to reach EndTurn and then advance on their own, and while waiting they fall
			// through and reapply the panels every frame.
			if (Game.TutorialState == TutorialStates.Tutorial8 || Game.TutorialState == TutorialStates.Tutorial17)
			{
				if (BattleControls.BattleState == BattleStates.EndTurn)
					OnNext();
			}
			else return;
		}
		
		for (int i=0; i<Panels.Length; i++)
		{
			// Panel i is active only when the state's integer value is i; null slots are skipped.
			if (Panels[i]!=null)
				Panels[i].SetActiveRecursively((int)Game.TutorialState==i);
		}
		
		switch (Game.TutorialState)
		{
		case TutorialStates.Tutorial0:
			SpinCollider.enabled=false;
			ScreenTap.enabled=true;
			break;
		// Tutorial5 pairs a player attack with an enemy break, 6 and 16 pair a throw with an enemy
		// defend, and 7, 14 and 15 pair a defend with an enemy attack.
		case TutorialStates.Tutorial5:	
			SpinCollider.enabled=true;
			BattleControls.OnAttack();	
			ScreenTap.enabled=false;
			
			StartCoroutine(BattleControls.EnemyAction(ActionTypes.Break));
			break;
		case TutorialStates.Tutorial6:	
			SpinCollider.enabled=true;
			BattleControls.OnThrow();	
			
			ScreenTap.enabled=false;
			StartCoroutine(BattleControls.EnemyAction( ActionTypes.Defend));
			break;
		case TutorialStates.Tutorial7:	
			SpinCollider.enabled=true;
			BattleControls.OnDefend();	
			ScreenTap.enabled=false;
			
			StartCoroutine(BattleControls.EnemyAction( ActionTypes.Attack));
			break;
		case TutorialStates.Tutorial9:	
			SpinCollider.enabled=false;
			ScreenTap.enabled=true;
			break;
		case TutorialStates.Tutorial14:
			SpinCollider.enabled=true;
			BattleControls.OnDefend();	
			ScreenTap.enabled=false;
			
			StartCoroutine(BattleControls.EnemyAction(ActionTypes.Attack));
			break;			
		case TutorialStates.Tutorial15:
			SpinCollider.enabled=true;
			BattleControls.OnDefend();	
			ScreenTap.enabled=false;
			
			StartCoroutine(BattleControls.EnemyAction(ActionTypes.Attack));
			break;
		case TutorialStates.Tutorial16:
			SpinCollider.enabled=true;
			BattleControls.OnThrow();	
			
			ScreenTap.enabled=false;
			StartCoroutine(BattleControls.EnemyAction( ActionTypes.Defend));
			break;	
		case TutorialStates.Tutorial18:	
			SpinCollider.enabled=false;
			ScreenTap.enabled=false;
			
			StartCoroutine(BattleControls.EnemyAction( ((ActionTypes)UnityEngine.Random.Range(1,1))));
			break;
		case TutorialStates.Tutorial19:
			SpinCollider.enabled=false;
			ScreenTap.enabled=false;
			
			Panels[18].SetActiveRecursively(false);
			
			Game.DialogueState=DialogueStates.Mission1End;
			break;
		case TutorialStates.Tutorial20:
			ScreenTap.enabled=true;
			BtnAttack.enabled=false;
			BtnDefend.enabled=false;
			BtnThrow.enabled=false;
			
			AttackHelp.SetActiveRecursively(true);
			DefenseHelp.SetActiveRecursively(false);
			BreakHelp.SetActiveRecursively(false);
			break;
			
		case TutorialStates.Tutorial21:
			ScreenTap.enabled=true;
			BtnAttack.enabled=false;
			BtnDefend.enabled=false;
			BtnThrow.enabled=false;
			break;
			
		case TutorialStates.Tutorial22:
			ScreenTap.enabled=false;
			BtnAttack.enabled=true;
			BtnDefend.enabled=false;
			BtnThrow.enabled=false;
			
			break;
		case TutorialStates.Tutorial23:
			ScreenTap.enabled=false;
			BtnAttack.enabled=true;
			BtnDefend.enabled=true;
			BtnThrow.enabled=true;
			
			break;
		case TutorialStates.Tutorial24:
			ScreenTap.enabled=true;
			BtnAttack.enabled=false;
			BtnDefend.enabled=false;
			BtnThrow.enabled=false;
			
			AttackHelp.SetActiveRecursively(false);
			DefenseHelp.SetActiveRecursively(true);
			BreakHelp.SetActiveRecursively(false);
			break;
			
		case TutorialStates.Tutorial25:
			ScreenTap.enabled=false;
			BtnAttack.enabled=false;
			BtnDefend.enabled=true;
			BtnThrow.enabled=false;
			break;
			
		case TutorialStates.Tutorial26:
			ScreenTap.enabled=false;
			BtnAttack.enabled=true;
			BtnDefend.enabled=true;
			BtnThrow.enabled=true;
			break;
		case TutorialStates.Tutorial27:
			ScreenTap.enabled=false;
			BtnAttack.enabled=false;
			BtnDefend.enabled=false;
			BtnThrow.enabled=true;
			
			AttackHelp.SetActiveRecursively(false);
			DefenseHelp.SetActiveRecursively(false);
			BreakHelp.SetActiveRecursively(true);
			break;
		case TutorialStates.Tutorial28:
			ScreenTap.enabled=false;
			BtnAttack.enabled=true;
			BtnDefend.enabled=true;
			BtnThrow.enabled=true;
			break;
		}
	}
	
	public virtual void OnNextPress()
	{
		Debug.Log("ON NEXT");
		// A press counts only after the 0.5 second cooldown has run out and not in a frame where
		// the state already changed, so one tap cannot skip two panels.
		if (NextDelay <= 0)
		{
			if (stateChanged)
				return;
			OnNext();
		}		
	}
	
	public virtual void OnNext()
	{
		// States 23 and 26 cannot be advanced through OnNext at all; both enable all three battle
		// buttons.
		if (Game.TutorialState == TutorialStates.Tutorial23 || Game.TutorialState == TutorialStates.Tutorial26)
			return;
		
		// This adds one to the integer value, so the next state is whichever enum member has that
		// value.
		Game.TutorialState = (TutorialStates)((int)(Game.TutorialState)+1);
		
		stateChanged = true;
		NextDelay = .5f;
		
		Debug.Log ("NEW STATE: "+Game.TutorialState);
	}
	
	
	public virtual void Main(){}
}
