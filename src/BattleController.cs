/*
 * Runs one battle scene between a player side and an enemy side, each with a main fighter and a
 * reserve fighter. Awake looks up the controller, resets the static per-turn action arrays and
 * shared game state, and applies localized text. Start then calls Initialize, which spawns and
 * orients both fighters and their camera sets, tags them so hits land on the other side, and
 * starts polling for readiness. WaitForPlayer, and WaitForEnemy in multiplayer, play the round
 * intro once both sides are ready. Update copies Game.Manager health and special values into the
 * HUD every frame and gates the pause and special buttons on BattleState.
 */
using UnityEngine;

[System.Serializable]
public partial class BattleController : MonoBehaviour {
    /// <summary>
    /// Static handle to the controller, set in Awake by a scene search, so it is null until an
    /// Awake has run.
    /// </summary>
    [System.NonSerialized]
    public static BattleController Manager;
    public UISlider P1HealthBar;
    public UISlider P2HealthBar;
    public UISprite P1SpecialBar;
    public UISprite P2SpecialBar;
    public UILabel P1HP;
    public UILabel P2HP;
    public UILabel P1Name;
    public UILabel P2Name;
    public UISprite P1Portrait;
    public UISprite P2Portrait;
    public UISprite P1SubPortrait;
    public UISprite P2SubPortrait;
    public UISprite P1Type;
    public UISprite P2Type;
    public UILabel TurnCounter;
    public UISprite BtnAttack;
    public UISprite BtnDefend;
    public UISprite BtnThrow;
    public BoxCollider BtnPause;
    public BoxCollider BtnScreen;
    public TweenScale AttackActions;
    public TweenScale DefenseActions;
    public TweenScale BreakActions;
    public GameObject ActionParent;
    public UISprite[] P1ActionSlotBG;
    public TweenColor[] P1ActionSlotBGColor;
    public UISprite[] P1ActionSlotFG;
    public TweenColor[] P1ActionSlotFGColor;
    public UISprite[] P2ActionSlotBG;
    public TweenColor[] P2ActionSlotBGColor;
    public UISprite[] P2ActionSlotFG;
    public TweenColor[] P2ActionSlotFGColor;
    /// <summary>
    /// Reset to 0 in both Awake and Reset. It is static, so it is shared by every instance rather
    /// than held per object.
    /// </summary>
    [System.NonSerialized]
    public static int P1ActionSum;
    public Transform SpecialButton;
    public Transform EnemySpecial;
    public Transform BattleTextHolder;
    public UILabel BattleText;
    public UILabel SmallText;
    public UILabel P1DamageType;
    public UILabel P1Damage;
    public GameObject P1DamageIndicator;
    public UILabel P2DamageType;
    public UILabel P2Damage;
    public GameObject P2DamageIndicator;
    public GameObject SurvivalProgress;
    public UILabel SurvivalLabel;

    /// <summary>
    /// Turns is the value shown in TurnCounter. OldTurns starts at -1, and Awake sets it to -1
    /// again, so the first Update always sees a difference and writes the counter text, e.g. "01".
    /// </summary>
    int Turns = 1;
    int OldTurns = -1;
    /// <summary>
    /// Each side has three action slots, one per pick in a turn. Awake and Reset both replace these
    /// arrays with fresh ones whose entries hold the enum's default value.
    /// </summary>
    [System.NonSerialized]
    public static ActionTypes[] P1Action;
    [System.NonSerialized]
    public static ActionTypes[] P2Action;
    /// <summary>
    /// The special button is only visible while ActionIndex is 0, that is, before any slot of the
    /// turn has been chosen.
    /// </summary>
    [System.NonSerialized]
    public static int ActionIndex;
    [System.NonSerialized]
    public static int EnemyIndex;
    /// <summary>
    /// Seeded with a fixed value, so each run draws the same sequence of numbers. It is created
    /// once with the type, and Reset does not reseed it.
    /// </summary>
    [System.NonSerialized]
    public static System.Random battleRandom = new System.Random(100);
    [System.NonSerialized]
    public static int ActionStateIndex;
    public BattleStates BattleState = BattleStates.None;
    GameObject P1, P2;
    public GameObject P1Sub, P2Sub;

    AnimationController P1Animator;
    AnimationController P2Animator;
    public bool AutoGenerate;
    public bool HideActions;

    public GameObject lifeBars;
    public GameObject characterPanel;
    public GameObject pauseMenu;

    bool AttackOpen;
    bool DefenseOpen;
    bool BreakOpen;
    public bool isInitialized;

    float ExpGain;

	[System.NonSerialized]
    public static bool HasWon;
    public bool enableBonus = true;

    float specialCounter;
    float specialTiming;

    float ActionCounter;
    /// <summary>
    /// ActionCounter is refilled to MaxActionTime in Awake and in every Reset.
    /// </summary>
    float MaxActionTime = 10;

    public int coinsGained;
    public bool enableCoins = true;
    public bool levelGained;
    /// <summary>
    /// WaitForEnemy polls these two flags. OnEnemyReady sets the second one.
    /// </summary>
    bool PlayerReady, EnemyReady;

    bool SpecialCheck;

    Localization loc;

    string RoundText;
    string BonusAttackText;
    string SuddenBlockText;
    string TapScreenText;
    string YouLoseText;
    string YouWinText;
    string MatchOverText;
    string BadText;
    string GoodText;
    string GreatText;
    string CriticalText;
    string BlockedText;
    string HealthText;

    public SlotMachineController slotMachine;

    public UITweener P1ActionTweener;
    public UITweener P2ActionTweener;
    public UISprite P1ActionSprite;
    public UISprite P2ActionSprite;
    public UILabel P1ActionLabel;
    public UILabel P2ActionLabel;

    public ParticleSystem BeamDown;
    public ParticleSystem BeamDown2;

    public Animation p1ComboInOut;
    public Animation p2ComboInOut;
    public UILabel p1ComboLabel;
    public UILabel p2ComboLabel;

    public ComboEffect combo;
    int nattack;
    int FastAttack;
    int ChargeAttack;
    int nBlock;
    int taunt;
    int counter;
    int nBreak;
    int healthBreak;
    int damageBreak;

    public ComboEffect p2combo;
    int p2nattack;
    int p2FastAttack;
    int p2ChargeAttack;
    int p2nBlock;
    int p2taunt;
    int p2counter;
    int p2nBreak;
    int p2healthBreak;
    int p2damageBreak;

    public Collider slotMachineBTN;
    public TweenColor slotMachineTweenColor;
    public UISprite slotMachineBTNSprite;

    GameObject P1Camera;
    GameObject P2Camera;

    bool isTutorial = false;

    public ActionTypes firstAction = ActionTypes.None;

    bool tagging;
	bool enemyTagging;
    /// <summary>
    /// Sets up static and shared state before any Start runs: the manager handle, fresh three-slot
    /// action and state arrays, a cleared bonus state, zero enemy special and a full action
    /// counter.
    /// </summary>
    public virtual void Awake() {
        Manager = (BattleController)UnityEngine.Object.FindObjectOfType(typeof(BattleController));
        if (Manager == null)
            Debug.Log("Could not locate the Battle Manager.");

        // Localized strings are applied here only if the Localization instance already exists.
        // Otherwise loc stays unset until OnLocalize is called.
        if(Localization.instance != null)
            OnLocalize(Localization.instance);

        P1Action = new ActionTypes[3];
        P2Action = new ActionTypes[3];
        P1ActionSum = 0;
        Game.ActionState = new ActionStates[3];
        Game.CounterState = new ActionStates[3];
        Game.BonusState = ActionStates.None;
        Game.Manager.P2Special = 0;
        ActionCounter = MaxActionTime;
        OldTurns = -1;
        // A speed of 0.7 plays each combo in/out clip at 70% of its normal rate, so a 1-second
        // clip lasts about 1.43 seconds.
        p1ComboInOut["LeftDamageInOut"].speed = 0.7f;
        p2ComboInOut["RightDamageInOut"].speed = 0.7f;
	}

    /// <summary>
    /// A null locale keeps the loc stored earlier. A lookup that returns its own key is treated as
    /// having no font entry, and the current font is kept. Otherwise the font prefab is loaded from
    /// Resources/Fonts, but only when its name differs from the font already in use.
    /// </summary>
    public virtual void OnLocalize(Localization locale) {
        if (locale)
            loc = locale;

        string font = loc.Get("DlgFont");
        if (font != "DlgFont") {
            if (P1Name.font.name != font)
            {
                // Both name labels share the UIFont component of the one loaded prefab.
                GameObject obj = (GameObject)Resources.Load("Fonts/"+font);
                P1Name.font = (UIFont)obj.GetComponent(typeof(UIFont));
                P2Name.font = (UIFont)obj.GetComponent(typeof(UIFont));
            }
        }
        font = loc.Get("Font");
        if (font != "Font")
        {
            if (BattleText.font.name != font)
            {
                GameObject obj = (GameObject)Resources.Load("Fonts/" + font);
                BattleText.font = (UIFont)obj.GetComponent(typeof(UIFont));
                SmallText.font = (UIFont)obj.GetComponent(typeof(UIFont));
                P1DamageType.font = (UIFont)obj.GetComponent(typeof(UIFont));
                P2DamageType.font = (UIFont)obj.GetComponent(typeof(UIFont));
                P1Damage.font = (UIFont)obj.GetComponent(typeof(UIFont));
                P2Damage.font = (UIFont)obj.GetComponent(typeof(UIFont));
            }
        }

        // RoundText is read by the round intro in WaitForPlayer and WaitForEnemy, so it has to be
        // set before either of them runs.
        RoundText = loc.Get("Round");
        BonusAttackText = loc.Get("BonusAttack");
        SuddenBlockText = loc.Get("SuddenBlock");
        TapScreenText = loc.Get("TapScreen");
        YouLoseText = loc.Get("YouLose");
        YouWinText = loc.Get("YouWin");
        MatchOverText = loc.Get("MatchOver");
        BadText = loc.Get("Bad");
        GoodText = loc.Get("Good");
        GreatText = loc.Get("Great");
        CriticalText = loc.Get("Critical");
        BlockedText = loc.Get("Blocked");
        HealthText = loc.Get("Health");
    }

    /// <summary>
    /// Initialize runs first because it spawns the fighters that the rest of the battle uses.
    /// Undealing cards re-enables the slot machine button. During the earliest tutorial step,
    /// dealing disables the button, and the button also starts out disabled.
    /// </summary>
    public virtual void Start() {
        Initialize();
        CardMonte.Instance.OnUndealEvent = OnSlotmachine;

        if (TutorialHandler.Manager != null && TutorialHandler.Manager.tutorialIndex < 1) {
            CardMonte.Instance.OnDealEvent = OffSlotmachine;
            OffSlotmachine();
        }
    }

    /// <summary>
    /// Stops the button's color tween, disables its collider so touches no longer reach it, and
    /// greys its sprite. OnSlotmachine reverses all three steps.
    /// </summary>
    public virtual void OffSlotmachine() {
        slotMachineTweenColor.enabled = false;
        slotMachineBTN.enabled = false;
        slotMachineBTNSprite.color = Color.grey;
    }

    public virtual void OnSlotmachine() {
        slotMachineBTN.enabled = true;
        slotMachineBTNSprite.color = Color.white;
        slotMachineTweenColor.Play(true);
    }

    /// <summary>
    /// isInitialized makes repeat calls return at once. It is set only after the fighters are
    /// spawned and polling has started.
    /// </summary>
    public virtual void Initialize() {
        if (isInitialized)
            return;

        var start = GameObject.FindWithTag("P1Start").transform;

        // Survival carries state from node to node. Empty names fall back to the backup
        // characters. Health, special, revive health and coins are reset only at node progress 1,
        // so later nodes keep the values left by the previous fight.
        if (Game.Mode == GameModes.Survival) {
            if (string.IsNullOrEmpty(Game.Manager.P1.Name))
                Game.Manager.P1 = Game.Manager.backUpP1;
            if (string.IsNullOrEmpty(Game.Manager.P1Sub.Name))
                Game.Manager.P1Sub = Game.Manager.backUpP1Sub;

            if (Survival.CurrentNodeProgress == 1) {
                Game.Manager.P1Health = Game.Manager.P1.Health;
                Game.Manager.P1SubHealth = Game.Manager.P1Sub.Health;
                Game.Manager.P1Special = 0;
                Game.Manager.P1.ReviveHealth = 0;
                Game.CoinsGained = 0;

            }

            Debug.Log("Attack EXP is " + Game.AttackExpGain);
            Debug.Log("Coins gained: " + Game.CoinsGained);
        }
        else {
            // Outside survival, every battle starts fresh, and the Temp fields record the starting
            // fighter and its health.
            Game.Manager.P1Health = Game.Manager.P1.Health;
            Game.Manager.P1TempHealth = Game.Manager.P1.Health;
            Game.Manager.P1SubHealth = Game.Manager.P1Sub.Health;
            Game.Manager.P1Temp = Game.Manager.P1;
            Game.Manager.P1Special = 0;
            Game.Manager.P1.ReviveHealth = 0;
            Game.CoinsGained = 0;
        }

        // Foresight is cleared in every mode.
        Game.Manager.P1.Foresight = 0;

        CharacterType P1Styl = Game.Manager.P1.Type;
        // A type that matches none of the three cases leaves the type sprite unchanged.
        if (P1Styl == CharacterType.Power)
            P1Type.spriteName = "PowerType";
        else if (P1Styl == CharacterType.Defense)
            P1Type.spriteName = "DefenseType";
        else if (P1Styl == CharacterType.Speed)
            P1Type.spriteName = "SpeedType";

		Debug.Log("P1:" + Game.Manager.P1.Name);
        string name = loc.Get(Game.Manager.P1.Name);
        // The label is assigned only when its text would change.
        if (name != P1Name.text)
            P1Name.text = name;

		Debug.Log("P1:" + Game.Manager.P1.Name);
        P1Portrait.spriteName = Game.Manager.P1.Name + " Hex";

        // The prefab, the portrait and the camera set are all found by the character's name. That
        // name must therefore match a resource under Characters/, a sprite named "<Name> Hex" and
        // a camera prefab.
        GameObject p1Prefab = (GameObject)Resources.Load("Characters/" + Game.Manager.P1.Name);
        P1 = (GameObject)UnityEngine.Object.Instantiate(p1Prefab, start.position, p1Prefab.transform.rotation);

        string path = null;
        if (Game.Manager.P2.useWideCam)
            path = "Big Cameras/" + Game.Manager.P1.Name + " P1 Cameras";
        else
            path = "Cameras/" + Game.Manager.P1.Name + " P1 Cameras";

        P1.name = Game.Manager.P1.Name;
        GameObject p1CameraSet = (GameObject)Resources.Load(path);
        p1CameraSet = (GameObject)UnityEngine.Object.Instantiate(p1CameraSet, p1CameraSet.transform.position, p1CameraSet.transform.rotation);
        // Parenting the camera set to the fighter makes it move with the fighter's transform.
        p1CameraSet.transform.parent = P1.transform;
        P1Camera = p1CameraSet;

        // Each side is tagged with its own label, and its HitReaction targets the other side's
        // tag. So P1 hits are aimed at "P2", and P2 hits at "P1".
        var P1Toggle = (ToggleObject)P1.GetComponent(typeof(ToggleObject));
        if (P1Toggle)
            P1Toggle.SetHitTag("P1");
        P1.tag = "P1";

        HitReaction hitreact = (HitReaction)P1.GetComponent(typeof(HitReaction));
        if (hitreact) {
            hitreact.hitTag = "P2";
        }

        P1Animator = (AnimationController)P1.GetComponent(typeof(AnimationController));

        // A reserve health of zero is refilled to full, and any other value is kept. In survival,
        // this carries the reserve's health from one node to the next.
        if (Game.Manager.P1SubHealth == 0)
            Game.Manager.P1SubHealth = Game.Manager.P1Sub.Health;

        GameObject p1subPrefab = (GameObject)Resources.Load("Characters/" + Game.Manager.P1Sub.Name);
        P1SubPortrait.spriteName = Game.Manager.P1Sub.Name + " Hex";
        // The reserve is spawned at the same start point as the main fighter and is deactivated
        // further down.
        P1Sub = (GameObject)UnityEngine.Object.Instantiate(p1subPrefab, start.position, p1subPrefab.transform.rotation);
        P1Sub.name = Game.Manager.P1Sub.Name;

        var p1overRide = P1Sub.GetComponent<CameraOverride>();
        // A CameraOverride on the reserve supplies the reserve intro camera to CameraController.
        if (p1overRide)
            CameraController.Manager.p1SubIntroCam = p1overRide.introCam;

        var P1SubToggle = (ToggleObject)P1Sub.GetComponent(typeof(ToggleObject));
        if (P1SubToggle)
            P1SubToggle.SetHitTag("P1");

        P1Sub.tag = "P1";

        HitReaction hitreactsub = (HitReaction)P1Sub.GetComponent(typeof(HitReaction));
        if (hitreactsub) {
            hitreactsub.hitTag = "P2";
        }

        P1Sub.SetActive(false);

        var end = GameObject.FindWithTag("P2Start").transform;

        // The enemy always starts at full health, and the Temp fields hold copies of its starting
        // state.
        Game.Manager.P2Health = Game.Manager.P2.Health;
        Game.Manager.P2TempHealth = Game.Manager.P2.Health;
        Game.Manager.P2Temp = Game.Manager.P2;
        CharacterType P2Styl = Game.Manager.P2.Type;
        if (P2Styl == CharacterType.Power)
            P2Type.spriteName = "PowerType";
        else if (P2Styl == CharacterType.Defense)
            P2Type.spriteName = "DefenseType";
        else if (P2Styl == CharacterType.Speed)
            P2Type.spriteName = "SpeedType";

        string name2 = loc.Get(Game.Manager.P2.AltName);
        if (name2 != P2Name.text)
            P2Name.text = name2;

        P2Portrait.spriteName = Game.Manager.P2.Name + " Hex";

        GameObject p2Prefab = (GameObject)Resources.Load("Characters/" + Game.Manager.P2.Name);
        P2 = (GameObject)UnityEngine.Object.Instantiate(p2Prefab, end.position, p2Prefab.transform.rotation);
        P2.name = Game.Manager.P2.Name;
        // The orientation is chosen from the spawned scale. With scale (1,1,1) and a ToggleObject
        // on the prefab, X is mirrored to (-1,1,1) and the P2 start rotation is taken; without a
        // ToggleObject, nothing changes. If the scale is not all ones but z is 1, e.g. (-1,1,1),
        // every axis is flipped to (-1,-1,-1) and the roll is set to -180. Any other scale, e.g.
        // (-1,-1,-1), is reset to (1,1,1) with a roll of 0.
        if (P2.transform.localScale == Vector3.one) {
            var t = p2Prefab.GetComponent<ToggleObject>();
            if (t) {
                P2.transform.localScale = new Vector3(-1, 1, 1);
                Vector3 p2 = end.rotation.eulerAngles;
                Quaternion temp = P2.transform.rotation;
                temp.eulerAngles = p2;
                P2.transform.rotation = temp;
            }
        } else if (P2.transform.localScale.z == 1) {
            P2.transform.localScale = new Vector3(-1, -1, -1);
            Quaternion t = P2.transform.rotation;
            Vector3 e = t.eulerAngles;
            e.z = -180;
            t.eulerAngles = e;
            P2.transform.rotation = t;
        } else {
            P2.transform.localScale = Vector3.one;
            Quaternion t = P2.transform.rotation;
            Vector3 e = t.eulerAngles;
            e.z = 0;
            t.eulerAngles = e;
            P2.transform.rotation = t;
        }

        string cpath = null;
        if (Game.Manager.P1.useWideCam)
            cpath = "Big Cameras/" + Game.Manager.P2.Name + " P2 Cameras";
        else
            cpath = "Cameras/" + Game.Manager.P2.Name + " P2 Cameras";

        GameObject p2CameraSet = (GameObject)Resources.Load(cpath);
        p2CameraSet = (GameObject)UnityEngine.Object.Instantiate(p2CameraSet, p2CameraSet.transform.position, p2CameraSet.transform.rotation);
        p2CameraSet.transform.parent = P2.transform;
        P2Camera = p2CameraSet;

        // Unlike the player's toggle, the enemy's toggle is also disabled, as well as being
        // tagged.
        var P2Toggle = (ToggleObject)P2.GetComponent(typeof(ToggleObject));
        if (P2Toggle) {
            P2Toggle.Disable();
            P2Toggle.SetHitTag("P2");
        }

        P2.tag = "P2";

        HitReaction hit2 = (HitReaction)P2.GetComponent(typeof(HitReaction));
        if (hit2)
            hit2.hitTag = "P1";

        P2Animator = (AnimationController)P2.GetComponent(typeof(AnimationController));

        // Unlike the player's reserve, the enemy reserve always starts at full health.
        Game.Manager.P2SubHealth = Game.Manager.P2Sub.Health;

        GameObject p2subPrefab = (GameObject)Resources.Load("Characters/" + Game.Manager.P2Sub.Name);
        P2SubPortrait.spriteName = Game.Manager.P2Sub.Name + " Hex";
        P2Sub = (GameObject)UnityEngine.Object.Instantiate(p2subPrefab, end.position, p2subPrefab.transform.rotation);
        P2Sub.name = Game.Manager.P2Sub.Name;

        var p2overRide = P2Sub.GetComponent<CameraOverride>();
        if (p2overRide)
            CameraController.Manager.p2SubIntroCam = p2overRide.introCam;

        // Uses the same three-case orientation rule as the enemy's main fighter.
        if (P2Sub.transform.localScale == Vector3.one) {
            var t = p2subPrefab.GetComponent<ToggleObject>();
            if (t) {
                P2Sub.transform.localScale = new Vector3(-1, 1, 1);
                Vector3 p2s = end.rotation.eulerAngles;
                Quaternion temp = P2Sub.transform.rotation;
                temp.eulerAngles = p2s;
                P2Sub.transform.rotation = temp;
            }
        } else if (P2Sub.transform.localScale.z == 1) {
            P2Sub.transform.localScale = new Vector3(-1, -1, -1);
            Quaternion t = P2Sub.transform.rotation;
            Vector3 e = t.eulerAngles;
            e.z = -180;
            t.eulerAngles = e;
            P2Sub.transform.rotation = t;
        } else {
            P2Sub.transform.localScale = Vector3.one;
            Quaternion t = P2Sub.transform.rotation;
            Vector3 e = t.eulerAngles;
            e.z = 0;
            t.eulerAngles = e;
            P2Sub.transform.rotation = t;
        }

        var P2SubToggle = (ToggleObject)P2Sub.GetComponent(typeof(ToggleObject));
        if (P2SubToggle) {
            P2SubToggle.Disable();
            P2SubToggle.SetHitTag("P2");
        }

        P2Sub.tag = "P2";

        HitReaction hit2sub = (HitReaction)P2Sub.GetComponent(typeof(HitReaction));
        if (hit2sub)
            hit2sub.hitTag = "P1";

        P2Sub.SetActive(false);

        // Reset uses both animators, so it runs only after both fighters exist.
        Reset();
        BattleState = BattleStates.Start;
        // Polls readiness every 0.1 s after a 1 s delay. In multiplayer, polling for the opponent
        // also starts straight away.
        InvokeRepeating("WaitForPlayer", 1, 0.1f);

        if (Game.Mode == GameModes.Multiplayer)
            InvokeRepeating("WaitForEnemy", 0, 0.1f);

        if (Game.Mode == GameModes.Survival && SurvivalLabel)
            SurvivalLabel.text = Survival.CurrentNodeProgress + "/" + Survival.Manager.Nodes[Survival.CurrentNodeIndex].EnemyCount;

        if (SurvivalProgress)
            SurvivalProgress.SetActiveRecursively(Game.Mode == GameModes.Survival);

        isInitialized = true;

        if (TutorialHandler.Manager != null)
            isTutorial = true;

        // The reserve portraits are greyed, and the player's reserve collider is disabled, until
        // mission 1 node 0 is finished, except while that node is the current one.
        if (!Campaign.Manager.Missions[1].Nodes[0].Finished && Campaign.CurrentNode != Campaign.Manager.Missions[1].Nodes[0]) {
            P2SubPortrait.color = Color.gray;
            P1SubPortrait.color = Color.gray;
            P1SubPortrait.gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        // In a tutorial, the player's reserve is always locked. Nodes 1 and 2 of mission 1 each
        // set their own tutorial index, clear button 2, hide the first dialog panel and jump to a
        // fixed dialog step through OnNext.
        if (isTutorial) {
            P1SubPortrait.color = Color.gray;
            P1SubPortrait.gameObject.GetComponent<BoxCollider>().enabled = false;

            if (Campaign.CurrentNode == Campaign.Manager.Missions[1].Nodes[0])
                TutorialHandler.Manager.tutorialIndex = 1;
            if (Campaign.CurrentNode == Campaign.Manager.Missions[1].Nodes[1]) {
                TutorialHandler.Manager.tutorialIndex = 2;
                TutorialHandler.Manager.buttons[2] = null;
                TutorialHandler.Manager.dialog[0].panel.SetActive(false);
                TutorialHandler.Manager.Index = 6;
                TutorialHandler.Manager.OnNext();
            }
            if (Campaign.CurrentNode == Campaign.Manager.Missions[1].Nodes[2]) {
                TutorialHandler.Manager.tutorialIndex = 3;
                TutorialHandler.Manager.buttons[2] = null;
                TutorialHandler.Manager.dialog[0].panel.SetActive(false);
                TutorialHandler.Manager.Index = 10;
                TutorialHandler.Manager.OnNext();
            }

        }
        else if(Campaign.CurrentNode == Campaign.Manager.Missions[0].Nodes[1] && !Campaign.Manager.Missions[0].Nodes[1].Finished) {
            // Outside tutorials, an unfinished mission 0 node 1 locks both reserve portraits and
            // the player's reserve collider.
            P1SubPortrait.color = Color.gray;
            P2SubPortrait.color = Color.gray;
            P1SubPortrait.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
    }


    /// <summary>
    /// Runs repeatedly through InvokeRepeating until it cancels itself. While the game is loading,
    /// it returns without doing anything.
    /// </summary>
    public virtual void WaitForPlayer() {
        if (!PlayerReady) {
            if (Game.Manager.isLoading)
                return;

            // In multiplayer the remote opponent reports its own ready (OnEnemyReady), and
            // WaitForEnemy plays the intro once both sides are ready.
            if (Game.Mode == GameModes.Multiplayer) {
                PlayerReady = true;
                CancelInvoke("WaitForPlayer");
                return;
            }

            BattleText.text = RoundText + " 1";
            SmallText.text = string.Empty;
            BattleTextHolder.animation.Play("BounceInOut");

            // Experience depends on the level gap and on the player's level. For example, enemy
            // level 10 and player level 8 give (10-8)*0.05 + 8*0.5 = 4.1, while enemy 5 and player
            // 8 give -0.15 + 4 = 3.85.
            ExpGain = (Game.Manager.P2.Level - Game.Manager.P1.Level) * .05f + Game.Manager.P1.Level * .5f;

            // Zeroing the sliders makes the next Update see a difference, so it rewrites both bars
            // and both HP labels.
            P1HealthBar.sliderValue = 0;
            P2HealthBar.sliderValue = 0;

            // Single player has no remote side, so the enemy is marked ready here.
            OnEnemyReady();
            PlayerReady = true;
            CancelInvoke("WaitForPlayer");
        }
    }

    public virtual void WaitForEnemy() {
        // It waits for the player, then for the enemy. The round intro runs only once both are
        // ready, and then this invoke stops.
        if (!PlayerReady)
            return;
        else if (PlayerReady && !EnemyReady)
            return;

        // Uses the same intro, experience formula and slider reset as the single-player path of
        // WaitForPlayer.
        BattleText.text = RoundText + " 1";
        SmallText.text = string.Empty;
        BattleTextHolder.animation.Play("BounceInOut");

        ExpGain = (Game.Manager.P2.Level - Game.Manager.P1.Level) * .05f + Game.Manager.P1.Level * .5f;

        P1HealthBar.sliderValue = 0;
        P2HealthBar.sliderValue = 0;

        CancelInvoke("WaitForEnemy");
    }
    /// <summary>
    /// WaitForPlayer calls this in single player. It is the only place in this class that sets
    /// EnemyReady.
    /// </summary>
    public virtual void OnEnemyReady() => EnemyReady = true;

    /// <summary>
    /// Clears the per-turn selection state: new action and state arrays, indices and sum back to 0,
    /// bonus state cleared, special check off and the action counter full. It also resets both
    /// animators, so P1Animator and P2Animator must already be assigned.
    /// </summary>
    public virtual void Reset() {
        P1Action = new ActionTypes[3];
        P2Action = new ActionTypes[3];
        Game.ActionState = new ActionStates[3];
        Game.CounterState = new ActionStates[3];
        P1Animator.Reset();
        P2Animator.Reset();
        ActionIndex = 0;
        EnemyIndex = 0;
        ActionStateIndex = 0;
        P1ActionSum = 0;
        Game.BonusState = ActionStates.None;
        SpecialCheck = false;
        ActionCounter = MaxActionTime;
    }

    public virtual void Update() {
        // InverseLerp turns health into a fill from 0 to 1 and clamps it. For example, 50 of 200
        // gives 0.25, 250 gives 1, and a maximum of 0 gives 0. The bar and the label update only
        // when the fill changes, and the label rounds up, so 49.2 shows "HP: 50".
        float newvalue = Mathf.InverseLerp(0, Game.Manager.P1.Health, Game.Manager.P1Health);

        if (newvalue != P1HealthBar.sliderValue) {
            P1HealthBar.sliderValue = newvalue;
            P1HP.text = "HP: " + Mathf.Ceil(Game.Manager.P1Health);
        }

        // The special value picks the bar sprite by name, e.g. 2 gives "P1Special2". A value of 0
        // or below hides the bar.
        if (Game.Manager.P1Special > 0) {
            P1SpecialBar.spriteName = "P1Special" + Game.Manager.P1Special + "";
            P1SpecialBar.enabled = true;
        } else {
            P1SpecialBar.enabled = false;
        }

        newvalue = Mathf.InverseLerp(0, Game.Manager.P2.Health, Game.Manager.P2Health);

        if (newvalue != P2HealthBar.sliderValue) {
            P2HealthBar.sliderValue = newvalue;
            P2HP.text = "HP: " + Mathf.Ceil(Game.Manager.P2Health);
        }

        if (Game.Manager.P2Special > 0) {
            P2SpecialBar.spriteName = "P1Special" + Game.Manager.P2Special + "";
            P2SpecialBar.enabled = true;
        } else {
            P2SpecialBar.enabled = false;
        }

        // The counter is written only when Turns changes, padded to two digits, so 3 becomes "03".
        if (Turns != OldTurns) {
            TurnCounter.text = string.Format("{0:00}", Turns);
            OldTurns = Turns;
        }

        // Pause can be clicked only during action selection, and never in multiplayer.
        BtnPause.enabled = (BattleState == BattleStates.Select && Game.Mode != GameModes.Multiplayer) ? true : false;

        if (Game.Mode == GameModes.Multiplayer) {
            // In multiplayer, choosing a special as the first action hides the whole action panel.
            if (P1Action[0] == ActionTypes.Special) {
                ActionParent.SetActiveRecursively(false);
            }
        }

        // Each special button appears only during selection, when its side's special value is
        // exactly 3 and no slot has been chosen yet. The player's and the enemy's buttons are
        // gated separately.
        SpecialButton.gameObject.active = BattleState == BattleStates.Select && Game.Manager.P1Special == 3 && ActionIndex == 0;
        EnemySpecial.gameObject.active = BattleState == BattleStates.Select && Game.Manager.P2Special == 3 && ActionIndex == 0;

        // A new CheckStates coroutine is started on every frame.
        StartCoroutine(CheckStates());

    }

    /// <summary>
    /// Puts the battle into the End state when the remote side ends it. The comparison skips the
    /// write when the state is already End.
    /// </summary>
    public virtual void OnRemoteEnd() {
        if (BattleState != BattleStates.End)
            BattleState = BattleStates.End;
    }
}
