/*
 * Gives a passive bonus to heroModel.xBossDmg. Adding applies skillModel.value, and removal
 * subtracts the value for the current level or for level - 1.
 */
using UnityEngine;

public class GaintKiller : Skill
{
    protected override void OnRemoveRemainPassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level);
        heroModel.xBossDmg -= value;
    }

    protected override void OnRemovePassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level - 1);
        heroModel.xBossDmg -= value;
    }

    protected override void OnAddPassiveProcess()
    {
        heroModel.xBossDmg += skillModel.value;
    }
}
