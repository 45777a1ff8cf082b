// The game's enums that no other script declares. Members are spelled as the scripts use them;
// numbers are fixed where a script depends on them.

public enum ActionTypes
{
	None = 0,
	Attack = 1,
	FastAttack = 2,
	ChargeAttack = 3,
	Defend = 4,
	Counter = 5,
	Taunt = 6,
	Break = 7,
	DamageBreak = 8,
	HealthBreak = 9,
	Special = 10
}

public enum ActionStates
{
	None = 0,
	Skip,
	P1Attack,
	P1FastAttack,
	P1ChargeAttack,
	P1Defend,
	P1DefendSpecial,
	P1Counter,
	P1Taunt,
	P1Throw,
	P1Special,
	P2Attack,
	P2FastAttack,
	P2ChargeAttack,
	P2Defend,
	P2DefendSpecial,
	P2Counter,
	P2Taunt,
	P2Throw,
	P2Special
}

public enum Advantage
{
	Normal = 0,
	Good,
	Bad
}

// Attack1-3 must be 2-4: Battle and CheckStates play (AnimGroup)Random.Range(2, 5).
public enum AnimGroup
{
	Idle = 0,
	Attack1 = 2,
	Attack2 = 3,
	Attack3 = 4,
	Block,
	BlockFlinch,
	BlockToIdle,
	Throw,
	Special,
	Charge,
	Dazed,
	Faint,
	Flinch1,
	Flinch2,
	Flinch3,
	Fall,
	FallFlinch,
	StandUp,
	TellAttack,
	TellBlock,
	TellBreak
}

public enum BattleStates
{
	None = 0,
	Start,
	Select,
	Action,
	Counter,
	Bonus,
	BonusChance,
	EndTurn,
	Revive,
	End
}

public enum CardStates
{
	None = 0,
	Deal,
	Undeal,
	Show,
	Hide,
	Shuffle
}

public enum CharacterType
{
	Power,
	Speed,
	Defense
}

public enum ComboEffect
{
	None = 0,
	PowerAttack,
	SpeedBonus,
	FullTagBar,
	PlusHealth,
	HealthDamageBonus,
	Critical,
	LoseEnemyBar,
	ReducedDamage,
	AddDamage
}

// Indexes DialogueManager.Dialogues, in the order of the dialogue data.
public enum DialogueStates
{
	Mission1Start = 0,
	Mission1End,
	Mission2Start,
	Mission2End,
	Mission3Start,
	Mission3End,
	Mission4Start,
	Mission4End,
	Mission5Start,
	Mission5End,
	Mission6Start,
	Mission6End,
	Mission7Start,
	Mission7End,
	Mission8Start,
	Mission8End,
	Mission9Start,
	Mission9End,
	Mission10Start,
	Mission10End,
	Mission11Start,
	Mission11End,
	Mission12Start,
	Mission12End,
	Mission13Start,
	Mission13End,
	Mission14Start,
	Mission14End,
	Mission15Start,
	Mission15End
}

public enum EndActions
{
	MapState,
	DialogueState,
	Level,
	TutorialState
}

public enum GameModes
{
	Arcade,
	Story,
	Survival,
	Multiplayer
}

// Indexes MapScreen.Maps: the world map is 0 and mission i's map is i + 1.
public enum MapStates
{
	WorldMap = 0,
	Mission1,
	Mission2,
	Mission3,
	Mission4,
	Mission5,
	Mission6,
	Mission7,
	Mission8,
	Mission9,
	Mission10,
	Mission11,
	Mission12,
	Mission13,
	Mission14,
	Mission15
}

public enum NodeEndActions
{
	MapState,
	DialogueState,
	Level,
	UnlockNode,
	UnlockNext,
	EndMission
}

public enum NodeType
{
	Enemy
}

public enum PlayerSides
{
	P1,
	P2
}

public enum PlayStates
{
	WorldMap
}

public enum States
{
	Title,
	Loading
}

public enum Stats
{
	Health,
	Special,
	Foresight,
	ReviveHealth,
	Attack,
	Defense,
	Throw
}

public enum SurvivalNodeEndActions
{
	UnlockNode,
	UnlockReward
}

public enum SurvivalNodeTypes
{
	Enemy,
	Reward
}

public enum TitleStates
{
	Main
}

public enum Trigger
{
	OnClick,
	OnMouseOver,
	OnMouseOut,
	OnPress,
	OnRelease
}

// TutorialN must be N: TutorialController steps by (int)state + 1 and indexes its panels by it.
public enum TutorialStates
{
	Tutorial0 = 0,
	Tutorial1,
	Tutorial2,
	Tutorial3,
	Tutorial4,
	Tutorial5,
	Tutorial6,
	Tutorial7,
	Tutorial8,
	Tutorial9,
	Tutorial10,
	Tutorial11,
	Tutorial12,
	Tutorial13,
	Tutorial14,
	Tutorial15,
	Tutorial16,
	Tutorial17,
	Tutorial18,
	Tutorial19,
	Tutorial20,
	Tutorial21,
	Tutorial22,
	Tutorial23,
	Tutorial24,
	Tutorial25,
	Tutorial26,
	Tutorial27,
	Tutorial28
}
