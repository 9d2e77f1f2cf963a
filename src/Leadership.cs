/// <summary>
/// Adds the skill value to Main's shared teamCriDamage as a passive; removal subtracts the value at
/// the current level, or at the previous level in the other removal path.
/// </summary>
public class Leadership : Skill
{


    protected override void OnRemoveRemainPassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level);
        Main.instance.teamCriDamage -= value;
    }

    protected override void OnRemovePassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level - 1);
        Main.instance.teamCriDamage -= value;
    }

    protected override void OnAddPassiveProcess()
    {
        Main.instance.teamCriDamage += skillModel.value;
    }
}
