/// <summary>
/// Kind of a hero skill, held in SkillModel.type: passive or active.
/// </summary>
public enum SkillType
{
	PASSIVE,
	ACTIVE
}
