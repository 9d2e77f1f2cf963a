/*
 * When an enemy appears, rolls a level-based chance to mark it; on success a spark effect is
 * spawned above the enemy and that enemy's criChance rises by 10. StartSpark then polls every
 * frame until the marked enemy model stops being the current one, and only then destroys the
 * spark.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class HEShell : Skill
{
    EnemyModel enemyModel;
    GameObject sparkGo;


    protected override void OnEnemyAppearProcess()
    {
        if (Main.instance.currentEnemy == null)
        {
            return;
        }

        // value theo level skill
        float chance = 0;
        // Chance is 100 once the skill value reaches the enemy level, otherwise 60 minus 10 per
        // level of gap, e.g. value 3 against level 5 gives 40.
        if (skillModel.value >= Main.instance.currentEnemy.enemyModel.level)
        {
            chance = 100;
        }
        else
        {
            chance = 60 - (Main.instance.currentEnemy.enemyModel.level - (float)skillModel.value) * 10;
        }

        float random = AbUtilRand.RandRange(0f, 100f);
        if (random <= chance)
        {
            enemyModel = Main.instance.currentEnemy.enemyModel;
            if (sparkGo != null)
            {
                Destroy(sparkGo);
            }
            sparkGo = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/Skill_Spark_Enemy"), Main.instance.currentEnemy.transform.position + new Vector3(0, 0.75f, 0), Main.instance.currentEnemy.transform.rotation);

            Main.instance.currentEnemy.enemyModel.criChance += 10;

            StartCoroutine(StartSpark());
        }
    }

    IEnumerator StartSpark()
    {

        while (Main.instance.currentEnemy != null && enemyModel == Main.instance.currentEnemy.enemyModel)
        {
            yield return null;
        }

        if (sparkGo != null)
        {
            Destroy(sparkGo);
        }
    }
}
