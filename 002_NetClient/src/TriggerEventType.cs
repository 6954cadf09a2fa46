/// <summary>
/// Event a map trigger fires, read by name from the trigger event table.
/// </summary>
public enum TriggerEventType
{
	OpenDoor = 1,
	CloseDoor = 2,
	BossShow = 3,
	MoveCamera = 4,
	SceneBuff = 5,
	PlayPlot = 6,
	PlayAnimation = 7,
	MovieMode = 8,
	ShowTimeMode = 9,
	UseTpsCamera = 10,
	ShowSpecialMonster = 11,
	SetBGM = 12,
	MosterShowBubble = 13,
	MosterPlayAni = 14,
	MosterMoveTo = 15,
	MosterKillBySelf = 16,
	MapTriggerPrompt = 17,
	KillMonster = 18,
	ChangeTime = 19,
	ChangePlayerPosition = 20,
	Bonfire = 21,
	AddHP = 22,
}
