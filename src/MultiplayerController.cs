/*
 * Steps a two-player match through three pages: scanning, character select and stage select. When
 * the scan page is active in multiplayer mode and the game connects, it fades to character select.
 * Both sides must be ready before stages open: the local side through OnCharacterGo and the remote
 * side through RemoteReady. BackFunction holds the Escape action and walks back one page at a
 * time, from stage to character to scan to the main scene. Labels show the localized Ready, Wait
 * or Go text; on stage select the host sees Go and the client sees Wait.
 */
using System;
using UnityEngine;

public class MultiplayerController : MonoBehaviour 
{

	public GameObject ScanUI;
	public GameObject CharSelectUI;
	public GameObject StageSelectUI;
	
	public UILabel CharacterGoText;
	public UILabel StageGoText;
	private bool isRemoteDone;
	
	private bool isReady; //Flag
	
	//Local Vars
	private string ReadyKey;
	private string ReadyText;
	
	private string WaitKey;
	private string WaitText;
	
	private string GoKey;
	private string GoText;	
	
	private Action BackFunction;
		
	/// <summary>
	/// Only the lookup keys are set here; OnLocalize fills in the texts that are shown.
	/// </summary>
	public MultiplayerController()
	{
		ReadyKey = "Ready";

		WaitKey = "Wait";
		
		GoKey = "Go";

	}
	
	public virtual void Awake()
	{
		// Awake also checks the connection, so a scene entered while already connected goes
		// straight to character select.
		if ((ScanUI.active == true)
		&& Game.Mode == GameModes.Multiplayer)
		if (Game.isConnected == true)
		{
			Game.Manager.FadeToObject(ScanUI,CharSelectUI);
		}
	}
	
	public virtual void Start()
	{
		BackFunction = OnBack;
	}
	
	public virtual void OnEnable()
	{
		if (Localization.instance != null)
			OnLocalize(Localization.instance);
	}
	
	public virtual void OnLocalize(Localization loc)
	{
		//Localizing Font
		string localFont = loc.Get("Font");
		// This page reads the font key Font, not DlgFont. If the lookup returns the key unchanged,
		// no font swap happens.
		if ((localFont != "Font") 
		&& (CharacterGoText.font.name!=localFont))
		{
			GameObject font = Resources.Load("Fonts/" + localFont) as GameObject;
			CharacterGoText.font = font.GetComponent(typeof(UIFont)) as UIFont;
			StageGoText.font = font.GetComponent(typeof(UIFont)) as UIFont;
		}
		
		//String Localization
		ReadyText = loc.Get(ReadyKey);
		Debug.Log(ReadyText);	
		
		WaitText = loc.Get(WaitKey);
		Debug.Log(WaitText);		
		
		GoText = loc.Get(GoKey);
		Debug.Log(GoText);		

		if (CharacterGoText)
			CharacterGoText.text = ReadyText;
		
		if (StageGoText)
			StageGoText.text = ReadyText;
		
	}
	
	public virtual void Update()
	{
		// Checked every frame; once connected, the scan page fades out and Escape steps back to
		// scanning.
		if ((ScanUI.active == true)
		&& Game.Mode == GameModes.Multiplayer)
		if (Game.isConnected == true)
		{		
			Game.Manager.FadeToObject(ScanUI,CharSelectUI);
			BackFunction = OnCharacterBack;
		}
		
		if (StageSelectUI.active)	//Stages
		if (StageGoText!=null)
		{
			if (Game.PlayerSide == PlayerSides.P1)	//User is a host
			{
				if (StageGoText.text != GoText)
					StageGoText.text = GoText;
			}
			else	//User is a client
			{
				if (StageGoText.text != WaitText)
					StageGoText.text = WaitText;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
			BackFunction();

	}
	
	public virtual void OnScan()
	{

	}
	
	public virtual void OnBack()
	{
		Game.Mode = GameModes.Arcade;
		Game.Manager.LoadLevel(1);
	}
	
	public virtual void OnCharacterBack()
	{
		Game.Manager.FadeToObject(CharSelectUI,ScanUI);	
		BackFunction = OnBack;
	}

	public virtual void RemoteBack()
	{
		Game.Manager.FadeToObject(CharSelectUI,ScanUI);
		BackFunction = OnBack;
	}
	
	public virtual void OnCharacterGo()
	{
		if (isReady)	//Prevent omni clicking during Remote Ready
			return;
		
		// isRemoteDone is set only by RemoteReady. If the other player was ready first, this press
		// advances to stages; otherwise the label shows Wait.
		if (isRemoteDone)
		{
			Game.Manager.FadeToObject(CharSelectUI,StageSelectUI);
			BackFunction = OnStageBack;
		}	
		else 
		{
			if (CharacterGoText)
				CharacterGoText.text = WaitText;
		}
		
			//Update Text		
			if (Game.PlayerSide == PlayerSides.P1)
			{
				if (StageGoText)
					StageGoText.text = GoText;
			}
			else
			{
				if (StageGoText)
					StageGoText.text = WaitText;			
			}
			
		//Set Being Ready
		CharacterSelectController CharacterCntrl = (CharacterSelectController)CharSelectUI.GetComponent(typeof(CharacterSelectController));
		// The character select controller is marked ready in either branch.
		CharacterCntrl.isReady = true;
	}
	
	public virtual void RemoteReady()
	{
		isRemoteDone = true;
		// Remote readiness turns the local label to Go, and the next OnCharacterGo then advances.
		CharacterGoText.text = GoText;
	}
	
	public virtual void RemoteCharacterGo()
	{
		Game.Manager.FadeToObject(CharSelectUI,StageSelectUI);
		BackFunction = OnStageBack;
	}
	
	public virtual void OnStageBack()
	{
		//Set Ready
		CharacterSelectController CharacterCntrl = (CharacterSelectController)CharSelectUI.GetComponent(typeof(CharacterSelectController));
		CharacterCntrl.isReady = true;	
		if (CharacterGoText)
			CharacterGoText.text = ReadyText;
		
		Game.Manager.FadeToObject(StageSelectUI,CharSelectUI);
		BackFunction = OnCharacterBack;
	}
	
	public virtual void RemoteStageBack()
	{
		//Set Ready
		CharacterSelectController CharacterCntrl = (CharacterSelectController)CharSelectUI.GetComponent(typeof(CharacterSelectController));
		CharacterCntrl.isReady = true;	
		if (CharacterGoText)
			CharacterGoText.text = ReadyText;
		
		Game.Manager.FadeToObject(StageSelectUI,CharSelectUI);
		BackFunction = OnCharacterBack;		
	}
	
}
