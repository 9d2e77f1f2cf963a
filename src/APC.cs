/*
 * Runs a cooldown-driven vehicle cannon attack. Init starts the cooldown, and each time it expires
 * the skill fires a projectile from the vehicle at the current enemy. After 0.5 seconds a hit
 * deals damage split into ten ticks. Two seconds after firing, OnEndFire clears isUseSkill and
 * restarts the cooldown.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class APC : Skill
{
    public Vehicle vehicle;

    protected override void OnInitProcess()
    {
        StartCoolDown();
    }

    protected override void OnCoolDownProcess(EnemyModel enemy)
    {
        heroController.isUseSkill = true;
        MasterAudio.PlaySound("sfx_cannon");
        Fire();
    }

    private void Fire()
    {
        Animator anim = vehicle.GetComponent<Animator>();
        anim.SetTrigger("isFire");

        GameObject goFire = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName), vehicle.vehicleAttackPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
        Destroy(goFire, 2f);
        Sequence s = DOTween.Sequence();
        // The projectile moves only along x and reaches the enemy's x in 0.5 seconds, the same
        // delay as the StartHitEnemy Invoke below.
        s.Append(goFire.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 0.5f));
        Invoke("StartHitEnemy", 0.5f);
        Invoke("OnEndFire", 2f);
    }

    private void StartHitEnemy()
    {
        if (Main.instance.currentEnemy != null)
        {
            MasterAudio.PlaySound("sfx_boom");
            GameObject fx = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy"), Main.instance.currentEnemy.transform.position + new Vector3(0, 5, -5), heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fx, 2f);

            // Example: with dps 100 and value 100, the total is 100 * (2.5 + 1) = 350, dealt as
            // ten hits of 35.
            double damage = heroModel.dps * (2.5 + (skillModel.value / 100));
            StartCoroutine(HitEnemy(10, damage, 1.5f));
        }
    }

    private IEnumerator HitEnemy(int hit, double allDamage, float second)
    {
        double exCriChance = 0;
        int hitCount = 0;
        while (hitCount < hit)
        {
            // Each tick deals an equal share, and ticks are second / hit apart: 1.5 / 10 = 0.15
            // seconds here, with no extra crit chance.
            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel, exCriChance);
            hitCount++;
            yield return new WaitForSeconds(second / hit);
        }
    }

    private void OnEndFire()
    {
        heroController.isUseSkill = false;
        StartCoolDown();
    }
}
