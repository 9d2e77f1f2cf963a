/*
 * Gives a passive crit-damage bonus on heroModel.xCriDmg. Adding applies skillModel.value, and the
 * removal hooks take off the current-level or previous-level value.
 */
using UnityEngine;

public class ExplosiveMastery : Skill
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
