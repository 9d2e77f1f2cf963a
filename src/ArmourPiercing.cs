/*
 * Gives a passive crit-chance bonus. Adding puts skillModel.value onto heroModel.criChance, and
 * the removal hooks subtract the value for the current level or for level - 1.
 */
using UnityEngine;

public class ArmourPiercing : Skill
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
