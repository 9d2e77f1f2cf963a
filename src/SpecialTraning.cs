/// <summary>
/// Adds the skill value to the hero's criChance as a passive; removal subtracts the value at the
/// current level, or at the previous level in the other removal path.
/// </summary>
public class SpecialTraning : Skill
{
    protected override void OnRemoveRemainPassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level);
        heroModel.criChance -= value;
    }

    protected override void OnRemovePassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level - 1);
        heroModel.criChance -= value;
    }

    protected override void OnAddPassiveProcess()
    {
        heroModel.criChance += skillModel.value;
    }
}
