using UnityEngine;

// These settings are for setting the node types for survival maps.
// This way these labels, locks and sized can be appear as they should based on the node type.
[System.Serializable]
public class SurvivalNodeController : MonoBehaviour
{
	public SurvivalNodeTypes nodeType;
	public new int nodeIndex = 0;
	public new UILabel Count;
	public new GameObject Lock;
	public new GameObject Check;
	
	private SurvivalNode Node;
	private SurvivalReward Reward;
	
	// Localized string holders
	private string LocCoins;

	private UITweener RewardTweener;
	
	// Use this for initialization
	public virtual void Start()
	{
		switch (nodeType)
		{
		// Node is only set for Enemy nodes, so OnEnter works only on those.
		case SurvivalNodeTypes.Enemy:
			// The enemy node type is for assigning the number of enemies required for survival mode.
			Node = Survival.Manager.Nodes[nodeIndex];
			
			// To lazy to use counters so I just used a label to hold them.
			Count.text = Node.EnemyCount.ToString();

			break;
		case SurvivalNodeTypes.Reward:
			Reward = Survival.Manager.Rewards[nodeIndex];
			
			// The Count label must carry a UITweener; a reward already claimed replays it so the
			// node looks collected.
			RewardTweener = (UITweener)Count.gameObject.GetComponent(typeof(UITweener));

			if (Survival.Manager.Rewards[nodeIndex].Finished) RewardTweener.Play(true);
			
			break;
		}
	}
	
	public virtual void OnEnable ()
	{
		{
			// We must set the locks or checks on individual nodes based on their type.
			bool Locked;
			switch (nodeType)
			{
			case SurvivalNodeTypes.Enemy:
				Locked = !Survival.Manager.Nodes[nodeIndex].Unlocked;
				// Locked enemy nodes hide their count, and it is never turned back on here.
				if (Locked) Count.enabled = false;
				
				if (Lock) Lock.SetActiveRecursively(Locked);
				if (Check) Check.SetActiveRecursively(Survival.Manager.Nodes[nodeIndex].Finished);

				break;
			case SurvivalNodeTypes.Reward:
				Locked = !Survival.Manager.Rewards[nodeIndex].Unlocked;
				if (Lock) Lock.SetActiveRecursively(Locked);
				if (Check) Check.SetActiveRecursively(Survival.Manager.Rewards[nodeIndex].Finished);
				
				break;
			}
			if (Localization.instance != null)
				OnLocalize(Localization.instance);

		}
	}
	
	public virtual void OnLocalize(Localization loc)
	{

		if (nodeType == SurvivalNodeTypes.Reward)
		{
			string LocFont = loc.Get("DlgFont");
			if (Count.font.name != LocFont)
			{
				// Assign the font
				GameObject go = (GameObject)Resources.Load("Fonts/" + LocFont);
				Count.font = go.GetComponent(typeof(UIFont)) as UIFont;
			}
			// Set the starting language
			LocCoins = loc.Get("Coins");
			
			// Builds text like "+50\nCoins!" for a reward worth 50 coins.
			Count.text = "+"+Survival.Manager.Rewards[nodeIndex].CoinValue+"\n"+LocCoins + "!";
		}
	}
	
	public virtual void OnEnter ()
	{
		// Each survival run restarts progress at the node's first step.
		Survival.CurrentNodeProgress = 1;
		
		NGUITools.Broadcast("OnCharacterSelect");
		
		// The arena is fixed before character select, since SurvivalController.OnCharacterGo loads
		// it straight away.
		Game.BattleArena = Arena.Manager.GetArena(Node.ArenaIndex);
		
		Survival.CurrentNodeIndex=nodeIndex;
	}

	public virtual void OnGetReward ()
	{
		// The Finished check stops a reward from being paid twice.
		if (!Survival.Manager.Rewards[nodeIndex].Finished)
		{
			//Play the tween forwards
			RewardTweener.Play(true);
			// Provide the coins and update the status.
			Survival.Manager.ProcessReward(nodeIndex);
			
			if (Check) Check.SetActiveRecursively(true);
		}
	}
	
	public virtual void Main(){}
}
