/*
 * Runs the enemy's three-card shell game for one battle turn. The cards are dealt, flipped to show
 * the enemy's action on each, flipped back, shuffled among three slots and settled, and then each
 * card's action is written to BattleController.P2Action at the slot given by the card's id.
 * DealCards starts a chain of coroutines, each ending by calling the next: _DealCards, ShowCards,
 * _ShowCards or _TutorialShowCards, HideCards, _HideCards, ShuffleCards, _ShuffleTween. The state
 * field gates each step, so a step starts only while state is None. While shuffling, the
 * TweenPosition handlers send each unsettled card to another random slot from a shared pool. Once
 * _ShuffleTween's timer passes timerLimit, the cards are marked occupied and sent home, and the
 * handlers count them until all three have landed and UnDealCards runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class CardMonte : MonoBehaviour
{
	/// <summary>
	/// Static handle to the scene's instance. Awake fills it only while it is still null, so the
	/// first instance found by the scene search keeps the slot.
	/// </summary>
	[NonSerialized]
	public static CardMonte Instance;

	/// <summary>
	/// Expected to hold exactly three cards, because many methods index card[0] to card[2]
	/// directly.
	/// </summary>
	public List<Card> card = new List<Card>();

	public float dealSpeed = 0.5f;
	public float dealDuration = 0.2f;

	public float turnSpeed = 0.4f;
	public float turnDuration = 0.2f;

	/// <summary>
	/// Seconds that _ShuffleTween has added up while shuffling. When it reaches timerLimit the
	/// shuffle ends and the cards settle. DealCards and ResetCards set it back to zero.
	/// </summary>
	public float timer = 0;
	public float timerLimit = 20f;

	/// <summary>
	/// Counts the cards that have landed on their final slot after the shuffle. Reaching 3 ends the
	/// round through UnDealCards.
	/// </summary>
	private int cardCount = 0;

	/// <summary>
	/// One flag per card index, set by _ShuffleTween when shuffle time is up. While a flag is
	/// false, that card's handler sends it to another random slot instead of counting it.
	/// </summary>
	private bool occupied1 = false;
	private bool occupied2 = false;
	private bool occupied3 = false;

	public float _xmax;
	public float _xmin;
	public float _ymax;
	public float _ymin;

	public CharacterType enemyType;

	public CardStates state = CardStates.None;

	public bool initializing = false;

	/// <summary>
	/// Slot positions, indexed by card id 0 to 2. DealCards copies x and y from fromPos and leaves
	/// z as set in the Inspector.
	/// </summary>
	public Vector3[] toPos;
	public Vector3[] fromPos;

	public int shuffleSpeed = 0;

	/// <summary>
	/// OnDealEvent is raised by DealCards before dealing starts. OnUndealEvent is raised by
	/// _UnDealCards once P2Action is filled.
	/// </summary>
	public Action OnDealEvent;
	public Action OnUndealEvent;

    /// <summary>
    /// Pool of slot ids for the wandering moves, drawn without replacement. It is refilled with 0,
    /// 1 and 2 when empty, so each run of three draws visits every slot once. All three cards'
    /// handlers share the pool.
    /// </summary>
    private List<int> reshuffledCardId = new List<int>();

	/// <summary>
	/// Keeps a card from being counted twice if its handler runs again after the card is already
	/// occupied.
	/// </summary>
	private bool[] counted = new bool[3];

	/// <summary>
	/// turnSpeed is forced to 0.2 here, replacing whatever the Inspector holds.
	/// </summary>
	public virtual void Awake()
	{
		if(Instance == null)
			Instance = (CardMonte)FindObjectOfType(typeof(CardMonte));

		turnSpeed = 0.2f;
	}

	/// <summary>
	/// Returns to idle from any point. It stops running steps, puts each card back in its own slot
	/// (id and currentID equal to the card's index), resets and disables both tweens, restores zero
	/// y rotation and hides every card.
	/// </summary>
	public virtual void ResetCards()
	{
		occupied1 = false;
		occupied2 = false;
		occupied3 = false;
		cardCount = 0;

		state = CardStates.None;

		timer = 0;

		// Stops the running sequence step so it cannot resume later and overwrite the values reset
		// below.
		StopAllCoroutines();

		reshuffledCardId.Clear();

		card[0].currentID = 0;
		card[0].id = 0;
		card[1].currentID = 1;
		card[1].id = 1;
		card[2].currentID = 2;
		card[2].id = 2;

		counted[0] = false;
		counted[1] = false;
		counted[2] = false;

		foreach(Card c in card)
		{
			c.tweenPos.Reset();
			c.tweenRot.Reset();
			c.tweenRot.enabled = false;
			c.tweenPos.enabled = false;

			Vector3 angles = c.tweenRot.transform.localEulerAngles;
			angles.y = 0;
			c.tweenRot.transform.localEulerAngles = angles;
			c.Hide();
		}

	}

	/// <summary>
	/// Halts whatever step is running. state and the card positions are left as they are.
	/// </summary>
	public virtual void OverrideSelection()
	{
		StopAllCoroutines();
	}

	[ContextMenu("RevealCards")]
	public virtual void RevealCards()
	{
		StartCoroutine("_RevealCards");
	}

	/// <summary>
	/// After a one-second pause, orders the cards into slots by currentID and flips each face up.
	/// It runs from slot 2 down to slot 0 and waits turnSpeed after each flip.
	/// </summary>
	public virtual IEnumerator _RevealCards()
	{
		yield return new WaitForSeconds(1f);

		List<Card> randomcard = new List<Card>();

		randomcard.Add(null);
		randomcard.Add(null);
		randomcard.Add(null);

		// Each card goes into the slot its currentID names, so currentID must be a permutation of
		// 0 to 2 or an entry stays null.
		randomcard[card[0].currentID] = card[0];
		randomcard[card[1].currentID] = card[1];
		randomcard[card[2].currentID] = card[2];

		for(int i = randomcard.Count-1; i > -1; i--)
		{
			randomcard[i].tweenRot.duration = turnSpeed;
			randomcard[i].tweenRot.Play(true);
			yield return new WaitForSeconds( turnSpeed );

			randomcard[i].tweenRot.Reset();
			randomcard[i].Reveal();
		}

		StopCoroutine("_RevealCards");
	}

	[ContextMenu("DealCards")]
	public virtual void DealCards()
	{
		// A round starts only from idle. Nothing in this class sets initializing back to false, so
		// later calls return here until the field is set false again.
		if(state != CardStates.None || initializing)
			return;

		initializing = true;

		cardCount = 0;
		timer = 0;
		occupied1 = false;
		occupied2 = false;
		occupied3 = false;
		counted[0] = false;
		counted[1] = false;
		counted[2] = false;
		BattleController.Manager.firstAction = ActionTypes.None;

		// Aligns currentID with id, so hiding and revealing order the cards by the ids the last
		// round ended with.
		foreach(Card c in card)
		{
			c.currentID = c.id;
		}

		// Sets the slot targets back to the deal positions in x and y.
		toPos[0].y = fromPos[0].y;
		toPos[1].y = fromPos[1].y;
		toPos[2].y = fromPos[2].y;
		toPos[0].x = fromPos[0].x;
		toPos[1].x = fromPos[1].x;
		toPos[2].x = fromPos[2].x;

		state = CardStates.Deal;

		Debug.Log("DealCards");

		if(OnDealEvent != null) OnDealEvent();

		StartCoroutine("_DealCards");
	}
	
	/// <summary>
	/// Waits dealDuration plus half a second (0.7 s with the defaults), then returns to idle so
	/// that ShowCards passes its state check.
	/// </summary>
	public virtual IEnumerator _DealCards()
	{
		Debug.Log("coroutine_DealCards");

		yield return new WaitForSeconds(dealDuration);
		yield return new WaitForSeconds(0.5f);

		state = CardStates.None;
		ShowCards();

		StopCoroutine("_DealCards");
	}

	[ContextMenu("UnDealCards")]
	public virtual void UnDealCards()
	{
		if(state != CardStates.None)
			return;

		state = CardStates.Undeal;

		StartCoroutine("_UnDealCards");
	}
	
	/// <summary>
	/// After dealDuration, writes each card's action into P2Action at its id, applies the tutorial
	/// or default overrides, and returns to idle. Once both players have an action in the third
	/// slot, it moves the battle into its action phase.
	/// </summary>
	public virtual IEnumerator _UnDealCards()
	{
		Debug.Log("Undeal Cards");

		List<Card> randomcard = new List<Card>();

		foreach(Card c in card)
		{
			randomcard.Add(c);
		}

		randomcard.Sort();
		
		yield return new WaitForSeconds(dealDuration);

		// Each card now sits at the slot its id names, so currentID follows it. _HideCards and
		// _RevealCards order the cards by currentID.
		card[0].currentID = card[0].id;
		card[1].currentID = card[1].id;
		card[2].currentID = card[2].id;

		// For example, if card 0 has id 2 and action Defend, slot 2 of P2Action becomes Defend.
		BattleController.P2Action[card[0].id] = card[0].action;
		BattleController.P2Action[card[1].id] = card[1].action;
		BattleController.P2Action[card[2].id] = card[2].action;


		// A tutorialIndex below 1 marks the tutorial. Steps 5 to 7 and 16 to 18 replace all three
		// slots with a fixed layout. Other tutorial steps keep the card actions as written, with
		// no defaults applied.
		if(TutorialHandler.Manager != null)
			if(TutorialHandler.Manager.tutorialIndex < 1)
			{
				int i = TutorialHandler.Manager.Index;

				if(i == 5 || i == 6 || i == 7)
				{
					BattleController.P2Action[0] = ActionTypes.Break;
					BattleController.P2Action[1] = ActionTypes.Defend;
					BattleController.P2Action[2] = ActionTypes.Attack;
				}
				else if(i == 16 || i == 17 || i == 18)
				{
					BattleController.P2Action[0] = ActionTypes.Attack;
					BattleController.P2Action[1] = ActionTypes.Attack;
					BattleController.P2Action[2] = ActionTypes.Defend;
				}
			}
			else
			{
				// Defaults are keyed by list position: card n's action is checked and slot n of
				// P2Action is written, whatever card n's id is.
				if( card[0].action == ActionTypes.None )
					BattleController.P2Action[0] = ActionTypes.Defend;
				if( card[1].action == ActionTypes.None )
					BattleController.P2Action[1] = ActionTypes.Attack;
				if( card[2].action == ActionTypes.None )
					BattleController.P2Action[2] = ActionTypes.Break;

				// A Special on the first card in the list turns all three slots into Special.
				if( card[0].action == ActionTypes.Special )
				{
					BattleController.P2Action[0] = ActionTypes.Special;
					BattleController.P2Action[1] = ActionTypes.Special;
					BattleController.P2Action[2] = ActionTypes.Special;
				}
			}
		else
		{
			if( card[0].action == ActionTypes.None )
				BattleController.P2Action[0] = ActionTypes.Defend;
			if( card[1].action == ActionTypes.None )
				BattleController.P2Action[1] = ActionTypes.Attack;
			if( card[2].action == ActionTypes.None )
				BattleController.P2Action[2] = ActionTypes.Break;
			
			if( card[0].action == ActionTypes.Special )
			{
				BattleController.P2Action[0] = ActionTypes.Special;
				BattleController.P2Action[1] = ActionTypes.Special;
				BattleController.P2Action[2] = ActionTypes.Special;
			}
		}
		
		state = CardStates.None;
		
		if(OnUndealEvent != null) OnUndealEvent();
		
		// When both third slots are set, both sides have chosen. Action states are then built for
		// slots 0 to 2, and the slot machine control is disabled and greyed before the battle
		// switches to its action phase.
		if(BattleController.P1Action[2] != ActionTypes.None && BattleController.P2Action[2] != ActionTypes.None)
		{
			for(int i=0;i<3;i++)
				BattleController.Manager.GenerateActionState(i);

			BattleController.Manager.slotMachineTweenColor.enabled = false;
			BattleController.Manager.slotMachineBTN.enabled = false;
			BattleController.Manager.slotMachineBTNSprite.color = Color.grey;

			BattleController.Manager.slotMachine.BounceOut();
			BattleController.Manager.BattleState = BattleStates.Action;
		}

		StopCoroutine("_UnDealCards");
	}

	[ContextMenu("ShowCards")]
	public virtual void ShowCards()
	{
		if(state != CardStates.None)
			return;

		state = CardStates.Show;

		Debug.Log("ShowCards");

		occupied1 = false;
		occupied2 = false;
		occupied3 = false;

		if(TutorialHandler.Manager == null)
			StartCoroutine("_ShowCards");
		else
		{
			if(TutorialHandler.Manager.tutorialIndex > 0)
				StartCoroutine("_ShowCards");
			else
				StartCoroutine("_TutorialShowCards");
		}
	}

	/// <summary>
	/// Flips each card in the order the Card sort gives and gives it a random distinct id. For
	/// known tutorial steps it then rewrites sprites, actions and ids on all three cards, so the
	/// last pass decides the layout. Steps not listed keep the random ids and whatever sprite and
	/// action the cards already had.
	/// </summary>
	public virtual IEnumerator _TutorialShowCards()
	{
		Debug.Log("coroutine_ShowCards");
		
		List<int> cardsId = new List<int>();
		
		cardsId.Add(0);
		cardsId.Add(1);
		cardsId.Add(2);
		
		ActionTypes aiAction = ActionTypes.None;
		float rndSeed = UnityEngine.Random.value;

		List<Card> randomcard = new List<Card>();
		
		foreach(Card c in card)
		{
			randomcard.Add(c);
		}
		
		randomcard.Sort();
		
		foreach(Card c in randomcard)
		{
			c.tweenRot.duration = turnSpeed;
			c.tweenRot.Play(true);
			
			yield return new WaitForSeconds( c.tweenRot.duration + 0.1f );
			
			c.tweenRot.Reset();
			
			// Draws an unused slot id for the card, and the pool shrinks by one per card.
			int rndCardID = cardsId[UnityEngine.Random.Range(0,cardsId.Count)];
			
			// Set before the tutorial steps' fixed ids, so those stand for all three cards.
			c.id = rndCardID;

			if(TutorialHandler.Manager.Index == 0 ||
				TutorialHandler.Manager.Index == 1 ||
				TutorialHandler.Manager.Index == 2 ||
				TutorialHandler.Manager.Index == 3 ||
				TutorialHandler.Manager.Index == 4 ||
				TutorialHandler.Manager.Index == 5 ||
				TutorialHandler.Manager.Index == 6 ||
				TutorialHandler.Manager.Index == 7 ||
				TutorialHandler.Manager.Index == 8 ||
				TutorialHandler.Manager.Index == 9 ||
				TutorialHandler.Manager.Index == 10)
			{
				//[0] BLOCK,[1] BREAK,[2] ATTACK
				randomcard[0].spriteName = "IconBlock";
				randomcard[1].spriteName = "IconBreak";
				randomcard[2].spriteName = "IconChargeAttack";

				randomcard[0].action = ActionTypes.Defend;
				randomcard[1].action = ActionTypes.Break;
				randomcard[2].action = ActionTypes.Attack;

				randomcard[0].id = 1;
				randomcard[1].id = 0;
				randomcard[2].id = 2;
			}
			else if(TutorialHandler.Manager.Index == 11 ||
					 TutorialHandler.Manager.Index == 12 ||
					 TutorialHandler.Manager.Index == 13 ||
					 TutorialHandler.Manager.Index == 14 ||
					 TutorialHandler.Manager.Index == 15 ||
					 TutorialHandler.Manager.Index == 16 ||
					 TutorialHandler.Manager.Index == 17 ||
					 TutorialHandler.Manager.Index == 18 ||
					 TutorialHandler.Manager.Index == 19 ||
					 TutorialHandler.Manager.Index == 29)
			{
				//[0] ATTACK,[1] BLOCK,[2] ATTACK
				randomcard[0].spriteName = "IconChargeAttack";
				randomcard[1].spriteName = "IconBlock";
				randomcard[2].spriteName = "IconChargeAttack";
				
				randomcard[0].action = ActionTypes.Attack;
				randomcard[1].action = ActionTypes.Defend;
				randomcard[2].action = ActionTypes.Attack;
				
				randomcard[0].id = 1;
				randomcard[1].id = 2;
				randomcard[2].id = 0;
			}
			else if(TutorialHandler.Manager.Index == 21)
			{
				//[0] ATTACK,[1] BLOCK,[2] DAMABREAK
				randomcard[0].spriteName = "IconChargeAttack";
				randomcard[1].spriteName = "IconBlock";
				randomcard[2].spriteName = "IconDamageBreak";
				
				randomcard[0].action = ActionTypes.Attack;
				randomcard[1].action = ActionTypes.Defend;
				randomcard[2].action = ActionTypes.DamageBreak;
				
				randomcard[0].id = 1;
				randomcard[1].id = 2;
				randomcard[2].id = 0;
			}

			// Only the current card's slot sprite is refreshed, from whichever spriteName the step
			// just left on it.
			c.slotSprite.spriteName = c.spriteName;
			c.slotSprite.MakePixelPerfect();
			
			cardsId.Remove(rndCardID);
			cardsId.Sort();
			
			c.Reveal();
		}
		
		// Restores zero y rotation on every card after the flips, before hiding.
		for (int i = 0; i < randomcard.Count; i ++)
		{
			Vector3 angles = randomcard[i].tweenRot.transform.localEulerAngles;
			angles.y = 0;
			randomcard[i].tweenRot.transform.localEulerAngles = angles;
		}

		// Back to idle so that HideCards passes its state check.
		state = CardStates.None;
		
		HideCards();
		
		StopCoroutine("_ShowCards");
	}

	/// <summary>
	/// May let the enemy substitute first. It then flips each card in sort order, asks
	/// BattleController for an AI action, sets the matching icon, gives the card a distinct random
	/// id and reveals it. Finally it hands on to HideCards.
	/// </summary>
	public virtual IEnumerator _ShowCards()
	{
		Debug.Log("coroutine_ShowCards");

		List<int> cardsId = new List<int>();

		cardsId.Add(0);
		cardsId.Add(1);
		cardsId.Add(2);

		ActionTypes aiAction = ActionTypes.None;
		float rndSeed = UnityEngine.Random.value;
		
		// InverseLerp(0, max, current) is current health as a fraction of max, clamped to 0..1.
		// For example, 70 of 200 gives 0.35, which falls below 40% and has a 90% chance to try a
		// substitution. The three bands give chances of 90%, 60% and 20%.
		if(Game.Manager != null)
		{
			if( Mathf.InverseLerp( 0, (float)Game.Manager.P2.Health, Game.Manager.P2Health) < 0.4f )
			{
				Debug.Log("Enemy health is less than 40%.");
				
				rndSeed = UnityEngine.Random.value * 100;
				
				if(rndSeed <= 90)
				{
					Debug.Log( "Random number generated is " + rndSeed);

					// A substitution starts only when the active enemy is P2Temp and P2Health is
					// below P2SubHealth, or it is P2Sub and P2Health is below P2TempHealth. A
					// successful roll costs the one-second wait either way.
					if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth )
					{
						StartCoroutine( BattleController.Manager.OnEnemySub() );
					}
					else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth )
					{
						StartCoroutine( BattleController.Manager.OnEnemySub() );
					}

					yield return new WaitForSeconds(1);
				}
			}
			else if( Mathf.InverseLerp( 0, (float)Game.Manager.P2.Health, Game.Manager.P2Health) >= 0.4f &&
			        Mathf.InverseLerp( 0, (float)Game.Manager.P2.Health, Game.Manager.P2Health) < 0.8f )
			{
				Debug.Log("Enemy health is between 40-80%.");
				
				rndSeed = UnityEngine.Random.value * 100;
				
				if(rndSeed <= 60)
				{
					if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth )
					{
						StartCoroutine( BattleController.Manager.OnEnemySub() );
					}
					else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth )
					{
						StartCoroutine( BattleController.Manager.OnEnemySub() );
					}

					yield return new WaitForSeconds(1);
				}
			}
			else
			{
				Debug.Log("Enemy health is " + (Mathf.InverseLerp( 0, (float)Game.Manager.P2.Health, Game.Manager.P2Health) * 100) + "%");
				
				rndSeed = UnityEngine.Random.value * 100;
				
				if(rndSeed < 20)
				{
					if( Game.Manager.P2 == Game.Manager.P2Temp && Game.Manager.P2Health < Game.Manager.P2SubHealth )
					{
						StartCoroutine( BattleController.Manager.OnEnemySub() );
					}
					else if( Game.Manager.P2 == Game.Manager.P2Sub && Game.Manager.P2Health < Game.Manager.P2TempHealth )
					{
						StartCoroutine( BattleController.Manager.OnEnemySub() );
					}
                        
					yield return new WaitForSeconds(1);
				}
			}
		}

		List<Card> randomcard = new List<Card>();

		foreach(Card c in card)
		{
			randomcard.Add(c);
		}

		randomcard.Sort();
		
		foreach(Card c in randomcard)
		{
			c.tweenRot.duration = turnSpeed;
			c.tweenRot.Play(true);

			yield return new WaitForSeconds( c.tweenRot.duration + 0.1f );

			c.tweenRot.Reset();
			
			// Draws from the remaining ids so the three cards end up with distinct ids. With draws
			// of 1 and then 2, the pool goes [0,1,2] to [0,2] to [0], and the last card gets 0.
			int rndCardID = cardsId[UnityEngine.Random.Range(0,cardsId.Count)];

			// If GetAction gives None, an enum value from 1 to 8 is chosen at random, since the
			// int form of Random.Range excludes its upper bound.
			aiAction = BattleController.Manager.GetAction();

			if(aiAction == ActionTypes.None)
				aiAction = (ActionTypes)UnityEngine.Random.Range(1, 9);
			
			
			c.action = aiAction;
			// The colour is reset to white before the switch, so only a Special card stays green.
			// Any action not listed in the switch keeps the card's previous spriteName.
			c.slotSprite.color = Color.white;
			
			switch(c.action)
			{
				case ActionTypes.Attack: c.spriteName = "IconChargeAttack"; break;
				case ActionTypes.FastAttack: c.spriteName = "IconFastAttack"; break;
				case ActionTypes.ChargeAttack: c.spriteName = "IconNormalAttack"; break;
				case ActionTypes.Defend: c.spriteName = "IconBlock"; break;
				case ActionTypes.Taunt: c.spriteName = "IconTaunt"; break;
				case ActionTypes.Counter: c.spriteName = "IconCounter"; break;
				case ActionTypes.Break: c.spriteName = "IconBreak"; break;
				case ActionTypes.DamageBreak: c.spriteName = "IconDamageBreak"; break;
				case ActionTypes.HealthBreak: c.spriteName = "IconHealthBreak"; break;
				
				case ActionTypes.Special: c.spriteName = "IconBreak"; 
					c.slotSprite.color = Color.green; 
					break;
			}
			
			c.slotSprite.spriteName = c.spriteName;
			c.slotSprite.MakePixelPerfect();
			
			// id is both the slot this card settles in after the shuffle and the P2Action index
			// its action is written to.
			c.id = rndCardID;
			
			cardsId.Remove(rndCardID);
			cardsId.Sort();

			c.Reveal();

			Vector3 cardAngles = c.tweenRot.transform.localEulerAngles;
			cardAngles.y = 0;
			c.tweenRot.transform.localEulerAngles = cardAngles;
		}
		
		for (int i = 0; i < randomcard.Count; i ++)
		{
			Vector3 angles = randomcard[i].tweenRot.transform.localEulerAngles;
			angles.y = 0;
			randomcard[i].tweenRot.transform.localEulerAngles = angles;
		}
		
		state = CardStates.None;
		
		HideCards();

		StopCoroutine("_ShowCards");
	}

	[ContextMenu("HideCards")]
	public virtual void HideCards()
	{
		if(state != CardStates.None)
			return;

		state = CardStates.Hide;

		Debug.Log("HideCards");

		StartCoroutine("_HideCards");
	}
	
	/// <summary>
	/// After a second, orders the cards by currentID and turns each slot face down. Slots below the
	/// player's Foresight stay revealed: Foresight 2 leaves slots 0 and 1 showing and hides slot 2,
	/// and Foresight 0 hides all. It then returns to idle and starts the shuffle.
	/// </summary>
	public virtual IEnumerator _HideCards()
	{
		yield return new WaitForSeconds(1f);
		
		Debug.Log("coroutine_HideCards");

		List<Card> randomcard = new List<Card>(3);
		
		randomcard.Add(null);
		randomcard.Add(null);
		randomcard.Add(null);
		
		// A duplicate currentID leaves a slot null, which is why each use below checks for null.
		randomcard[card[0].currentID] = card[0];
		randomcard[card[1].currentID] = card[1];
		randomcard[card[2].currentID] = card[2];
		
		for(int i = 0; i < randomcard.Count; i++)
		{
			if(randomcard[i] != null) randomcard[i].tweenRot.duration = turnSpeed;

			bool HideThis = true;

			if(HideThis)
				if(Game.Manager.P1.Foresight > 0)
					HideThis = i >= Game.Manager.P1.Foresight;

			if(!HideThis)
			{
				if(randomcard[i] != null) randomcard[i].Reveal();
			}
			else
			{
				if(randomcard[i] != null) randomcard[i].tweenRot.Play(true);
				if(randomcard[i] != null) yield return new WaitForSeconds( randomcard[i].tweenRot.duration + 0.1f );

				if(randomcard[i] != null) randomcard[i].tweenRot.Reset();
				if(randomcard[i] != null) randomcard[i].Hide();
			}

			if(randomcard[i] != null)
			{
				Vector3 angles = randomcard[i].tweenRot.transform.localEulerAngles;
				angles.y = 0;
				randomcard[i].tweenRot.transform.localEulerAngles = angles;
			}

		}

		state = CardStates.None;

		ShuffleCards();
	}

	/// <summary>
	/// Sends every card from where it stands to toPos at its id over 0.3 s, enters Shuffle and
	/// starts the timer coroutine. The handlers then keep each card moving until it is occupied.
	/// </summary>
	public virtual void ShuffleCards()
	{
		if(state != CardStates.None)
			return;

		foreach(Card c in card)
		{
			c.tweenPos.duration = 0.3f;
			c.tweenPos.from = c.tweenPos.transform.localPosition;
			c.tweenPos.to = toPos[c.id];
			
			c.tweenPos.Reset();
			c.tweenPos.Play(true);
		}

		state = CardStates.Shuffle;

		StartCoroutine("_ShuffleTween");
	}

	/// <summary>
	/// Index-based form of TweenPosition0 to 2. An occupied card is stopped and counted, and the
	/// third count returns to idle and un-deals. Otherwise the card moves to a random slot from the
	/// shared pool. Unlike those methods it has no Undeal or counted check and it rewrites the
	/// card's id, so an unoccupied card's id becomes its latest draw.
	/// </summary>
	public virtual void TweenCallback(int i)
	{
		if(i == 0 && occupied1)
		{
			card[i].tweenPos.enabled = false;
			cardCount++;

			if(cardCount == 3)
			{
				state = CardStates.None;
				UnDealCards();
			}
		}
		else if(i == 1 && occupied2)
		{
			card[i].tweenPos.enabled = false;
			cardCount++;

			if(cardCount == 3)
			{
				state = CardStates.None;
				UnDealCards();
			}
		}
		else if(i == 2 && occupied3)
		{
			card[i].tweenPos.enabled = false;
			cardCount++;

			if(cardCount == 3)
			{
				state = CardStates.None;
				UnDealCards();
			}
		}
		else
		{
			if(reshuffledCardId.Count <= 0)
			{
				reshuffledCardId.Add(0);
				reshuffledCardId.Add(1);
				reshuffledCardId.Add(2);
			}

			int t = reshuffledCardId[UnityEngine.Random.Range(0,reshuffledCardId.Count)];

			card[i].id = t;
			reshuffledCardId.Remove( t );

			card[i].tweenPos.from = card[i].tweenPos.transform.localPosition;
			card[i].tweenPos.to = toPos[card[i].id];
			
			card[i].tweenPos.Reset();
			card[i].tweenPos.Play(true);
		}
	}

	/// <summary>
	/// Handles the end of card 0's position tween, and is ignored during Undeal so that late tween
	/// ends cannot disturb the write-out. Before the card is occupied, it moves the card to a
	/// random slot without changing its id, so the card still settles where _ShowCards put it.
	/// Afterwards it counts the card once and un-deals when all three are counted.
	/// </summary>
	public virtual void TweenPosition0()
	{
		if(state == CardStates.Undeal)
			return;

		if(occupied1)
		{
			card[0].tweenPos.enabled = false;

			if(!counted[0])
				cardCount++;

			counted[0] = true;

			Debug.Log("Cards:" + cardCount +". Occupied 1");

			if(cardCount ==3 && counted[0] && counted[1] && counted[2])
			{
				Debug.Log("Cards:Complete");

				state = CardStates.None;
				UnDealCards();
			}
		}
		else
		{
			// Refills the shared pool when it is empty, so the draws cycle through slots 0, 1 and
			// 2 in random order.
			if(reshuffledCardId.Count <= 0)
			{
				Debug.Log("reshuffledCardId is zero. Adding new ones. Card:0");
				
				reshuffledCardId.Add(0);
				reshuffledCardId.Add(1);
				reshuffledCardId.Add(2);
			}
			
			int t = reshuffledCardId[UnityEngine.Random.Range(0,reshuffledCardId.Count)];
			
			reshuffledCardId.Remove( t );
			
			card[0].tweenPos.from = card[0].tweenPos.transform.localPosition;
			card[0].tweenPos.to = toPos[t];
			
			card[0].tweenPos.Reset();
			card[0].tweenPos.Play(true);
		}
	}
	
	/// <summary>
	/// Same as TweenPosition0, for card 1 with occupied2 and counted[1].
	/// </summary>
	public virtual void TweenPosition1()
	{
		if(state == CardStates.Undeal)
			return;

		if(occupied2)
		{
			card[1].tweenPos.enabled = false;
			
			if(!counted[1])
				cardCount++;
			
			counted[1] = true;
			
			Debug.Log("Cards:" + cardCount + ". Occupied 2");

			if(cardCount == 3 && counted[0] && counted[1] && counted[2])
			{
				Debug.Log("Cards:Complete");

				state = CardStates.None;
				UnDealCards();
			}
		}
		else
		{
			if(reshuffledCardId.Count <= 0)
			{
				Debug.Log("reshuffledCardId is zero. Adding new ones. Card:1");

				reshuffledCardId.Add(0);
				reshuffledCardId.Add(1);
				reshuffledCardId.Add(2);
			}
			
			int t = reshuffledCardId[UnityEngine.Random.Range(0,reshuffledCardId.Count)];
			
			reshuffledCardId.Remove( t );
			
			card[1].tweenPos.from = card[1].tweenPos.transform.localPosition;
			card[1].tweenPos.to = toPos[t];
			
			card[1].tweenPos.Reset();
			card[1].tweenPos.Play(true);
		}
	}
	
	/// <summary>
	/// Same as TweenPosition0, for card 2 with occupied3 and counted[2].
	/// </summary>
	public virtual void TweenPosition2()
	{
		if(state == CardStates.Undeal)
			return;

		if(occupied3)
		{
			card[2].tweenPos.enabled = false;
			
			if(!counted[2])
				cardCount++;
			
			counted[2] = true;
			
			Debug.Log("Cards:" + cardCount +". Occupied 3");

			if(cardCount == 3 && counted[0] && counted[1] && counted[2])
			{
				Debug.Log("Cards:Complete");

				state = CardStates.None;
				UnDealCards();
			}
		}
		else
		{
			if(reshuffledCardId.Count <= 0)
			{
				Debug.Log("reshuffledCardId is zero. Adding new ones. Card:2");

				reshuffledCardId.Add(0);
				reshuffledCardId.Add(1);
				reshuffledCardId.Add(2);
			}
			
			int t = reshuffledCardId[UnityEngine.Random.Range(0,reshuffledCardId.Count)];
			
			reshuffledCardId.Remove( t );
			
			card[2].tweenPos.from = card[2].tweenPos.transform.localPosition;
			card[2].tweenPos.to = toPos[t];
			
			card[2].tweenPos.Reset();
			card[2].tweenPos.Play(true);
		}
	}

	/// <summary>
	/// After a one-second lead-in, adds deltaTime to timer about once a frame while state is
	/// Shuffle. At timerLimit (20 by default, about 21 s after shuffling starts), it sends each
	/// card to toPos at its id with a linear 0.3 s tween and marks it occupied.
	/// </summary>
	public virtual IEnumerator _ShuffleTween()
	{
		yield return new WaitForSeconds(1f);

		while(state == CardStates.Shuffle)
		{
			yield return new WaitForSeconds(Time.deltaTime);

			if(timer >= timerLimit)
			{
				StopCoroutine("_ShuffleTween");

				for(int i = 0; i < card.Count; i++)
				{
					// In tutorial steps 5, 17 and 21 all three ids are forced to fixed values.
					// This happens on the first pass, before any card reads its target.
					if(TutorialHandler.Manager != null)
						if(TutorialHandler.Manager.tutorialIndex < 1)
							switch(TutorialHandler.Manager.Index)
							{
							case 5:
								card[0].id = 1;
								card[1].id = 0;
								card[2].id = 2;
								break;
							case 17:
								card[0].id = 1;
								card[1].id = 2;
								card[2].id = 0;
								break;
							case 21:
								card[0].id = 1;
								card[1].id = 2;
								card[2].id = 0;
								break;
							}

					card [i].tweenPos.to = toPos [card [i].id];
					card [i].tweenPos.method = UITweener.Method.Linear;
					card [i].tweenPos.duration = 0.3f;
					card [i].tweenPos.Play (true);

					// The card is marked occupied after its final tween starts, so the end of that
					// tween is counted instead of rerouted.
					if (i == 0)
						occupied1 = true;
					else if(i == 1)
						occupied2 = true;
					else if(i == 2)
						occupied3 = true;

				}
			}
			else
				timer += Time.deltaTime;
		}

	}
}
