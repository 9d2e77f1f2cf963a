/*
 * Has a Supporter fire at the enemy on each completed cooldown: init starts the cooldown and
 * initialises the supporter, and each completion triggers the supporter animation and Fire. Fire
 * spawns an effect at the supporter, deals damage over ten hits in two seconds and schedules
 * OnEnd, which may execute a weakened enemy before clearing isUseSkill and restarting the
 * cooldown.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class RangerSupport : Skill
{
    public Supporter supporter;

    protected override void OnInitProcess()
    {
        StartCoolDown();

        supporter.Init();
    }


    protected override void OnCoolDownProcess(EnemyModel enemy)
    {
        heroController.isUseSkill = true;
        supporter.animator.SetTrigger("isOpenFire");
        Fire();
    }

    private void Fire()
    {
        GameObject fxGo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName),
            supporter.attackPos.transform.position, supporter.attackPos.transform.rotation);
        Destroy(fxGo, 2f);

        // Fixed multiplier; skillModel.value does not change damage here, only the execution
        // chance in OnEnd.
        double dmg = heroModel.dps * 5;

        StartCoroutine(HitEnemy(10, dmg, 2));

        Invoke("OnEnd", 2);

    }

    IEnumerator HitEnemy(int hit, double allDamage, float second)
    {

        int hitCount = 0;
        while (hitCount < hit)
        {

            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel);
            MasterAudio.PlaySound("sfx_maleeHitLight");

            hitCount++;
            yield return new WaitForSeconds(second / hit);
        }
    }

    void OnEnd()
    {
        if (Main.instance.currentEnemy != null)
        {
            // value theo level skill
            float chance = 0;
            // Same rule as the level check elsewhere: 100 when value reaches the enemy level,
            // otherwise 10 less than 60 per level of gap.
            if (skillModel.value >= Main.instance.currentEnemy.enemyModel.level)
            {
                chance = 100;
            }
            else
            {
                chance = 60 - (Main.instance.currentEnemy.enemyModel.level - (float)skillModel.value) * 10;
            }

            float random = AbUtilRand.RandRange(0f, 100f);
            // Execution needs both a passing roll and the enemy below 20 percent health, e.g. 15
            // of 100 hp; hp is set to 0 and Main checks for death.
            if (random <= chance && Main.instance.currentEnemy.enemyModel.currentHp / Main.instance.currentEnemy.enemyModel.maxHp < 0.2)
            {
                Main.instance.currentEnemy.enemyModel.currentHp = 0;
                Main.instance.CheckEnemyIsDead();
            }
        }
        heroController.isUseSkill = false;
        StartCoolDown();
    }
}
