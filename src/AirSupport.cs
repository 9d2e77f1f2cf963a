/*
 * Runs an activated vehicle strike. The skill fires a projectile at the current enemy and deals a
 * burst split into ten hits. Two seconds later, if a NapalmStrike skill is in Main's skill list,
 * it sets that enemy on fire. The burned EnemyModel and its flame effect are kept in fields so
 * StartBurn can remove the flames if the target changes and later clear dot on that model. Ending
 * clears isUseSkill but, unlike the cooldown-driven vehicle skills, does not restart a cooldown.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;

public class AirSupport : Skill
{
    public Vehicle vehicle;
    /// <summary>
    /// Counts remaining burn ticks of one second each.
    /// </summary>
    float burnTime = 10f;
    /// <summary>
    /// Kept so a recast can stop the previous burn before starting a new one.
    /// </summary>
    Coroutine burnCoroutine;
    EnemyModel enemyModel;
    GameObject fireGo;

    protected override void OnActiveProcess(EnemyModel enemy)
    {
        heroController.isUseSkill = true;
        OnBeginFire();
    }

    void OnBeginFire()
    {
        MasterAudio.PlaySound("sfx_cannon");
        // Fire is scheduled with no delay, and OnDoActive is called in this frame right after.
        Invoke("Fire", 0f);
        OnDoActive();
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
            s.Append(goFire.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 0.5f));
            Invoke("StartHitEnemy", 0.5f);
        }

        // OnEndFire is scheduled even when no enemy is present, so isUseSkill is still cleared.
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
            // The time factor cancels out, leaving dps * 7 * value. Example: dps 100 and value 2
            // give 1400, dealt as ten hits of 140, 0.15 seconds apart.
            double damage = heroModel.dps * (7f * time * (skillModel.value / time));
            StartCoroutine(HitEnemy(10, damage, 1.5f));
        }
    }

    private IEnumerator HitEnemy(int hit, double allDamage, float second)
    {
        double exCriChance = 0;
        int hitCount = 0;
        while (hitCount < hit)
        {
            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel, exCriChance);
            hitCount++;
            yield return new WaitForSeconds(second / hit);
        }
    }

    private void OnEndFire()
    {
        // Burning needs NapalmStrike to be in the skill list, and its value becomes the enemy's
        // dot.
        Skill findSkill = Main.instance.listSkill.Find(x => x.skillModel.scriptName.Equals("NapalmStrike"));
        if (findSkill != null && Main.instance.currentEnemy != null)
        {
            enemyModel = Main.instance.currentEnemy.enemyModel;

            if (fireGo != null)
            {
                Destroy(fireGo);
            }

            fireGo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_Fire_Enemy"), Main.instance.currentEnemy.transform.position + new Vector3(0, 0.75f, 0), Main.instance.currentEnemy.transform.rotation);
            Main.instance.currentEnemy.enemyModel.dot = findSkill.skillModel.value;
            // Recasting resets the burn to 10 ticks, and the earlier StartBurn coroutine is stopped.
            burnTime = 10;
            if (burnCoroutine != null)
            {
                StopCoroutine(burnCoroutine);
            }
            burnCoroutine = StartCoroutine(StartBurn());
        }
        heroController.isUseSkill = false;
    }

    IEnumerator StartBurn()
    {
        while (burnTime > 0)
        {
            burnTime -= 1;

            if (Main.instance.currentEnemy != null)
            {
                // If the target switched or vanished, only the flame effect is removed; the
                // countdown keeps running until it reaches zero.
                if (enemyModel != Main.instance.currentEnemy.enemyModel)
                {
                    Destroy(fireGo);
                }
            }
            else
            {
                Destroy(fireGo);
            }

            yield return new WaitForSeconds(1);
        }

        if (fireGo != null)
        {
            Destroy(fireGo);
        }

        if (enemyModel != null)
        {
            // Clears dot on the burned enemy, even when the target has changed since.
            enemyModel.dot = 0;
        }
    }
}
