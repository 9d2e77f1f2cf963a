/*
 * Gives a passive crit-chance bonus on heroModel.criChance. Adding applies skillModel.value, and
 * the removal hooks subtract the current-level or previous-level value.
 */
using UnityEngine;

public class GuidedMissile : Skill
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
