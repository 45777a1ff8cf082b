/*
 * Drives the main menu: buttons load scenes and set the game mode, the options page fades in and
 * out, sliders write the audio volumes, and presses are reported by message to the game manager's
 * object. BackFunction holds what the Escape key does. It starts as OnExit, becomes OnBack while
 * options are shown, and returns to OnExit when they close.
 */
using System.Collections;
using UnityEngine;

public class MainMenuController : MonoBehaviour 
{
	public GameObject mainUI;
	public GameObject optionsUI;
	
	private System.Action BackFunction;
	
	public virtual void Start()
	{
		// Options start hidden, so only the main page shows at launch.
		optionsUI.SetActiveRecursively(false);
		//Initializing
		BackFunction = OnExit;	
	}
	
	public virtual void OnOptions()
	{
		Game.Manager.FadeToObject(mainUI, optionsUI);
		// The version display turns on 0.4 seconds later through DisplayVersion; OnBack turns it
		// off again.
		StartCoroutine("DisplayVersion");
		BackFunction = OnBack;
	}
	
	public virtual void OnExit()
	{
		Game.Manager.ShowExitDialog();
	}

	public virtual IEnumerator DisplayVersion()
	{
		yield return new WaitForSeconds(0.4f);
		Game.Manager.DisplayVersion = true;
	}
	
	public virtual void OnSupport()
	{
		// Without a connection the support request is only logged and no report is sent.
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			Debug.Log("no internet connection");
		}
		else
		{
			Game.Manager.gameObject.SendMessage("Report", "customersupport", SendMessageOptions.DontRequireReceiver);
		}
	}

	public virtual void OnPrivacyPolicy()
	{
		Game.Manager.OnPrivacy();
	}
	
	public virtual void OnMoreApps()
	{
		//Communication with Plugin
		Game.Manager.gameObject.SendMessage("Report", "moreapps", SendMessageOptions.DontRequireReceiver);
	} 

	public virtual void OnBack()
	{
		Game.Manager.FadeToObject(optionsUI, mainUI);
		Game.Manager.DisplayVersion = false;
		BackFunction = OnExit;
	} 
	
	public virtual void OnArcade()
	{
		Game.Manager.LoadLevel(4);
		Game.Mode = GameModes.Arcade;
		Game.Manager.gameObject.SendMessage("Report", "arcade", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnSurvival()
	{
		Game.Manager.LoadLevel(18);
		Game.Mode = GameModes.Survival;
		Game.Manager.gameObject.SendMessage("Report", "survival", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnLocalize(Localization locale)
	{

	}
	
	public virtual void OnMulti()
	{
		Game.Manager.LoadLevel(5);	
		Game.Mode = GameModes.Multiplayer;
	}
	
	public virtual void OnShop()
	{
		Game.Manager.LoadLevel(10);	
		Game.Manager.gameObject.SendMessage("Report", "shop", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnStory()
	{
		Game.Manager.LoadLevel(9);	
		Game.Mode = GameModes.Story;
		Game.Manager.gameObject.SendMessage("Report", "story", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnHome()
	{
		Game.Manager.LoadLevel(12);		
	}
	
	public virtual void OnMusicUpdate(float fVal)
	{
		Audio.musicVolume = fVal;
	}
	
	public virtual void OnSoundUpdate(float fVal)
	{
		Audio.soundVolume = fVal;
	}
	
	public virtual void Update()
	{
		// While the loading screen is up, Escape is ignored entirely.
		if (Game.Manager.LoadingUI.gameObject.activeSelf) return;
		
		if(Input.GetKeyDown(KeyCode.Escape) )
		{
			//Quit Application only when its not during transition
			if (!(Game.Manager.isFading) && !(Game.Manager.isLoading) && !(Game.Manager.LoadingUI.gameObject.activeSelf)) 
				BackFunction();
			
			// On the main page, with no fade, load or privacy page active, the same Escape press
			// also quits the application after BackFunction has run.
			if (mainUI.activeSelf 
			&& !(Game.Manager.isFading) 
			&& !(Game.Manager.isLoading) 
			&& !(Game.Manager.LoadingUI.gameObject.activeSelf) 
			&& !(Game.Manager.PrivacyPolicy.activeSelf))
			{
				Debug.Log("Exit Game");
				Application.Quit();	
			}
			
			// An open privacy page is closed by Escape. The BackFunction call above checks only
			// fade and loading state, not this page.
			if (Game.Manager.PrivacyPolicy.activeSelf)
				Game.Manager.OffPrivacy();
		}
	}

}
