/*
 * Fires a beam as an active skill: activation sets isUseSkill and triggers the fire animation,
 * ShootRay runs half a second later to start ten hits over 1.5 seconds and spawn the beam effect,
 * and StartIdle after the active time clears isUseSkill and sets the animator to idle. Damage here
 * is based on heroModel.dpt.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class OpenFire : Skill
{

    public GameObject fxBullet;


    protected override void OnActiveProcess(EnemyModel enemy)
    {
        heroController.isUseSkill = true;
        StartOpenFire();
    }

    private void StartOpenFire()
    {
        heroController.animator.SetTrigger("isOpenFire");
        Invoke("ShootRay", 0.5f);
    }

    void ShootRay()
    {
        float time = GetActiveTime();
        // time cancels, so this is dpt * 7 * value whatever GetActiveTime returns.
        double dmg = heroModel.dpt * (7 * time * (skillModel.value / time));

        StartCoroutine(HitEnemy(10, dmg, 1.5f));

        GameObject fx = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_" + skillModel.scriptName),
            heroController.fxBeamSpawnPos.transform.position, heroController.fxBeamSpawnPos.transform.rotation);

        // Notifies the base class only when the shot starts, half a second after activation.
        OnDoActive();
        Destroy(fx, GetActiveTime());
        // Beam effect and skill state end two seconds after the shot, after the last hit, which
        // falls within 1.5 s.
        Invoke("StartIdle", GetActiveTime());
    }

    public override float GetActiveTime()
    {
        return 2;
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

                float xRange = 5;
                // Bullet targets scatter 0.4 to 14 units above the enemy and up to 2.5 either side
                // on x.
                Vector3 targetPos = Main.instance.currentEnemy.transform.position + Vector3.up * Random.Range(0.4f, 14f) + Vector3.right * (Random.Range(0f, xRange) - xRange / 2);
                bulletGo.transform.DOMove(targetPos, 0.2f).SetEase(Ease.InQuad);

                Destroy(bulletGo, 0.2f);
                Debug.Log("spawn ");
            }

            double damage = allDamage / hit;
            Main.instance.DoDamage(damage, heroModel);
            MasterAudio.PlaySound("sfx_maleeHitLight");

            hitCount++;
            yield return new WaitForSeconds(second / hit);
        }
    }

    void StartIdle()
    {
        heroController.isUseSkill = false;
        heroController.animator.SetTrigger("isIdle");
    }
}
