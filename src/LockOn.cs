/*
 * On each tap of a living enemy, a roll at or below 1 out of 100 adds the skill value to its dot.
 */
using UnityEngine;

public class LockOn : Skill
{
    protected override void OnTapProcess(EnemyModel enemy)
    {
        if (enemy != null && enemy.currentHp > 0)
        {
            float random = AbUtilRand.RandRange(0f, 100f);
            if (random <= 1)
            {
                enemy.dot += skillModel.value;
            }
        }
    }
}
