// Stand-in for the peer-to-peer multiplayer plug-in (not its code): the component on Game's object
// that plays the other device on this machine. It reaches the game only through the names the
// game receives from the plug-in: on a scan (the lobby's Scan button sends OnScan to Game's
// object) Game.LocalID and OnPeerConnected(remoteId); in the lobby PingPong and
// OnEnemySelect("level,health,attack,defense,throw,index") to the character select, RemoteReady,
// RemoteCharacterGo, RemoteBack, RemoteStageBack to MultiplayerController, and on the P2 side
// RemoteSelect("arena") and RemoteGo to StageSelect; in battle OnEnemyReady a move after the
// battle starts, three OnEnemy* picks a round and OnRemoteEnd when its side ends;
// onPeerDisconnect on Drop. The game sends the other device
// nothing (that half was never in its scripts), so what it would have sent is read off its
// state: the open lobby panel, the player's Go (CharacterSelectController.isReady), the battle's
// state. Built apart from the scripts it serves, it names their classes and fields as strings.
// Settings: the ids (environment PEER_LOCAL_ID and PEER_REMOTE_ID, or these fields before the
// scan; the smaller id is P1, who picks the stage) and the seconds each of its moves takes. The
// other player always plays a new player's Volt and, as P1, picks arena 1. Back() and Drop() are
// the other player stepping back and leaving.
using System;
using System.Collections;
using UnityEngine;

public class PeerPlugin : MonoBehaviour
{
	public string localId = Environment.GetEnvironmentVariable("PEER_LOCAL_ID") ?? "1";
	public string remoteId = Environment.GetEnvironmentVariable("PEER_REMOTE_ID") ?? "2";
	public float moveTime = 1f;

	const string Fighter = "1,42,6,5,7,1";	// level, health, attack, defense, throw, index
	const string Arena = "1";

	static readonly string[] Moves = { "OnEnemyNormalAttack", "OnEnemyFastAttack", "OnEnemyChargeAttack", "OnEnemyBlock", "OnEnemyTaunt", "OnEnemyCounter", "OnEnemyNormalBreak", "OnEnemyDamageBreak", "OnEnemyHealthBreak" };
	private bool connected;
	private GameObject panel;
	private int step;
	private float clock;
	private bool ended;
	private float readyClock;

	public IEnumerator OnScan()
	{
		yield return new WaitForSeconds(moveTime);
		Class("Game").GetField("LocalID").SetValue(null, localId);
		connected = true;
		SendMessage("OnPeerConnected", remoteId);
	}

	public void Back()
	{
		Component lobby = Find("MultiplayerController");
		if (connected && lobby != null && panel != null)
			lobby.SendMessage(panel == (GameObject)Get(lobby, "StageSelectUI") ? "RemoteStageBack" : "RemoteBack");
	}

	public void Drop()
	{
		if (!connected) return;
		connected = false;
		SendMessage("onPeerDisconnect", remoteId);
	}

	public void Update()
	{
		if (!connected || Static("Mode").ToString() != "Multiplayer") return;
		Component lobby = Find("MultiplayerController"), battle = Find("BattleController");
		if (lobby != null) Lobby(lobby);
		else if (battle != null) Battle(battle);
	}

	// Each open panel: the other player's pick, then its Go; on stage select, as P1, the arena and Go.
	private void Lobby(Component lobby)
	{
		GameObject chars = (GameObject)Get(lobby, "CharSelectUI"), stages = (GameObject)Get(lobby, "StageSelectUI");
		GameObject open = stages.activeSelf ? stages : chars.activeSelf ? chars : null;
		ended = false;
		readyClock = 0;
		if (open != panel)
		{
			panel = open;
			step = 0;
			clock = 0;
		}
		if (panel == null || (clock += Time.deltaTime) < moveTime * (step + 1)) return;
		if (panel == chars && step == 0)
		{
			chars.SendMessage("PingPong");
			chars.SendMessage("OnEnemySelect", Fighter);
		}
		else if (panel == chars && step == 1)
			lobby.SendMessage((bool)Get(chars.GetComponent(Class("CharacterSelectController")), "isReady") ? "RemoteCharacterGo" : "RemoteReady");
		else if (panel == stages && step < 2 && Static("PlayerSide").ToString() == "P2")
			stages.SendMessage(step == 0 ? "RemoteSelect" : "RemoteGo", Arena);
		step++;
	}

	// Ready a moveTime into the battle's start; three picks a round, one each moveTime of the
	// selection; OnRemoteEnd once its side has ended, which, the same battle on the other device,
	// is when this one ends.
	private void Battle(Component battle)
	{
		string state = Get(battle, "BattleState").ToString();
		if (state == "Start" && readyClock < moveTime && (readyClock += Time.deltaTime) >= moveTime)
			battle.SendMessage("OnEnemyReady");
		if (state == "End" && !ended)
		{
			ended = true;
			battle.SendMessage("OnRemoteEnd");
		}
		if (state != "Select")
		{
			step = 0;
			clock = 0;
		}
		else if (step < 3 && (clock += Time.deltaTime) >= moveTime * (step + 1))
		{
			battle.SendMessage(Moves[UnityEngine.Random.Range(0, Moves.Length)]);
			step++;
		}
	}

	private static Type Class(string name) { return Type.GetType(name + ", Game"); }

	private static object Get(object o, string field) { return o.GetType().GetField(field).GetValue(o); }

	private static object Static(string field) { return Class("Game").GetField(field).GetValue(null); }

	private static Component Find(string name) { return (Component)FindObjectOfType(Class(name)); }
}
