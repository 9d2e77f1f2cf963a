/*
 * Gives a passive crit-chance bonus. Adding puts skillModel.value onto heroModel.criChance, and
 * the two removal hooks take off the value at the current level or the level below.
 */
using UnityEngine;

public class Aim : Skill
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
