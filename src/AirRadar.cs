/*
 * Gives a passive bonus to heroModel.xCriDmg. Adding applies skillModel.value, and removal
 * subtracts the value at the current level or at level - 1.
 */
using UnityEngine;

public class AirRadar : Skill
{
    protected override void OnRemoveRemainPassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level);
        heroModel.xCriDmg -= value;
    }

    protected override void OnRemovePassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level - 1);
        heroModel.xCriDmg -= value;
    }

    protected override void OnAddPassiveProcess()
    {
        heroModel.xCriDmg += skillModel.value;
    }
}
