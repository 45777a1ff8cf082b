/*
 * Passes a deal request to the CardMonte singleton, but only once it has finished initializing.
 * While a tutorial manager exists, whether cards are dealt also depends on the tutorial's state.
 */
using UnityEngine;

public partial class BattleController : MonoBehaviour {

	public virtual void DealCards ( )
	{
		if (CardMonte.Instance != null)
		{
			if (CardMonte.Instance.initializing == false && TutorialHandler.Manager == null) CardMonte.Instance.DealCards ();
			else if (TutorialHandler.Manager != null)
			{
				if (TutorialHandler.Manager.tutorialIndex > 0 &&  CardMonte.Instance.initializing == false) CardMonte.Instance.DealCards (); 
				else if (CardMonte.Instance.initializing == false)
				{
					// When tutorialIndex is zero or less, cards are dealt only at Index values 5,
					// 17 and 21.
					int i = TutorialHandler.Manager.Index;
					
					if (i == 5) CardMonte.Instance.DealCards ();
					else if (i == 17) CardMonte.Instance.DealCards ();
					else if (i == 21) CardMonte.Instance.DealCards ();
				}
			}
		}
	}
}
