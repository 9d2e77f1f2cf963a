/*
 * Throws a grenade as an active skill: activation registers OnBeginThrow for the throw animation
 * state and fires its trigger, the grenade effect is then tweened in an arc toward the enemy, and
 * one second later OnEndThrowGrenade unregisters the callback, deals the damage and clears
 * isUseSkill.
 */
using DG.Tweening;
using UnityEngine;

public class HandGrenade : Skill
{
    static int throwHash = Animator.StringToHash("Base Layer.ThrowGrenade");

    protected override void OnActiveProcess(EnemyModel enemy)
    {
        heroController.stateEventHandle.RegisterOnStateBegin(throwHash, OnBeginThrow);
        heroController.isUseSkill = true;
        heroController.animator.SetTrigger("isThrowGrenade");
    }

    private void OnBeginThrow()
    {
        OnDoActive();
        MasterAudio.PlaySound("sfx_grenade_pin");
        Invoke("ThrowGrenade", 0);
    }

    private void ThrowGrenade()
    {

        GameObject fxGo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName),
            heroController.fxAttackSpawnPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
        Destroy(fxGo, 2f);

        Sequence mySequence = DOTween.Sequence();
        if (Main.instance.currentEnemy != null)
        {
            mySequence.Append(fxGo.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 1f));
            // Arc: the grenade rises 15 units above the enemy height in the first half-second with
            // OutQuad, then falls back in the second half while X moves over the full second.
            mySequence.Insert(0f, fxGo.transform.DOMoveY(Main.instance.currentEnemy.transform.position.y + 15f, 0.5f).SetEase(Ease.OutQuad));
            mySequence.Insert(0.5f, fxGo.transform.DOMoveY(Main.instance.currentEnemy.transform.position.y, 0.5f).SetEase(Ease.InQuad));
        }
        Invoke("OnEndThrowGrenade", 1f);
    }

    void OnEndThrowGrenade()
    {
        heroController.stateEventHandle.UnRegisterOnStateBegin(throwHash, OnBeginThrow);
        double chance = 0;
        // A ClusterGrenade entry in the skill list passes its value as the third DoDamage
        // argument; without one that argument stays 0.
        Skill cluster = Main.instance.listSkill.Find(x => { return x.skillModel.scriptName.Equals("ClusterGrenade"); });
        if (cluster != null)
        {
            chance = cluster.skillModel.value;
        }

        MasterAudio.PlaySound("sfx_boom");


        // Damage is dps times 10 plus value/100, e.g. value 200 gives 12 times dps.
        double dmg = heroModel.dps * (10 + skillModel.value / 100);
        if (Main.instance.currentEnemy != null)
        {
            // Explosion appears offset 5 up and -5 on z from the enemy; no enemy means no damage,
            // but isUseSkill is still cleared below.
            GameObject fxExplo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy"),
                Main.instance.currentEnemy.transform.position + new Vector3(0f, 5f, -5f), heroController.fxAttackSpawnPos.transform.rotation);
            Destroy(fxExplo, 2f);

            Main.instance.DoDamage(dmg, heroModel, chance);
        }

        heroController.isUseSkill = false;
    }

    public override float GetActiveTime()
    {
        return 2;
    }
}
