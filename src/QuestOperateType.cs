/// <summary>
/// The Main event a quest row listens to; OTHER quests listen to none.
/// </summary>
public enum QuestOperateType
{
	TAP,
	BOSS_DEFEAT,
	OTHER
}
