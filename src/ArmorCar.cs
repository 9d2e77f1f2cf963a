/*
 * Runs a cooldown-driven vehicle cannon. Each cooldown expiry plays a cannon sound, fires a
 * projectile at the current enemy, and after 0.5 seconds deals a burst split into ten hits. The
 * hits get extra crit chance when CoaxialHMG is among Main's skills. Two seconds after firing,
 * OnEndFire clears isUseSkill and restarts the cooldown.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class ArmorCar : Skill
{
    public Vehicle vehicle;

    protected override void OnInitProcess()
    {
        StartCoolDown();
    }

    protected override void OnCoolDownProcess(EnemyModel enemy)
    {
        heroController.isUseSkill = true;
        OnBeginFire();
    }

    void OnBeginFire()
    {
        MasterAudio.PlaySound("sfx_cannon");
        Invoke("Fire", 0f);
    }

    private void Fire()
    {
        if (Main.instance.currentEnemy != null)
        {
            Animator anim = vehicle.GetComponent<Animator>();
            anim.SetTrigger("isFire");

            GameObject goFire = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName), vehicle.vehicleAttackPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(goFire, 2f);
            Sequence s = DOTween.Sequence();
            // The projectile travels only along x and takes 0.5 seconds, matching the
            // StartHitEnemy delay.
            s.Append(goFire.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 0.5f));
            Invoke("StartHitEnemy", 0.5f);
        }
        // Scheduled even with no enemy, so isUseSkill is always cleared and the cooldown restarts.
        Invoke("OnEndFire", 2f);
    }

    private void StartHitEnemy()
    {
        if (Main.instance.currentEnemy != null)
        {
            MasterAudio.PlaySound("sfx_boom");
            GameObject fx = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy"), Main.instance.currentEnemy.transform.position + new Vector3(0, 5, -5), heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fx, 2f);

            float time = 2f;
            // The time factor cancels out, leaving dps * 7 * value. Example: dps 50 and value 3
            // give 1050, dealt as ten hits of 105.
            double damage = heroModel.dps * (7f * time * (skillModel.value / time));
            StartCoroutine(HitEnemy(10, damage, 1.5f));
        }
    }

    private IEnumerator HitEnemy(int hit, double allDamage, float second)
    {
        double exCriChance = 0;
        // CoaxialHMG's skill value is passed to every tick as extra crit chance; without that
        // skill the extra chance stays 0.
        Skill exSkill = Main.instance.listSkill.Find(x => x.skillModel.scriptName.Equals("CoaxialHMG"));
        if (exSkill != null)
        {
            exCriChance = exSkill.skillModel.value;
        }

        int hitCount = 0;
        while (hitCount < hit)
        {
            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel, exCriChance);
            hitCount++;
            // Ten ticks over 1.5 seconds put 0.15 seconds between hits.
            yield return new WaitForSeconds(second / hit);
        }
    }

    private void OnEndFire()
    {
        heroController.isUseSkill = false;
        StartCoolDown();
    }
}
