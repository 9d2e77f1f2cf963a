/*
 * Throws a cooldown-driven grenade. Each cooldown expiry registers OnBeginThrow for the
 * ThrowGrenade animation state and triggers it. The throw rolls a level-based chance to add 5
 * seconds to the boss-fight countdown, then arcs a grenade to the enemy. On impact at 1 second it
 * deals four hits. OnEndThrowGrenade unregisters the callback, clears isUseSkill and restarts the
 * cooldown 2 seconds after the throw.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FlashGrenade : Skill
{
    static int throwHash = Animator.StringToHash("Base Layer.ThrowGrenade");

    protected override void OnInitProcess()
    {
        StartCoolDown();
    }

    protected override void OnCoolDownProcess(EnemyModel enemy)
    {
        heroController.stateEventHandle.RegisterOnStateBegin(throwHash, new SampleMecanimEventHandler.Callback(OnBeginThrow));
        heroController.isUseSkill = true;
        heroController.animator.SetTrigger("isThrowGrenade");
    }

    void OnBeginThrow()
    {
        MasterAudio.PlaySound("sfx_grenade_pin");
        Invoke("ThrowGrenade", 0f);
    }

    private void ThrowGrenade()
    {
        if (Main.instance.currentEnemy != null)
        {
            float chance = 0;
            // If value is at least the enemy level, the chance is 100. Otherwise, for example,
            // value 4 against level 6 gives 60 - 20 = 40.
            if (skillModel.value >= Main.instance.currentEnemy.enemyModel.level)
            {
                chance = 100;
            }
            else
            {
                chance = 60 - (Main.instance.currentEnemy.enemyModel.level - (float)skillModel.value) * 10;
            }
            float rand = AbUtilRand.RandRange(0, 100);
            // On success, the boss-fight countdown gains 5 through the game widget.
            if(rand <= chance)
            {
                Main.instance.gameWidget.AddCountDownBossFightTime(5);
            }

            GameObject goFire = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName), heroController.fxAttackSpawnPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(goFire, 2f);
            Sequence s = DOTween.Sequence();
            // The x move takes the full second, while y rises to 15 above the enemy in the first
            // 0.5 seconds and falls back in the next 0.5 seconds. This gives an arc that lands
            // when StartHitEnemy runs.
            s.Append(goFire.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 1f));
            s.Insert(0, goFire.transform.DOMoveY(Main.instance.currentEnemy.transform.position.y + 15, 0.5f).SetEase(Ease.OutQuad));
            s.Insert(0.5f, goFire.transform.DOMoveY(Main.instance.currentEnemy.transform.position.y, 0.5f).SetEase(Ease.InQuad));
            Invoke("StartHitEnemy", 1f);
        }
        // Scheduled even with no enemy, so isUseSkill is always cleared and the cooldown restarts.
        Invoke("OnEndThrowGrenade", 2f);
    }

    private void StartHitEnemy()
    {
        if (Main.instance.currentEnemy != null)
        {
            MasterAudio.PlaySound("sfx_boom");
            GameObject fx = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy"), Main.instance.currentEnemy.transform.position + new Vector3(0, 5, -5), heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fx, 2f);

            // Example: dps 100 gives 300 total, as four hits of 75 spaced 0.2 seconds apart.
            double damage = heroModel.dps * 3;
            StartCoroutine(HitEnemy(4, damage, 0.8f));
        }
    }

    private IEnumerator HitEnemy(int hit, double allDamage, float second)
    {
        int hitCount = 0;
        while (hitCount < hit)
        {
            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel, 0);
            hitCount++;
            yield return new WaitForSeconds(second / hit);
        }
    }

    private void OnEndThrowGrenade()
    {
        heroController.stateEventHandle.UnRegisterOnStateBegin(throwHash, new SampleMecanimEventHandler.Callback(OnBeginThrow));
        heroController.isUseSkill = false;
        StartCoolDown();
    }
}
