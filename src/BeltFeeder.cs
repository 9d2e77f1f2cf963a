/*
 * Gives a passive bonus to heroModel.xReduceCoolDown. Adding applies skillModel.value, and removal
 * subtracts the value looked up for the current level or for level - 1.
 */
using UnityEngine;

public class BeltFeeder : Skill
{
    protected override void OnRemoveRemainPassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level);
        heroModel.xReduceCoolDown -= value;
    }

    protected override void OnRemovePassiveProcess()
    {
        double value = skillModel.GetValueByLevel(skillModel.level - 1);
        heroModel.xReduceCoolDown -= value;
    }

    protected override void OnAddPassiveProcess()
    {
        heroModel.xReduceCoolDown += skillModel.value;
    }
}
