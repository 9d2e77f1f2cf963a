using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base of the hero skill scripts. Main reaches a skill through the OnTap, OnEnemyAppear,
/// OnEnemyDie and OnActive messages; subclasses override the hooks.
/// </summary>
public class Skill : MonoBehaviour
{
    public SkillModel skillModel;
    public HeroModel heroModel;
    public TapCharacterController heroController;
    public bool isWaitToActive;
    // DateTime binary of the last OnDoActive, -1 until the skill is first used.
    public long lastTimeDoActive = -1;

    public delegate void SkillEvent();
    public event SkillEvent DoActive;

    public void Init(SkillModel skillModel, HeroModel heroModel)
    {
        this.skillModel = skillModel;
        this.heroModel = heroModel;

        // The controller of the hero that owns the skill: the player's hero or one of the allies.
        if (Main.instance.playerHeroEntry.heroModel == heroModel)
        {
            heroController = Main.instance.playerHeroEntry.heroController;
        }
        else
        {
            HeroEntry heroEntry = Main.instance.listHeroEntry.Find(x => x.heroModel == heroModel);
            if (heroEntry != null)
            {
                heroController = heroEntry.heroController;
            }
        }

        OnInitProcess();
        OnAddPassiveProcess();
    }

    /// <summary>
    /// Called after a level-up: the previous level's bonus is taken off and the new one added.
    /// </summary>
    public void UpdateSkillModel(SkillModel skillModel)
    {
        this.skillModel = skillModel;

        OnRemovePassiveProcess();
        OnAddPassiveProcess();
    }

    private EnemyModel GetCurrentEnemyModel()
    {
        if (Main.instance.currentEnemy != null)
        {
            return Main.instance.currentEnemy.enemyModel;
        }
        return null;
    }

    void OnTap()
    {
        OnTapProcess(GetCurrentEnemyModel());
    }

    void OnEnemyAppear()
    {
        OnEnemyAppearProcess();
    }

    void OnEnemyDie()
    {
        OnEnemyDieProcess();
    }

    void OnActive()
    {
        isWaitToActive = true;
        OnActiveProcess(GetCurrentEnemyModel());
    }

    /// <summary>
    /// The effect has begun: ends the wait and raises DoActive, which starts the button's countdown.
    /// </summary>
    protected void OnDoActive()
    {
        isWaitToActive = false;
        lastTimeDoActive = DateTime.Now.ToBinary();
        skillModel.lastActiveTime = lastTimeDoActive;

        if (DoActive != null)
        {
            DoActive();
        }
    }

    /// <summary>
    /// Fires OnCoolDownProcess once the cooldown has run and an enemy is there for a free hero.
    /// </summary>
    protected void StartCoolDown()
    {
        skillModel.lastActiveTime = DateTime.Now.ToBinary();
        StartCoroutine(WaitForCoolDown());
    }

    private IEnumerator WaitForCoolDown()
    {
        // Measured in real time from skillModel.lastActiveTime each frame, so UltraTimer setting it
        // back ends the wait at once.
        while ((DateTime.Now - DateTime.FromBinary(skillModel.lastActiveTime)).TotalSeconds < GetCoolDownTime())
        {
            yield return null;
        }

        while (Main.instance.currentEnemy == null || heroController.isUseSkill)
        {
            yield return null;
        }

        OnCoolDownProcess(Main.instance.currentEnemy.enemyModel);
    }

    private double GetCoolDownTime()
    {
        // Cut by the hero's percentage reduction, e.g. 300 s with xReduceCoolDown 20 gives 240 s.
        return skillModel.coolDownTime * (100d - heroModel.xReduceCoolDown) / 100d;
    }

    public virtual float GetActiveTime()
    {
        return 1.0f;
    }

    protected virtual void OnInitProcess()
    {
    }

    protected virtual void OnActiveProcess(EnemyModel enemy)
    {
    }

    protected virtual void OnCoolDownProcess(EnemyModel enemy)
    {
    }

    protected virtual void OnTapProcess(EnemyModel enemy)
    {
    }

    protected virtual void OnEnemyAppearProcess()
    {
    }

    protected virtual void OnEnemyDieProcess()
    {
    }

    protected virtual void OnAddPassiveProcess()
    {
    }

    protected virtual void OnRemovePassiveProcess()
    {
    }

    protected virtual void OnRemoveRemainPassiveProcess()
    {
    }
}
