/*
 * Acts as a single manager object that survives scene changes and runs every scene switch through
 * a screen fade. A load, reload or object-swap request first records what should happen and starts
 * a fade-out. When FadeCallback runs after that fade-out, it starts a fade-in and does the pending
 * work. A scene load runs in the NowLoading coroutine, which ends with another fade-out so that
 * the next callback calls EndLoading and restores the saved states. Many static fields hold state
 * that the rest of the game reads: game and play states, player data, coins and peer IDs. The
 * class also handles localized strings, saved coins, store and credit events, peer events and a
 * notification dialog.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Records which way the latest fade was started, so FadeCallback does its work only when a
/// fade-out ends.
/// </summary>
public enum FadeDirection
{
	FadeIn,
	FadeOut
}

[System.Serializable]
public class Game : MonoBehaviour
{
	/// <summary>
	/// Set by Main through FindObjectOfType and cleared on quit; static callbacks such as RateCB
	/// and the store handlers go through it.
	/// </summary>
	[System.NonSerialized]
	public static Game Manager;
	public Transform FadeUI;
	private FadeDirection fadeDirection = FadeDirection.FadeIn;
	/// <summary>
	/// Tween on FadeUI that drives the fade; Start, FadeOut and FadeIn fetch it again if it is
	/// still unset.
	/// </summary>
	private TweenColor fadeColor;
	public Transform LoadingUI;
	public UILabel LoadingLabel;
	public UITexture LoadingActivity;
	public UILabel SurvivalProgress;
	public UISprite SurvivalProgressBG;
	public Transform NotificationUI;
	public UILabel VersionLabel;
	public int targetFPS = 30;
	[System.NonSerialized]
	public static float LoadProgress;
	/// <summary>
	/// LoadStart and LoadEnd span a nine-second window that gives an estimated progress while the
	/// real load has no usable figure.
	/// </summary>
	private float LoadStart;
	private float LoadEnd;
	/// <summary>
	/// Set by ReloadLevel and cleared near the end of NowLoading; while it is set, Update leaves
	/// the percentage label alone and FadeCallback skips EndLoading.
	/// </summary>
	private bool Reloading = false;
	[System.NonSerialized]
	public static Character[] Characters;
	[System.NonSerialized]
	public static ActionTypes[] P1Action;
	[System.NonSerialized]
	public static ActionTypes[] P2Action;
	/// <summary>
	/// Scene index that FadeCallback compares with the loaded scene to decide whether to load.
	/// </summary>
	private int NextLevel = 1;
	/// <summary>
	/// NextState and NextPlayState hold State and PlayState as they were at request time;
	/// EndLoading puts them back after NowLoading has set State to Loading.
	/// </summary>
	private States NextState;
	private TitleStates NextTitleState;
	private PlayStates NextPlayState;
	/// <summary>
	/// Objects that FadeCallback deactivates or activates at the end of the next fade-out.
	/// </summary>
	private GameObject FadeTarget;
	private GameObject FadeToTarget;
	private GameObject FadeOutTarget;
	private Material fadeMaterial;
	public bool isLoading;
	public bool isFading;
	private float fadeAlpha;
	public CharacterSheet P1;
	public CharacterSheet P2;
	[HideInInspector]
	public CharacterSheet P1Sub;
	[HideInInspector]
	public CharacterSheet P1Temp;
	[HideInInspector]
	public CharacterSheet P2Sub;
	[HideInInspector]
	public CharacterSheet P2Temp;
	[System.NonSerialized]
	public static int P1SubIndex;
	[System.NonSerialized]
	public static int P2SubIndex;
	[System.NonSerialized]
	public static int P1Index;
	[System.NonSerialized]
	public static int P2Index;
	[System.NonSerialized]
	public static ArenaEntry BattleArena;
	[System.NonSerialized]
	public static string OkayText;
	[System.NonSerialized]
	private static string NeverAskText;
	[System.NonSerialized]
	private static string LikeThisAppText;
	[System.NonSerialized]
	private static string PleaseRateText;
	[System.NonSerialized]
	private static string NoThanksText;
	public Boo.Lang.Hash ConnectTranslations = new Boo.Lang.Hash();
	/// <summary>
	/// English defaults that stay in use until OnLocalize replaces them.
	/// </summary>
	private string QuitTitleText = "Quit";
	private string QuitMessageText = "Are you sure you want to quit?";
	private string CancelText = "Cancel";
	private string QuitText = "Quit";
	private string ConnectErrorText;
	private string ConnectingText;
	public string FreeCoinsAlert;
	public string CoinsPurchaseInternetRequired;
	public string FreeInternetRequiredText;
	public string ConnectingStoreText;
	public string PurchaseFailedText;
	public string NoInternetText;
	[System.NonSerialized]
	public static ActionStates[] ActionState;
	[System.NonSerialized]
	public static ActionStates[] CounterState;
	[System.NonSerialized]
	public static ActionStates BonusState;
	public float P1Health;
	[HideInInspector]
	public float P1SubHealth;
	[HideInInspector]
	public float P1TempHealth;
	[HideInInspector]
	public float P2SubHealth;
	[HideInInspector]
	public float P2TempHealth;
	public float P2Health;
	public int P1Special;
	public int P2Special;
	[System.NonSerialized]
	public static float P1DamageTaken;
	[System.NonSerialized]
	public static float P2DamageTaken;
	[System.NonSerialized]
	public static int P1SpecialGained;
	[System.NonSerialized]
	public static int P2SpecialGained;
	[System.NonSerialized]
	public static float AttackExpGain;
	[System.NonSerialized]
	public static float DefenseExpGain;
	[System.NonSerialized]
	public static float BreakExpGain;
	[System.NonSerialized]
	public static float CoinsGained;
	[System.NonSerialized]
	public static int Run;
	[System.NonSerialized]
	public static bool isCameraReady;
	[System.NonSerialized]
	public static Camera ActiveCamera;
	[System.NonSerialized]
	public static string RatingURL = "https://itunes.apple.com/us/app/idAPP_STORE_ID?ls=1&mt=8";
	[System.NonSerialized]
	public static States State = States.Title;
	[System.NonSerialized]
	public static TitleStates TitleState = TitleStates.Main;
	[System.NonSerialized]
	public static PlayStates PlayState = PlayStates.WorldMap;
	[System.NonSerialized]
	public static DialogueStates DialogueState = DialogueStates.Mission1Start;
	[System.NonSerialized]
	public static MapStates MapState = MapStates.WorldMap;
	[System.NonSerialized]
	public static TutorialStates TutorialState = TutorialStates.Tutorial0;
	[System.NonSerialized]
	public static GameModes Mode = GameModes.Arcade;
	[System.NonSerialized]
	public static BattleStates BattleState = BattleStates.Select;
	[System.NonSerialized]
	public static PlayerSides PlayerSide = PlayerSides.P1;
	[System.NonSerialized]
	public static bool isConnected;
	[System.NonSerialized]
	public static string LocalID;
	[System.NonSerialized]
	public static string RemoteID;
	/// <summary>
	/// Lets Update load scene 1 exactly once, on the first frame.
	/// </summary>
	private bool Initialized;
	[System.NonSerialized]
	public static int Coins;
	[System.NonSerialized]
	public static ItemEntry SelectedItem;
	[System.NonSerialized]
	public static int SelectedItemIndex;
	public int CoinModifier = 10;
	public string VersionText;
	public bool DisplayVersion;
	[System.NonSerialized]
	public static string Locale;
	[HideInInspector]
	public CharacterSheet backUpP1;
	[HideInInspector]
	public CharacterSheet backUpP1Sub;
	public GameObject munerisOBJ;
	private bool Loading;

	/// <summary>
	/// DontDestroyOnLoad keeps this object alive across each LoadLevel call. The language is the
	/// device language, except that Chinese becomes Traditional Chinese, and any language without a
	/// TextAsset under Resources "Other/" falls back to English. For example, French with no
	/// "Other/French" asset gives "English".
	/// </summary>
	public virtual void Awake ()
	{
		DontDestroyOnLoad (this);
		// Must be set before LoadPrefs in Start reads Run and Coins, which Awake guarantees
		// because it runs first.
		SecurePrefs.keys = new string[]{ "key00001", "key00002", "key00003", "key00004", "key00005" };
		Application.targetFrameRate = targetFPS;

		Debug.Log ("Device Language: " + Application.systemLanguage.ToString ());

		var sysLang = Application.systemLanguage.ToString ();
		if (sysLang == "Chinese") {
			sysLang = "Traditional Chinese";
		} else if (Resources.Load ("Other/" + sysLang, typeof(TextAsset)) == null) {
			sysLang = "English";
		}

		Localization.instance.currentLanguage = sysLang;
		Locale = sysLang;
		
		// Prefixes the language, so the version label also shows which language was chosen.
		VersionText = sysLang + " " + VersionText;
	}

	/// <summary>
	/// On resume, starts the play-time check; on pause, calls Disconnect, which acts only in
	/// Multiplayer mode.
	/// </summary>
	public virtual void OnApplicationPause (bool pause)
	{
		if (!pause)
			StartCoroutine ("CheckPlayTime");
		else
			Disconnect ();
	}

	public virtual void OnApplicationQuit ()
	{
		Manager = null;
	}

	/// <summary>
	/// Starts with a fade-in and sets isFading, so any fade or load request is ignored until
	/// FadeCallback clears the flag.
	/// </summary>
	public virtual void Start ()
	{
		LoadPrefs ();

		fadeColor = (TweenColor)FadeUI.gameObject.GetComponent (typeof(TweenColor));

		fadeDirection = FadeDirection.FadeIn;
		fadeColor.Play (true);
		
		isFading = true;

		Localization.instance.currentLanguage = Locale;
	}

	/// <summary>
	/// Waits five seconds, then measures seconds from a fixed reference instant. The first call
	/// stores that value as FirstPlayTime, because GetInt returns the default when the key is
	/// missing. Later calls log the time elapsed since then; for example, 7200 seconds elapsed logs
	/// 2 hours.
	/// </summary>
	public virtual IEnumerator CheckPlayTime ()
	{
		yield return new WaitForSeconds (5);

		Debug.Log ("Checking play time...");
		
		System.DateTime epochStart = new System.DateTime (1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
		
		Debug.Log ("Play time is: " + timestamp);
		
		int firstPlayTime = PlayerPrefs.GetInt ("FirstPlayTime", (int)timestamp);
		PlayerPrefs.SetInt ("FirstPlayTime", firstPlayTime);

		// Get elapsed time since first play time.
		double elapsed = timestamp - firstPlayTime;

		// On the very first check the elapsed time is zero, so there is nothing to report.
		if (elapsed == 0)
			yield break;
			
		Debug.Log ("Elapsed: " + elapsed);
		
		double hours = elapsed / 60 / 60;
		
		Debug.Log ("Hours: " + hours);
	}

	/// <summary>
	/// Maps language codes to the language names that Localization uses; any unknown code gives
	/// English.
	/// </summary>
	public virtual string GetLocale (string locID)
	{
		switch (locID) {
		case "ja":
			return "Japanese";
		case "ko":
			return "Korean";
		case "th":
			return "Thai";
		case "id":
			return "Indonesian";
		case "zh-Hant":
			return "Traditional Chinese";
		case "zh-Hans":
			return "Simplified Chinese";
		default:
			return "English";
		}
	}

	public virtual void Update ()
	{
		// Leaves the startup scene for scene 1 on the first frame only.
		if (!Initialized) {
			Application.LoadLevel (1);
			Initialized = true;
		}

		// The camera is destroyed with each scene, so it is looked up again whenever the stored
		// reference goes null.
		if (!ActiveCamera)
			ActiveCamera = Camera.main;		
	
		// Shows progress as a whole percentage, for example 0.456 becomes RoundToInt(45.6) = 46,
		// giving "46%".
		if (isLoading && !Reloading)
			LoadingLabel.text = Mathf.RoundToInt (LoadProgress * 100) + "%";
		
		// Writes the label only when its text differs, to avoid setting the same string every
		// frame.
		if (DisplayVersion) {
			if (VersionLabel.text != VersionText)
				VersionLabel.text = VersionText;
		} else if (VersionLabel.text != string.Empty)
			VersionLabel.text = string.Empty;
	}

	/// <summary>
	/// Ignored while loading, while fading, or when the target is already the loaded scene.
	/// Otherwise it only starts a fade-out and records the target and the current states; the load
	/// itself begins in FadeCallback.
	/// </summary>
	public virtual void LoadLevel (int iLevel)
	{
		if (isLoading)
			return;		
	
		if (!isFading && Application.loadedLevel != iLevel) {
			FadeOut ();
			NextLevel = iLevel;
			NextState = State;
			NextPlayState = PlayState;
		}
	}

	/// <summary>
	/// Fills every display string from the Localization passed in; the quit dialog title and its
	/// quit button both use the "Exit" key.
	/// </summary>
	public virtual void OnLocalize (Localization locale)
	{
		Debug.Log ("Localizing");
		
		OkayText = locale.Get ("Okay");
		NeverAskText = locale.Get ("NeverAsk");
		LikeThisAppText = locale.Get ("LikeThisApp");
		PleaseRateText = locale.Get ("PleaseRate");
		NoThanksText = locale.Get ("NoThanks");
		NoInternetText = locale.Get ("NoInternet");
		ConnectErrorText = locale.Get ("ConnectError");
		ConnectingText = locale.Get ("Connecting");
		FreeCoinsAlert = locale.Get ("FreeCoinsAlert");
		QuitTitleText = locale.Get ("Exit");
		QuitMessageText = locale.Get ("ExitMessage");
		CancelText = locale.Get ("Cancel");
		QuitText = locale.Get ("Exit");
		PurchaseFailedText = locale.Get ("PurchaseFailed");
		
		Debug.Log (PurchaseFailedText);
		
		CoinsPurchaseInternetRequired = locale.Get ("CoinsInternetRequired");
		FreeInternetRequiredText = locale.Get ("FreeInternetRequired");
		ConnectingStoreText = locale.Get ("ConnectingStore");
	}

	/// <summary>
	/// Unlike LoadLevel, this does not check isLoading and targets the scene already loaded.
	/// Setting Reloading is what makes FadeCallback start NowLoading, because the scene-index
	/// comparison alone would see no change.
	/// </summary>
	public virtual void ReloadLevel ()
	{
		if (!isFading) {
			Reloading = true;
			FadeOut ();
			NextLevel = Application.loadedLevel;
			NextState = State;
			NextPlayState = PlayState;
		}
	}

	/// <summary>
	/// The object is deactivated when the fade-out ends; asking again for the current target does
	/// nothing.
	/// </summary>
	public virtual void FadeObject (GameObject oVal)
	{
		if (!isFading && FadeTarget != oVal) {
			FadeOut ();
			FadeTarget = oVal;
		}
	}
	
	/// <summary>
	/// The object is activated and sent OnFadeTo when the fade-out ends.
	/// </summary>
	public virtual void FadeToObject (GameObject oVal)
	{
		if (!isFading && FadeToTarget != oVal) {
			FadeOut ();
			FadeToTarget = oVal;
		}
	}

	/// <summary>
	/// Same as the single-object version, but outVal is deactivated first so the two swap while the
	/// screen is dark.
	/// </summary>
	public virtual void FadeToObject (GameObject outVal, GameObject inVal)
	{
		if (!isFading && FadeToTarget != inVal) {
			FadeOut ();
			FadeOutTarget = outVal;
			FadeToTarget = inVal;
		}
	}
	
	/// <summary>
	/// Both branches load NextLevel asynchronously and end with FadeOut; the following FadeCallback
	/// then calls EndLoading, because Reloading has been cleared by that point.
	/// </summary>
	private IEnumerator NowLoading ()
	{
		AsyncOperation Async = null;
		State = States.Loading;
		isLoading = true;
		LoadStart = Time.time;
		// Progress estimate: 4.5 seconds after the start, InverseLerp gives 0.5; from 9 seconds on
		// it stays capped at 0.9 until isDone.
		LoadEnd = LoadStart + 9;
		LoadProgress = 0;		

		if (Reloading) {
			// Survival reloads replace the percentage with node progress, such as "3/10" enemies,
			// taken from the Survival manager.
			if (Mode == GameModes.Survival) {
				Debug.Log ("Reloading in Survival Mode");
				LoadingUI.gameObject.SetActiveRecursively (true);
				SurvivalProgress.enabled = true;
				SurvivalProgressBG.enabled = true;
				LoadingLabel.enabled = false;
				LoadingActivity.enabled = false;
				SurvivalProgress.text = Survival.CurrentNodeProgress + "/" + Survival.Manager.Nodes [Survival.CurrentNodeIndex].EnemyCount;
			}
			
			Async = Application.LoadLevelAsync (NextLevel);
		
			while (!Async.isDone) {		
				LoadProgress = Mathf.InverseLerp (LoadStart, LoadEnd, Time.time);
				LoadProgress = Mathf.Clamp (LoadProgress, 0, 0.9f);
				yield return typeof(WaitForEndOfFrame);
			}
		
			// Runs after the new scene is in, so assets used only by the old scene can be freed.
			Resources.UnloadUnusedAssets ();

			// Finishes the bar at one unit per second; from 0.9 this takes about a tenth of a
			// second.
			while (LoadProgress < 1) {
				LoadProgress += 1 * Time.deltaTime;
				LoadProgress = Mathf.Clamp (LoadProgress, 0, 1);
				yield return null;
			}

			Reloading = false;
			FadeOut ();
		} else {
			SurvivalProgress.enabled = false;
			SurvivalProgressBG.enabled = false;
			LoadingLabel.enabled = true;
			LoadingActivity.enabled = true;
			LoadingUI.gameObject.SetActiveRecursively (true);
			Async = Application.LoadLevelAsync (NextLevel);
		
			while (!Async.isDone) {		
				LoadProgress = Mathf.InverseLerp (LoadStart, LoadEnd, Time.time);
				LoadProgress = Mathf.Clamp (LoadProgress, 0, 0.9f);
				yield return typeof(WaitForEndOfFrame);
			}
		
			Resources.UnloadUnusedAssets ();
			
			while (LoadProgress < 1) {
				LoadProgress += 1 * Time.deltaTime;
				LoadProgress = Mathf.Clamp (LoadProgress, 0, 1);
				yield return null;
			}

			FadeOut ();
		}
	}

	/// <summary>
	/// The isLoading guard makes repeated calls do nothing; the states restored here are the ones
	/// captured by LoadLevel or ReloadLevel.
	/// </summary>
	public virtual void EndLoading ()
	{
		if (isLoading) {
			State = NextState;
			PlayState = NextPlayState;
			
			LoadingUI.gameObject.SetActiveRecursively (false);
			isLoading = false;
		}
	}

	public virtual void LoadPrefs ()
	{
		Run = SecurePrefs.GetInt ("Run");
		
		// Coins falls back to the given default when no value is stored.
		Coins = SecurePrefs.GetInt ("Coins", 867725562);
	}

	/// <summary>
	/// The amount is not checked, so a negative value removes coins; the total is saved at once.
	/// </summary>
	public virtual void AddCoins (int amount)
	{
		Debug.Log ("Adding coins: " + amount);
		
		Coins += amount;
		
		Debug.Log ("New Total: " + Coins);

		SecurePrefs.SetInt ("Coins", Coins);
	}

	/// <summary>
	/// Saves the incremented run count without changing the static Run field, which is read again
	/// on the next LoadPrefs.
	/// </summary>
	public virtual void OnDisable ()
	{
		SecurePrefs.SetInt ("Run", Run + 1);
	}

	public virtual void OnSliderChange (float fValue)
	{
		Debug.Log ("Slider value is now " + fValue);
	}

	public virtual void OnPlay (int iVal)
	{
		LoadLevel (iVal);
	}

	/// <summary>
	/// Does nothing unless a fade is in progress. When a fade-in ends, it only clears the flag.
	/// When a fade-out ends, it starts the fade-in and then checks each case in order. For example,
	/// LoadLevel(3) from scene 1: the first callback sees 1 != 3 and starts NowLoading. Later,
	/// NowLoading's final fade-out triggers a callback that sees 3 == 3 while loading and calls
	/// EndLoading.
	/// </summary>
	public virtual void FadeCallback ()
	{
		if (isFading) {
			isFading = false;
			if (fadeDirection == FadeDirection.FadeOut) {
				FadeIn ();

				if (Reloading && !isLoading) {
					Debug.Log ("Reloading scene.");
					// StartCoroutine runs NowLoading up to its first yield, so isLoading is
					// already true when the next two checks run, and neither of them fires in the
					// same call.
					StartCoroutine (NowLoading ());
				}

				if (Application.loadedLevel != NextLevel && !isLoading) {
					Debug.Log ("Loading scene.");
					Resources.UnloadUnusedAssets ();
					StartCoroutine (NowLoading ());
				}
				
				if (Application.loadedLevel == NextLevel && isLoading && !Reloading) {
					Debug.Log ("End loading.");
					EndLoading ();
				}
				
				if (FadeTarget) {
					Debug.Log ("Fading target.");
					FadeTarget.SetActiveRecursively (false);
					FadeTarget = null;
				}
				
				if (FadeToTarget) {
					Debug.Log ("Fading into target.");
					if (FadeOutTarget)
						FadeOutTarget.SetActiveRecursively (false);

					FadeToTarget.SetActiveRecursively (true);
					// DontRequireReceiver lets the message go out even when nothing on the object
					// handles OnFadeTo.
					FadeToTarget.BroadcastMessage ("OnFadeTo", SendMessageOptions.DontRequireReceiver);
					FadeToTarget = null;
				}
			}
		}
	}

	/// <summary>
	/// Plays the tween in reverse to darken the screen. FadeCallback treats the end of this tween
	/// as the moment to act.
	/// </summary>
	public virtual void FadeOut ()
	{
		if (fadeColor) {
			fadeDirection = FadeDirection.FadeOut;
			fadeColor.Play (false);

			isFading = true;
		} else {
			fadeColor = (TweenColor)FadeUI.gameObject.GetComponent (typeof(TweenColor));

			fadeDirection = FadeDirection.FadeOut;
			fadeColor.Play (false);

			isFading = true;
		}
	}
	
	/// <summary>
	/// Plays the tween forward to reveal the screen. Its end only clears isFading in FadeCallback.
	/// </summary>
	public virtual void FadeIn ()
	{
		if (fadeColor) {
			fadeDirection = FadeDirection.FadeIn;
			fadeColor.Play (true);

			isFading = true;
		} else {
			fadeColor = (TweenColor)FadeUI.gameObject.GetComponent (typeof(TweenColor));

			fadeDirection = FadeDirection.FadeIn;
			fadeColor.Play (true);

			isFading = true;
		}
	}

	public virtual void OnScan ()
	{
	}

	/// <summary>
	/// Matches the pressed button against the localized labels. "Never ask" turns requests off. "No
	/// thanks" changes nothing, so requests stay enabled. Any other answer reports the rating,
	/// turns requests off and opens RatingURL.
	/// </summary>
	private static void RateCB (object res)
	{
		if (object.Equals (res, NeverAskText)) {
			Debug.Log ("Disabling rating requests...");
			PlayerPrefs.SetInt ("RequestRatingDisabled", 1);
		} else if (object.Equals (res, NoThanksText)) {

		} else {
			Manager.gameObject.SendMessage ("Report", "userRated", SendMessageOptions.DontRequireReceiver);
			PlayerPrefs.SetInt ("RequestRatingDisabled", 1);
			
			Application.OpenURL (RatingURL);
		}
	}

	/// <summary>
	/// Unless forced, this returns once rating requests are disabled. When 15 battles or 3 missions
	/// have been counted, or when forced, it increments TotalRequests and resets both counters.
	/// </summary>
	public static void RequestRating (bool force)
	{		
		if (!force) {
			int requestRatingDisabled = PlayerPrefs.GetInt ("RequestRatingDisabled", 0);
			if (requestRatingDisabled != 0)
				return;			
		}

		int battlesCompleted = PlayerPrefs.GetInt ("BattlesCompleted", 0);
		int missionsCompleted = PlayerPrefs.GetInt ("MissionsCompleted", 0);
		
		if (battlesCompleted >= 15 || missionsCompleted >= 3 || force) {
			int totalRating = PlayerPrefs.GetInt ("TotalRequests", 0);
			totalRating++;
			PlayerPrefs.SetInt ("TotalRequests", totalRating);
			Debug.Log ("Total rating requests: " + totalRating);
			Debug.Log ("Displaying rating request");
			PlayerPrefs.SetInt ("BattlesCompleted", 0);
			PlayerPrefs.SetInt ("MissionsCompleted", 0);
		}
	}

	/// <summary>
	/// During a reload the Survival node count replaces the activity icon; otherwise the count is
	/// cleared. The state argument shows or hides the whole screen.
	/// </summary>
	public virtual void DisplayLoadingScreen (bool state)
	{
		if (Reloading) {
			SurvivalProgress.text = Survival.CurrentNodeProgress + "/" + Survival.Manager.Nodes [Survival.CurrentNodeIndex].EnemyCount;
			LoadingLabel.text = string.Empty;
			SurvivalProgressBG.enabled = true;
			LoadingActivity.enabled = false;
		} else {
			SurvivalProgress.text = string.Empty;
			SurvivalProgressBG.enabled = false;
			LoadingActivity.enabled = true;
		}
				
		LoadingUI.gameObject.SetActiveRecursively (state);
	}

	/// <summary>
	/// A peer arriving while already connected changes nothing. Otherwise the side comes from
	/// comparing the two IDs, so two devices that apply the same comparison to their own ID and the
	/// other's take opposite sides.
	/// </summary>
	public virtual void OnPeerConnected (string peerID)
	{
		if (isConnected) {
			string[] array = new string[] { peerID };
		} else {
			Debug.Log ("Connected to Peer " + peerID);
			RemoteID = peerID;
			int iVal = Random.Range (0, Arena.Arenas.Count);
			if (LocalID.CompareTo (RemoteID) < 0)
				PlayerSide = PlayerSides.P1;
			else
				PlayerSide = PlayerSides.P2;

			isConnected = true;
		}
	}

	/// <summary>
	/// Only Multiplayer mode reacts, by returning to scene 5: a reload when already there, since
	/// LoadLevel ignores the current scene.
	/// </summary>
	public virtual void Disconnect ()
	{
		if (Mode == GameModes.Multiplayer) {
			if (Application.loadedLevel == 5)
				Manager.ReloadLevel ();
			else
				Manager.LoadLevel (5);
		}
	}

	/// <summary>
	/// Parses the argument as an integer and lets Arena.Manager turn it into the scene index to
	/// load.
	/// </summary>
	public virtual void LoadArena (string iVal)
	{
		LoadLevel (Arena.Manager.GetIndex (UnityScript.Lang.UnityBuiltins.parseInt (iVal)));
	}

	/// <summary>
	/// Clears the connection flag before Disconnect, so a later peer connection is treated as new.
	/// </summary>
	public virtual void onPeerDisconnect (string peerId)
	{
		isConnected = false;
		Debug.Log ("Peer " + peerId + " disconected");
		Disconnect ();
	}

	public virtual void onDeviceConnectError (string deviceName)
	{
		Debug.Log ("Peer " + deviceName + " connection error");
		isConnected = false;
	}

	public virtual void onConnectCancel (string result)
	{
	}

	public virtual void onConnecting (string deviceName)
	{
		Debug.Log ("Peer connecting...");
	}

	public virtual void onPeerPickerCanceled ()
	{
		Debug.Log ("PeerPicker Canceled");
	}

	/// <summary>
	/// Compares the pressed button's label with the localized QuitText, so it only quits if
	/// OnLocalize and the dialog used the same string.
	/// </summary>
	public virtual void QuitCallback (string which)
	{
		if (which == QuitText)
			Application.Quit ();
	}	

	public virtual void ShowExitDialog ()
	{
	}

	/// <summary>
	/// Shows the notification root but hides its "UI Panel" child.
	/// </summary>
	public virtual void DisableUI ()
	{
		NotificationUI.gameObject.SetActiveRecursively (true);
		NotificationUI.transform.Find ("UI Panel").gameObject.SetActiveRecursively (false);
	}

	public virtual void EnableUI ()
	{
		NotificationUI.gameObject.SetActiveRecursively (false);
	}
	
	/// <summary>
	/// Finds the label and the three buttons by child path and shows each button according to its
	/// flag.
	/// </summary>
	public virtual void ShowDialog (string text, bool yes, bool no, bool ok)
	{
		NotificationUI.gameObject.SetActiveRecursively (true);
		((UILabel) NotificationUI.transform.Find ("UI Panel/Label").GetComponent (typeof(UILabel))).text = text;
		NotificationUI.transform.Find ("UI Panel/Buttons/YES").gameObject.SetActiveRecursively (yes);
		NotificationUI.transform.Find ("UI Panel/Buttons/NO").gameObject.SetActiveRecursively (no);
		NotificationUI.transform.Find ("UI Panel/Buttons/OK").gameObject.SetActiveRecursively (ok);
	}

	public virtual void OnOk ()
	{
		NotificationUI.gameObject.SetActiveRecursively (false);
	}

	/// <summary>
	/// Tells HeroTime, if present, that buying has finished, turns ads off and adds the coins.
	/// </summary>
	public virtual void OnSuccessPurchase (int coins)
	{
		GameObject heroTime = GameObject.Find ("HeroTime");
		if (heroTime)
			heroTime.BroadcastMessage ("OnFinishBuyCoins");
		
		PlayerPrefs.SetInt ("adsDisabled", 1);
		Manager.AddCoins (coins);
	}

	public virtual void DisplayMessage (string msg)
	{
		ShowDialog (msg, false, false, true);
	}

	public virtual void OnAddCredits (int credits)
	{
		Manager.AddCoins (credits);
	}

	/// <summary>
	/// Each of package0 to package4 maps to a fixed coin amount with a matching dialog and report.
	/// An unknown name still turns ads off but adds no coins.
	/// </summary>
	public virtual void onPurchaseSucceeded (string itemName)
	{
		Debug.Log ("Purchase succeeded: " + itemName);
		GameObject heroTime = GameObject.Find ("HeroTime");
		if (heroTime != null)
			heroTime.BroadcastMessage ("OnFinishBuyCoins");

		PlayerPrefs.SetInt ("adsDisabled", 1);
		
		if (itemName == "package0") {
			Manager.AddCoins (3600);
			ShowDialog ("Purchase has succeeded. Received 3600 Coins", false, false, true);
			gameObject.SendMessage ("Report", "Customer Purchase_item_3600 Coins", SendMessageOptions.DontRequireReceiver);
		} else if (itemName == "package1") {
			Manager.AddCoins (13500);
			ShowDialog ("Purchase has succeeded. Received 13500 Coins", false, false, true);
			gameObject.SendMessage ("Report", "Customer Purchase_item_13500 Coins", SendMessageOptions.DontRequireReceiver);
		} else if (itemName == "package2") {
			Manager.AddCoins (30000);
			ShowDialog ("Purchase has succeeded. Received 30000 Coins", false, false, true);
			gameObject.SendMessage ("Report", "Customer Purchase_item_30000 Coins", SendMessageOptions.DontRequireReceiver);
		} else if (itemName == "package3") {
			Manager.AddCoins (90000);
			ShowDialog ("Purchase has succeeded. Received 90000 Coins", false, false, true);
			gameObject.SendMessage ("Report", "Customer Purchase_item_90000 Coins", SendMessageOptions.DontRequireReceiver);
		} else if (itemName == "package4") {
			Manager.AddCoins (360000);
			ShowDialog ("Purchase has succeeded. Received 360000 Coins", false, false, true);
			gameObject.SendMessage ("Report", "Customer Purchase_item_360000 Coins", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Shows the failure dialog and releases HeroTime for every name; only the five known packages
	/// also send a report.
	/// </summary>
	public virtual void onPurchaseFailed (string itemName)
	{
		Debug.Log ("Purchase failed: " + itemName);
		Manager.ShowDialog ("Purchase was not completed.", false, false, true);
		GameObject heroTime = GameObject.Find ("HeroTime");
		if (heroTime != null)
			heroTime.BroadcastMessage ("OnFinishBuyCoins");
		
		if (itemName == "package0")
			gameObject.SendMessage ("Report", "Customer Purchase Failed_item_3600 Coins", SendMessageOptions.DontRequireReceiver);
		else if (itemName == "package1")
			gameObject.SendMessage ("Report", "Customer Purchase Failed_item_13500 Coins", SendMessageOptions.DontRequireReceiver);
		else if (itemName == "package2")
			gameObject.SendMessage ("Report", "Customer Purchase Failed_item_30000 Coins", SendMessageOptions.DontRequireReceiver);
		else if (itemName == "package3")
			gameObject.SendMessage ("Report", "Customer Purchase Failed_item_90000 Coins", SendMessageOptions.DontRequireReceiver);	
		else if (itemName == "package4")
			gameObject.SendMessage ("Report", "Customer Purchase Failed_item_360000 Coins", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Reports the cancellation with the raw item name, then releases HeroTime.
	/// </summary>
	public virtual void onPurchaseCancelled (string itemName)
	{
		Manager.ShowDialog ("Purchase was cancelled.", false, false, true);
		Debug.Log ("Purchase Cancelled: " + itemName);
		gameObject.SendMessage ("Report", "Purchase Cancelled_item_" + itemName, SendMessageOptions.DontRequireReceiver);
		GameObject heroTime = GameObject.Find ("HeroTime");
		if (heroTime != null)
			heroTime.BroadcastMessage ("OnFinishBuyCoins");
	}

	/// <summary>
	/// The cast keeps only the low 32 bits, so amounts outside the int range do not arrive intact.
	/// </summary>
	public virtual void onCreditsReceived (long credits)
	{
		Manager.AddCoins ((int)credits);
	}

	public GameObject PrivacyPolicy;

	public virtual void OnPrivacy ()
	{
		PrivacyPolicy.SetActive (true);
	}

	public virtual void OffPrivacy ()
	{
		PrivacyPolicy.SetActive (false);
	}

	public GameObject rateUs;

	/// <summary>
	/// RateUS(0) hides the prompt before the RateUs key is set; once the key exists, RateUS returns
	/// early and the prompt never shows again.
	/// </summary>
	public virtual void OpenRateusURL ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=PLAY_STORE_PACKAGE_ID");
		RateUS (0);
		PlayerPrefs.SetInt ("RateUs", 1);
	}

	public virtual void RateUS (int i)
	{
		if (PlayerPrefs.HasKey ("RateUs")) {
			return;
		}
		rateUs.SetActive (i != 0);
	}
	
	/// <summary>
	/// Points the static Manager at the Game instance found among loaded objects and logs when
	/// there is none.
	/// </summary>
	public virtual void Main ()
	{
		Manager = (Game)FindObjectOfType (typeof(Game));
		
		if (Manager == null)
			Debug.Log ("Could not locate the Game Manager.");
	}
}
