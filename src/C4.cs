/*
 * Runs an activated demolition charge driven by the hero's CheckWatch animation. Activation
 * registers OnBegin for that state and triggers the animation. When the state begins, a coroutine
 * waits for 80% of the clip before placing an effect on the enemy, and damage lands 0.8 seconds
 * later. At 1.6 seconds OnEnd may execute a weakened enemy, then it unregisters the callback and
 * clears isUseSkill.
 */
using UnityEngine;
using System;
using System.Collections;

public class C4 : Skill
{
    static int checkWatchHash = Animator.StringToHash("Base Layer.CheckWatch_2");

    protected override void OnActiveProcess(EnemyModel enemy)
    {
        heroController.stateEventHandle.RegisterOnStateBegin(checkWatchHash, new SampleMecanimEventHandler.Callback(OnBegin));
        heroController.isUseSkill = true;
        heroController.animator.SetTrigger("isCheckWatch");
    }

    void OnBegin()
    {
        OnDoActive();
        StartCoroutine(WaitToAction(0.8f));
        Invoke("OnEnd", 1.6f);
    }

    IEnumerator WaitToAction(float actionTime)
    {
        // Polls layer 0's normalized time each frame, so Action runs once the current state
        // reaches 0.8 of its length.
        while (heroController.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < actionTime)
        {
            yield return null;
        }
        Action();
    }

    void Action()
    {
        if (Main.instance.currentEnemy != null)
        {
            GameObject fx = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy"), Main.instance.currentEnemy.transform.position + new Vector3(0, 5, -5), heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fx, 2f);

            Invoke("HitEnemy", 0.8f);
        }
    }

    void HitEnemy()
    {
        // Deals 2.5 times dps in one hit with no extra crit chance.
        double damage = heroModel.dps * 5 / 2;
        Main.instance.DoDamage(damage, heroModel, 0);
        MasterAudio.PlaySound("sfx_boom");
    }

    void OnEnd()
    {
        if (Main.instance.currentEnemy != null)
        {
            float chance = 0f;
            if (skillModel.value >= Main.instance.currentEnemy.enemyModel.level)
            {
                chance = 100;
            }
            else
            {
                // Example: value 3 against level 5 gives 60 - 20 = 40; each level above value
                // removes 10 points.
                chance = 60 - (Main.instance.currentEnemy.enemyModel.level - (float)skillModel.value) * 10;
            }
            float rand = AbUtilRand.RandRange(0, 100);
            if (rand <= chance)
            {
                // The execute only triggers when the enemy is below 20% of max HP. It zeroes HP
                // and lets CheckEnemyIsDead handle the death.
                if(Main.instance.currentEnemy.enemyModel.currentHp / Main.instance.currentEnemy.enemyModel.maxHp < 0.2)
                {
                    Main.instance.currentEnemy.enemyModel.currentHp = 0;
                    Main.instance.CheckEnemyIsDead();
                }
            }
        }

        heroController.stateEventHandle.UnRegisterOnStateBegin(checkWatchHash, new SampleMecanimEventHandler.Callback(OnBegin));
        heroController.isUseSkill = false;
    }

    public override float GetActiveTime()
    {
        return 2f;
    }
}
