/*
 * Runs an activated freeze. The hero's CrossArms animation state triggers a beam on the enemy
 * after 0.2 seconds. One second later OnEnd freezes that enemy for about 5 seconds, places an ice
 * effect and may raise the enemy's crit-damage multiplier. The frozen EnemyModel and ice object
 * are kept in fields so StartFreeze can drop the ice if the target changes. When the timer runs
 * out, StartFreeze unfreezes whichever enemy is current.
 */
using UnityEngine;
using System.Collections;

public class FreezeBeam : Skill
{
    Coroutine freezeCoroutine;
    /// <summary>
    /// Remaining freeze in seconds, reduced by 0.1 on each StartFreeze tick.
    /// </summary>
    float freezeTime = 5f;
    EnemyModel enemyModel;
    GameObject iceGo;

    static int animationHash = Animator.StringToHash("Base Layer.CrossArms");

    protected override void OnActiveProcess(EnemyModel enemy)
    {
        heroController.stateEventHandle.RegisterOnStateBegin(animationHash, new SampleMecanimEventHandler.Callback(OnBegin));
        heroController.isUseSkill = true;
        heroController.animator.SetTrigger("isCrossArms");
    }

    void OnBegin()
    {
        Invoke("Shoot", 0.2f);
    }

    void Shoot()
    {
        if (Main.instance.currentEnemy != null)
        {
            GameObject goFire = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName), Main.instance.currentEnemy.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(goFire, 2f);
            MasterAudio.PlaySound("sfx_laser_beam");
        }

        // OnDoActive and the OnEnd schedule run even when there is no enemy, so the callback is
        // still unregistered and isUseSkill cleared.
        OnDoActive();
        Invoke("OnEnd", 1f);
    }

    void OnEnd()
    {
        if (Main.instance.currentEnemy != null)
        {
            enemyModel = Main.instance.currentEnemy.enemyModel;

            // Recasting replaces the existing ice effect instead of stacking a second one.
            if (iceGo != null)
            {
                Destroy(iceGo);
            }

            iceGo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy"), Main.instance.currentEnemy.transform.position, Main.instance.currentEnemy.transform.rotation);

            freezeTime = 5;
            Main.instance.currentEnemy.isFreeze = true;
            MasterAudio.PlaySound("sfx_ice");

            float chance = 0;
            if (skillModel.value >= Main.instance.currentEnemy.enemyModel.level)
            {
                chance = 100;
            }
            else
            {
                // Example: value 2 against level 4 gives 60 - 20 = 40; at value 4 or more the
                // chance is 100.
                chance = 60 - (Main.instance.currentEnemy.enemyModel.level - (float)skillModel.value) * 10;
            }
            float rand = AbUtilRand.RandRange(0, 100);
            if (rand <= chance)
            {
                // Adds 1.5 to the enemy's xCriDmg on success. StartFreeze later sets it back to
                // exactly 1, whatever it was before.
                Main.instance.currentEnemy.enemyModel.xCriDmg += 1.5;
            }

            // Stops the previous freeze coroutine, so recasting restarts the 5-second timer rather
            // than running two timers.
            if (freezeCoroutine != null)
            {
                StopCoroutine(freezeCoroutine);
            }
            freezeCoroutine = StartCoroutine(StartFreeze());
            Main.instance.currentEnemy.animator.SetTrigger("isFreeze");
        }

        heroController.stateEventHandle.UnRegisterOnStateBegin(animationHash, new SampleMecanimEventHandler.Callback(OnBegin));
        heroController.isUseSkill = false;
    }

    IEnumerator StartFreeze()
    {
        while (freezeTime > 0)
        {
            if (Main.instance.currentEnemy != null)
            {
                if (enemyModel != Main.instance.currentEnemy.enemyModel)
                {
                    Destroy(iceGo);
                }
            }

            freezeTime -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        if (iceGo != null)
        {
            Destroy(iceGo);
        }

        // Unfreezing applies to the current enemy at that moment, which may differ from the enemy
        // that was frozen.
        if (Main.instance.currentEnemy != null)
        {
            Main.instance.currentEnemy.isFreeze = false;
            Main.instance.currentEnemy.enemyModel.xCriDmg = 1;
            Main.instance.currentEnemy.animator.SetTrigger("isIdle");
        }
    }

    public override float GetActiveTime()
    {
        return 2f;
    }
}
