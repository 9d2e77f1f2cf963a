/*
 * Calls a satellite strike on each completed cooldown: completion registers OnBegin for the
 * cross-arms animation state and triggers it, OnBegin plays the laser sound, and half a second
 * later Shoot spawns the impact effect on the enemy and deals dps * 7 * value over ten hits in 1.5
 * seconds. OnEnd, a second after Shoot, unregisters the callback, clears isUseSkill and restarts
 * the cooldown.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class SatelliteCannon : Skill
{
    public Vehicle vehicle;

    static int animationHash = Animator.StringToHash("Base Layer.CrossArms");

    protected override void OnInitProcess()
    {
        StartCoolDown();
    }

    protected override void OnCoolDownProcess(EnemyModel enemy)
    {
        heroController.stateEventHandle.RegisterOnStateBegin(animationHash, OnBegin);
        heroController.isUseSkill = true;
        heroController.animator.SetTrigger("isCrossArms");
    }

    private void OnBegin()
    {
        MasterAudio.PlaySound("sfx_laser_beam");
        Invoke("Shoot", 0.5f);
    }

    private void Shoot()
    {
        if (Main.instance.currentEnemy != null)
        {
            GameObject fxExplo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy"),
                Main.instance.currentEnemy.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fxExplo, 2f);

            float time = 2;

            double dmg = heroModel.dps * (7 * time * (skillModel.value / time));
            StartCoroutine(HitEnemy(10, dmg, 1.5f));
        }
        // Scheduled with or without an enemy so the cooldown restarts; hits spaced 0.15 s apart
        // span 1.35 s, so the last ones land after OnEnd.
        Invoke("OnEnd", 1f);
    }

    IEnumerator HitEnemy(int hit, double allDamage, float second)
    {
        MasterAudio.PlaySound("sfx_boom");
        int hitCount = 0;
        while (hitCount < hit)
        {

            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel);
            MasterAudio.PlaySound("sfx_beamHit");

            hitCount++;
            yield return new WaitForSeconds(second / hit);
        }
    }

    private void OnEnd()
    {
        heroController.stateEventHandle.UnRegisterOnStateBegin(animationHash, OnBegin);
        heroController.isUseSkill = false;
        StartCoolDown();
    }
}
