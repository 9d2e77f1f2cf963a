/*
 * Fires a minigun burst each time the cooldown completes: OnCoolDownProcess sets isUseSkill,
 * triggers the fire animation and calls OpenFire, which spreads damage over ten hits in two
 * seconds through HitEnemy. OnEndOpenFire clears isUseSkill and restarts the cooldown two seconds
 * later, and since OnInitProcess starts the first cooldown, the cycle repeats.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Minigun : Skill
{
    public GameObject fxBullet;

    protected override void OnInitProcess()
    {
        StartCoolDown();
    }

    protected override void OnCoolDownProcess(EnemyModel enemy)
    {
        heroController.isUseSkill = true;
        heroController.animator.SetTrigger("isOpenFire");
        OpenFire();
    }

    private void OpenFire()
    {
        float time = 2;
        // time cancels out, so this is dps * 7 * value; e.g. value 3 gives 21 times dps, dealt as
        // ten hits of 2.1 dps.
        double dmg = heroModel.dps * (7 * time * (skillModel.value / time));


        StartCoroutine(HitEnemy(10, dmg, 2));

        GameObject fxGo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName),
            heroController.fxAttackSpawnPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);

        Invoke("OnEndOpenFire", 2f);
        Destroy(fxGo, 2f);
    }

    IEnumerator HitEnemy(int hit, double allDamage, float second)
    {
        int hitCount = 0;
        while (hitCount < hit)
        {
            if (Main.instance.currentEnemy != null && fxBullet != null)
            {
                GameObject bulletGo = (GameObject)Instantiate(fxBullet,
                    heroController.fxAttackSpawnPos.transform.position, heroController.fxAttackSpawnPos.transform.rotation);
                // Bullets land within half a unit either side of the enemy on x and within 0.7 of
                // the spawn height on y; they are only visual, as damage below is dealt even when
                // none is drawn.
                Vector3 targetPos = Main.instance.currentEnemy.transform.position + Vector3.right * (Random.Range(0f, 1f) - 0.5f);
                targetPos.y = heroController.fxAttackSpawnPos.transform.position.y + (Random.Range(0f, 1.4f) - 0.7f);
                bulletGo.transform.DOMove(targetPos, 0.2f).SetEase(Ease.InQuad);
                Destroy(bulletGo, 0.2f);
            }

            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel);
            MasterAudio.PlaySound("sfx_maleeHitLight");

            hitCount++;
            // Waits second/hit between hits, 0.2 s for ten hits over two seconds.
            yield return new WaitForSeconds(second / hit);
        }
    }

    private void OnEndOpenFire()
    {
        heroController.isUseSkill = false;
        StartCoolDown();
    }
}
