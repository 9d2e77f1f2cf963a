/*
 * Runs an activated 15-second gold bonus. While active, each tap on an enemy spawns one coin worth
 * a percentage of that enemy's goldDrop.
 */
using UnityEngine;
using System.Collections;

public class CrippleShot : Skill
{
    bool isActive;

    Coroutine countDownCoroutine;
    float countDownTime;

    protected override void OnActiveProcess(EnemyModel enemy)
    {
        // Reactivating resets the window to 15 seconds and stops the old countdown first, so two
        // countdowns never clear isActive early.
        countDownTime = 15;
        if (countDownCoroutine != null)
        {
            StopCoroutine(countDownCoroutine);
        }

        countDownCoroutine = StartCoroutine(StartCountDown());
        isActive = true;
        OnDoActive();
    }

    private IEnumerator StartCountDown()
    {
        while (countDownTime > 0)
        {
            // Counts down in 0.5-second steps, so 15 seconds takes 30 steps before isActive turns
            // false.
            countDownTime -= 0.5f;
            yield return new WaitForSeconds(0.5f);
        }
        isActive = false;
    }

    protected override void OnTapProcess(EnemyModel enemy)
    {
        if(isActive && Main.instance.currentEnemy != null)
        {
            // Example: value 100 makes the coin worth the enemy's full goldDrop.
            Main.instance.SpawnGoldCoinWithCoinCount(Main.instance.currentEnemy.enemyModel.goldDrop * (skillModel.value / 100), 1);
        }
    }

    public override float GetActiveTime()
    {
        return 15f;
    }
}
