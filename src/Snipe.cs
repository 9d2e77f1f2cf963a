/*
 * Takes one sniper shot on each completed cooldown: completion registers OnBegin for the snipe
 * animation state and triggers it, and when the state begins SnipeShot spawns a muzzle flash and a
 * projectile tweened to the enemy's x in 0.5 seconds. OnEnd, two seconds after the shot,
 * unregisters the callback, clears isUseSkill and restarts the cooldown that init first started.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Snipe : Skill
{
    static int snipeHash = Animator.StringToHash("Base Layer.Snipe");

    protected override void OnInitProcess()
    {
        StartCoolDown();
    }

    protected override void OnCoolDownProcess(EnemyModel enemy)
    {
        heroController.stateEventHandle.RegisterOnStateBegin(snipeHash, OnBegin);
        heroController.isUseSkill = true;
        heroController.animator.SetTrigger("isSnipe");
    }

    private void OnBegin()
    {
        Invoke("SnipeShot", 0);
    }

    private void SnipeShot()
    {
        if (Main.instance.currentEnemy != null)
        {
            GameObject fxFire = (GameObject)Instantiate(heroController.fxAttack, heroController.fxAttackSpawnPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fxFire, 0.5f);

            GameObject fxGo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName),
            heroController.fxAttackSpawnPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fxGo, 1f);

            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(fxGo.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 0.5f));

            float time = 2;

            // time cancels, so one shot deals dps * 7 * value.
            double dmg = heroModel.dps * (7 * time * (skillModel.value / time));
            // A single hit means all damage lands at once when the shot fires, not when the
            // projectile arrives; the 0.5 s wait only delays the coroutine's end.
            StartCoroutine(HitEnemy(1, dmg, 0.5f));
        }
        // Scheduled whether or not an enemy exists, so the cooldown always restarts.
        Invoke("OnEnd", 2f);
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
        heroController.stateEventHandle.UnRegisterOnStateBegin(snipeHash, OnBegin);
        heroController.isUseSkill = false;
        StartCoolDown();
    }
}
