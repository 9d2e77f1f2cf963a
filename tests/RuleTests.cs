/*
 * Rule-level tests grouped by topic, all sharing the Rules helpers. A game is started in battle,
 * and fields on Main, the hero models and the enemy model are set directly to reach a case
 * quickly. One small action (DoDamage, Tap, a click or a timed run) then checks one rule.
 * Rules.Learn and Rules.Hire repeat the steps the hero and skill rows take, so a skill or ally is
 * set up without opening the skill screen. Expected damage is written as a product of the factors
 * involved, so each factor's effect shows.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Steps the rule tests share: a new game in battle, a player's clicks, heroes and skills raised
/// through Main as the hero and skill rows raise them.
/// </summary>
static class Rules
{
    /// <summary>
    /// Half a second is the wait the other tests also give for the first enemy to be in play.
    /// </summary>
    public static Main Start()
    {
        World.Load();
        World.Run(0.5f);
        return Main.instance;
    }

    public static EnemyModel Enemy
    {
        // Read afresh on each access, so after a kill it gives the new enemy's model;
        // C4_ExecutesOnlyBelowAFifthOfHp relies on this to see the replacement.
        get { return Main.instance.currentEnemy.enemyModel; }
    }

    public static bool Shown(string path)
    {
        return Commands.Find(path) != null;
    }

    public static void Click(string path, float wait = 1f)
    {
        // Fails the test, naming the path, if nothing was there to click, then runs for wait
        // seconds (one by default).
        Assert.True(Commands.Click(path), "nothing at " + path);
        World.Run(wait);
    }

    // Kills the current enemy at once, whatever the hero is doing.
    public static void Kill()
    {
        // A null hero takes neither the crit nor the boss factor (see
        // DamageOverTime_TakesNeitherCritNorBossMultiplier), and 1e300 exceeds any HP set here,
        // including Hp's 1e12 default.
        Main.instance.DoDamage(1e300, null, 0, false);
    }

    // Sets the current enemy's HP (of a maximum large enough that no hit kills it by chance).
    public static EnemyModel Hp(double current, double max = 1e12)
    {
        // The maximum is set before the current value; Hp(210, 1000) gives 21%, just above the
        // fifth that C4 and RangerSupport need.
        Enemy.maxHp = max;
        Enemy.currentHp = current;
        return Enemy;
    }

    public static long Ago(double seconds)
    {
        // Models keep times as DateTime.ToBinary longs. Ago(100) is a moment 100 s back, longer
        // than the 25 s Minigun cooldown.
        return DateTime.Now.AddSeconds(-seconds).ToBinary();
    }

    // Unlocks an ally (level 1, as the hero row does) without its own attacks getting in the way.
    public static HeroModel Hire(HeroTag tag)
    {
        HeroModel hero = Main.instance.listHeroEntry.Find(x => x.heroModel.heroTag == tag).heroModel;
        hero.level = 1;
        Main.instance.LevelUpHero(hero);
        hero.dps = 0;
        return hero;
    }

    // Raises a skill one level, as SkillItem.LevelUp does, and gives its script.
    public static Skill Learn(HeroModel hero, string scriptName)
    {
        SkillModel model = hero.listSkillModel.Find(x => x.scriptName == scriptName);
        model.level++;
        // The value is recomputed for the new level before LevelUpSkill applies it.
        model.value = model.GetValueByLevel(model.level);
        Main.instance.LevelUpSkill(model, hero);
        // Found by model reference, since one Skill per learned model is expected however many
        // levels it has. List.Find gives null if there is no match.
        return Main.instance.listSkill.Find(x => x.skillModel == model);
    }
}

public class DamageRules
{
    [Fact]
    public void Crit_MultipliesByHeroCritTeamCritAndEnemyDamage()
    {
        Main main = Rules.Start();
        HeroModel hero = main.playerHeroEntry.heroModel;
        EnemyModel enemy = Rules.Hp(1000);
        enemy.xDamage = 1.5;
        main.teamCriDamage = 3;

        // A criChance of 1000 makes every hit critical, and −1000 makes none, whatever the roll.
        hero.criChance = 1000;
        main.DoDamage(10, hero);
        // 10 × 1.5 enemy xDamage × 2 crit × 3 teamCriDamage = 90, leaving 910.
        Assert.Equal(1000 - 10 * 1.5 * 2 * 3, enemy.currentHp, 6);

        hero.criChance = -1000;
        main.DoDamage(10, hero);
        // Without the crit, only xDamage applies: 910 − 10 × 1.5 = 895.
        Assert.Equal(910 - 10 * 1.5, enemy.currentHp, 6);
    }

    [Fact]
    public void BossMultiplier_OnlyInABossFight()
    {
        Main main = Rules.Start();
        HeroModel hero = main.playerHeroEntry.heroModel;
        hero.criChance = -1000;
        hero.xBossDmg = 4;
        EnemyModel enemy = Rules.Hp(1000);

        main.DoDamage(10, hero);
        // Outside a boss fight xBossDmg is ignored, so 1000 − 10 = 990. With isBossFight it gives
        // 10 × 4 = 40, leaving 950.
        Assert.Equal(990, enemy.currentHp, 6);

        main.isBossFight = true; // the boss itself is not needed for the multiplier
        main.DoDamage(10, hero);
        Assert.Equal(950, enemy.currentHp, 6);
    }

    [Fact]
    public void TeamDamage_MultipliesEveryHit()
    {
        Main main = Rules.Start();
        main.playerHeroEntry.heroModel.criChance = -1000;
        main.teamDamage = 2.5;
        EnemyModel enemy = Rules.Hp(1000);

        main.Tap();
        // A non-critical tap deals the starting 1 times teamDamage, so 1000 − 2.5.
        Assert.Equal(1000 - 2.5, enemy.currentHp, 6);
    }

    [Fact]
    public void DamageOverTime_TakesNeitherCritNorBossMultiplier()
    {
        Main main = Rules.Start();
        EnemyModel enemy = Rules.Hp(1000);
        enemy.criChance = 1000;
        enemy.xDamage = 2;
        main.teamCriDamage = 3;
        main.isBossFight = true;

        // The enemy's criChance, teamCriDamage and the boss flag are all set, yet a null-hero hit
        // takes only xDamage: 10 × 2 = 20, leaving 980.
        main.DoDamage(10, null);
        Assert.Equal(980, enemy.currentHp, 6);
    }
}

public class WaveRules
{
    [Fact]
    public void EachKillRaisesTheWave_ThenTheBossComes()
    {
        Main main = Rules.Start();
        // While no boss is out, each kill must raise the wave by one, from 2 up to maxWaveCount.
        for (int wave = 2; wave <= main.maxWaveCount; wave++)
        {
            Assert.False(main.isBossFight);
            Rules.Kill();
            World.Run(0.5f);
            Assert.Equal(wave, main.waveCount);
        }
        Assert.True(main.isBossFight);
        Assert.True(Rules.Shown("LeaveBossButton"));
        Assert.True(Rules.Shown("BossTime"));
        // The boss has five times an ordinary enemy's HP: 10 × 1.15 × 5 = 57.5.
        Assert.Equal(10 * 1.15 * 5, Rules.Enemy.maxHp, 6);
    }

    [Fact]
    public void BeatingTheBoss_ResetsTheWaveAndRaisesTheBossWave()
    {
        Main main = Rules.Start();
        // Wave 4 means one kill brings the boss. Setting bossWaveCount one short of the last means
        // beating that boss keeps the game on this stage.
        main.waveCount = 4;
        main.bossWaveCount = main.maxBossWaveCount - 1;
        Rules.Kill();
        World.Run(0.5f);
        Assert.True(main.isBossFight);

        Rules.Kill();
        World.Run(0.5f);
        Assert.False(main.isBossFight);
        // After the boss the wave is back to 1, bossWaveCount is at its maximum, the total is 2,
        // the stage index is unchanged and the new enemy is level 2; the labels and boss timer
        // must match.
        Assert.Equal(1, main.waveCount);
        Assert.Equal(main.maxBossWaveCount, main.bossWaveCount);
        Assert.Equal(2, main.totalBossWaveCount);
        Assert.Equal(0, main.stageIndex);
        Assert.Equal(2, Rules.Enemy.level);
        Assert.Equal("2", World.Text("CurStageLabel"));
        Assert.Equal("1 / 5", World.Text("WaveLabel"));
        Assert.False(Rules.Shown("BossTime"));
    }

    [Fact]
    public void BeatingTheLastBoss_ChangesTheStageAfterTheFade()
    {
        Main main = Rules.Start();
        main.waveCount = 4;
        // At the last boss wave the boss has ten times an ordinary enemy's HP: 10 × 1.15 × 10 =
        // 115.
        main.bossWaveCount = main.maxBossWaveCount;
        Rules.Kill();
        World.Run(0.5f);
        Assert.Equal(10 * 1.15 * 10, Rules.Enemy.maxHp, 6);

        Rules.Kill();
        // 1.5 s after the last boss falls the game is changing stage: index 1, the desert label
        // shown, and no enemy while the change runs.
        World.Run(1.5f);
        Assert.Equal(GameplayState.CHANGE_STAGE, main.state);
        Assert.Equal(1, main.stageIndex);
        Assert.Equal("Desert", World.Text("StageLabel"));
        Assert.Null(main.currentEnemy);

        // 1.5 s later battle resumes with a new enemy. The boss wave count is back to 1, and the
        // renderer holds the listGroundMaterial[1] instance itself.
        World.Run(1.5f);
        Assert.Equal(GameplayState.BATTLE, main.state);
        Assert.NotNull(main.currentEnemy);
        Assert.Equal(1, main.bossWaveCount);
        Assert.Same(main.listGroundMaterial[1], main.groundRenderer.material);
    }

    [Fact]
    public void Restart_ShowsTheSavedStagesName()
    {
        Main main = Rules.Start();
        // stageIndex is changed directly and then saved, so the label after the reload can only
        // come from the save.
        main.stageIndex = 1;
        main.SaveGame();

        World.Load(keepSave: true);
        World.Run(0.5f);
        Assert.Equal("Desert", World.Text("StageLabel"));
    }

    [Fact]
    public void CountdownOut_LeavesTheBossUntilFightBoss()
    {
        Main main = Rules.Start();
        // A 1 s boss timer runs out within the 1.5 s run below.
        main.countDownTime = 1;
        main.waveCount = 4;
        Rules.Kill();
        World.Run(0.5f);
        Assert.True(main.isBossFight);

        World.Run(1.5f);
        Assert.True(main.isLeaveBoss);
        Assert.False(main.isBossFight);
        Assert.True(Rules.Shown("FightBossButton"));
        Assert.False(Rules.Shown("LeaveBossButton"));

        // While the boss is left, kills keep the wave at 5 and bring ordinary enemies, until
        // FightBossButton restarts the fight.
        Rules.Kill();
        World.Run(0.5f);
        Assert.Equal(5, main.waveCount);
        Assert.False(main.isBossFight);

        Rules.Click("FightBossButton", 0.5f);
        Assert.True(main.isBossFight);
        Assert.False(main.isLeaveBoss);
        Assert.False(Rules.Shown("FightBossButton"));
    }
}

public class SkillRules
{
    static SkillWidget OpenSkills()
    {
        Rules.Click("SkillTab");
        return Commands.Find("SkillWidget(Clone)").GetComponent<SkillWidget>();
    }

    [Fact]
    public void SkillScreenMarkers_FirstNeedsTheHero_LaterNeedsThePreviousSkill()
    {
        Main main = Rules.Start();
        SkillWidget screen = OpenSkills();
        // 150 gold marks only the first skill row; the second waits for the first to be unlocked.
        main.AddGold(150);
        World.Run(0.1f);
        Assert.True(Rules.Shown("SkillItem(Clone)[0]/New"));
        Assert.False(Rules.Shown("SkillItem(Clone)[1]/New"));

        Rules.Click("SkillItem(Clone)[0]/UnlockButton", 0.1f);
        Assert.False(Rules.Shown("SkillItem(Clone)[0]/New"));
        Assert.True(Rules.Shown("SkillItem(Clone)[1]/New"));

        // While the grenadier is at level 0, its first row stays unmarked however much gold there
        // is; at level 1 the row is marked.
        screen.SelectHero(HeroTag.GRENADIER);
        main.AddGold(1000);
        World.Run(0.1f);
        Assert.False(Rules.Shown("SkillItem(Clone)[0]/New"));
        main.listHeroEntry[0].heroModel.level = 1;
        // AddGold(0) leaves the balance unchanged, but it makes the screen check its markers
        // again.
        main.AddGold(0);
        Assert.True(Rules.Shown("SkillItem(Clone)[0]/New"));
    }

    [Fact]
    public void MenuBadge_FirstNeedsTheHero_LaterNeedsThePreviousSkill()
    {
        Main main = Rules.Start();
        HeroModel hero = main.playerHeroEntry.heroModel;
        main.userData.playerHeroModel.level = 3; // past the early-game rule that forces the badge
        // The skill tab badge follows the same two rules as the rows. With the hero at level 0,
        // 150 gold gives no badge. A learned first skill makes the second available and brings the
        // badge, and so does the hero at level 1 with no skill learned.
        hero.level = 0;
        main.AddGold(150);
        Assert.False(Rules.Shown("SkillTab/New"));

        hero.listSkillModel[0].level = 1;
        main.AddGold(0);
        Assert.True(Rules.Shown("SkillTab/New"));

        hero.listSkillModel[0].level = 0;
        hero.level = 1;
        main.AddGold(0);
        Assert.True(Rules.Shown("SkillTab/New"));
    }

    [Fact]
    public void PassiveLevelUp_SwapsTheBonusWithoutDoubleCounting()
    {
        Main main = Rules.Start();
        HeroModel hero = main.playerHeroEntry.heroModel;
        for (int i = 0; i < 4; i++)
        {
            hero.listSkillModel[i].level = 1; // the skills before Aim, so that it is next in order
        }
        OpenSkills();
        // One million gold, so no row is held back by cost.
        main.AddGold(1e6);
        World.Run(0.1f);

        Rules.Click("SkillItem(Clone)[4]/UnlockButton", 0.1f);
        // Aim adds 2 to the commander's base of 1. Each further level multiplies the bonus by 1.2
        // and replaces the old one: 1 + 2.4, then 1 + 2.88, never 1 + 2 + 2.4.
        Assert.Equal(1 + 2, hero.criChance, 6);
        Rules.Click("SkillItem(Clone)[4]/LevelUpButton", 0.1f);
        Assert.Equal(1 + 2 * 1.2, hero.criChance, 6);
        Rules.Click("SkillItem(Clone)[4]/LevelUpButton", 0.1f);
        Assert.Equal(1 + 2 * 1.2 * 1.2, hero.criChance, 6);
        // Three levels of Aim still leave a single Skill in listSkill.
        Assert.Single(main.listSkill);
    }

    [Fact]
    public void TeamPassives_ChangeTeamDamageAndTeamCritDamage()
    {
        Main main = Rules.Start();
        HeroModel gunner = Rules.Hire(HeroTag.GUNNER);
        Rules.Learn(gunner, "Inspire");
        Rules.Learn(gunner, "Leadership");
        // At level 1, Inspire and Leadership take teamDamage and teamCriDamage to 1.1. At level 2
        // the 0.1 bonus grows by 1.1 to 0.11 and replaces the first, giving 1.11 each.
        Assert.Equal(1.1, main.teamDamage, 6);
        Assert.Equal(1.1, main.teamCriDamage, 6);

        Rules.Learn(gunner, "Inspire");
        Rules.Learn(gunner, "Leadership");
        Assert.Equal(1 + 0.1 * 1.1, main.teamDamage, 6);
        Assert.Equal(1 + 0.1 * 1.1, main.teamCriDamage, 6);
    }

    [Fact]
    public void SaveAndRestart_AddsPassiveBonusesOnce()
    {
        Main main = Rules.Start();
        HeroModel hero = main.playerHeroEntry.heroModel;
        Rules.Learn(hero, "Aim");
        Rules.Learn(hero, "Aim");
        HeroModel gunner = Rules.Hire(HeroTag.GUNNER);
        Rules.Learn(gunner, "BeltFeeder");
        double criChance = hero.criChance;
        main.SaveGame();

        World.Load(keepSave: true);
        World.Run(0.5f);
        // The reload must apply each passive once: criChance equals its value before the save,
        // entry 3's xReduceCoolDown is 5, and there are two Skills, Aim and BeltFeeder.
        Assert.Equal(criChance, Main.instance.playerHeroEntry.heroModel.criChance, 6);
        Assert.Equal(5, Main.instance.listHeroEntry[3].heroModel.xReduceCoolDown, 6);
        Assert.Equal(2, Main.instance.listSkill.Count);
    }
}

public class CooldownRules
{
    // The skill's effect is on the field.
    static bool Fired(string scriptName)
    {
        // Each fired skill leaves an effect object named Skill_ followed by its script name.
        return Rules.Shown("Skill_" + scriptName + "(Clone)");
    }

    [Fact]
    public void CooldownSkill_FiresAfterItsTimeCutByCooldownReduction()
    {
        Main main = Rules.Start();
        HeroModel gunner = Rules.Hire(HeroTag.GUNNER);
        Rules.Learn(gunner, "BeltFeeder");
        Skill minigun = Rules.Learn(gunner, "Minigun");

        // BeltFeeder's cut of 5 makes the 25 s Minigun cooldown 25 × 0.95 = 23.75 s. Backdated 0.3
        // s short of that nothing fires; 0.3 s past it, the skill fires within 0.1 s.
        minigun.skillModel.lastActiveTime = Rules.Ago(25 * 0.95 - 0.3);
        World.Run(0.1f);
        Assert.False(Fired("Minigun"));

        minigun.skillModel.lastActiveTime = Rules.Ago(25 * 0.95 + 0.3);
        World.Run(0.1f);
        Assert.True(Fired("Minigun"));
    }

    [Fact]
    public void UltraTimer_EndsEveryCooldown()
    {
        Main main = Rules.Start();
        Rules.Learn(Rules.Hire(HeroTag.GUNNER), "Minigun");
        // Ultra Timer costs the 10 diamonds given and must end the Minigun cooldown at once, even
        // though the skill was just learned.
        main.AddDiamond(10);
        Rules.Click("SpecialTab");
        Assert.False(Fired("Minigun"));

        Rules.Click("SpecialItem(Clone)[2]/UseButton", 0.1f);
        Assert.True(Fired("Minigun"));
        Assert.Equal(0, main.userData.diamond);
    }

    [Fact]
    public void CooldownSkill_WaitsForAnEnemyAndAFreeHero()
    {
        Main main = Rules.Start();
        Skill minigun = Rules.Learn(Rules.Hire(HeroTag.GUNNER), "Minigun");
        // A hero busy with another skill holds back the ready Minigun.
        minigun.heroController.isUseSkill = true;
        minigun.skillModel.lastActiveTime = Rules.Ago(100);
        World.Run(0.2f);
        Assert.False(Fired("Minigun"));

        minigun.heroController.isUseSkill = false;
        // Straight after a kill there is no enemy, and the skill still waits; once the next enemy
        // is in play, within 0.6 s, it fires.
        Rules.Kill();
        World.Run(0.1f);
        Assert.False(Fired("Minigun"));

        World.Run(0.5f);
        Assert.True(Fired("Minigun"));
    }
}

public class MendRules
{
    // Lets a cooldown skill fire, then kills its target before the attack lands.
    static Skill FiredWithoutEnemy(HeroTag tag, string scriptName)
    {
        Rules.Start();
        Skill skill = Rules.Learn(Rules.Hire(tag), scriptName);
        // Backdated 100 s so the cooldown is over; one 1/30 s frame is then enough to start the
        // skill.
        skill.skillModel.lastActiveTime = Rules.Ago(100);
        World.Run(1f / 30f);
        Assert.True(skill.heroController.isUseSkill);

        // The target dies before the attack lands, and 2.5 s lets the skill finish without it.
        Rules.Kill();
        World.Run(2.5f);
        return skill;
    }

    [Fact]
    public void HandGrenadeWithoutEnemy_EndsTheThrowAndFreesTheHero()
    {
        Main main = Rules.Start();
        Skill grenade = Rules.Learn(Rules.Hire(HeroTag.GRENADIER), "HandGrenade");
        Rules.Kill();
        // Runs OnActive on the skill's object by name, with no enemy in play.
        grenade.SendMessage("OnActive");
        World.Run(2f);
        Assert.False(grenade.heroController.isUseSkill);
    }

    [Fact]
    public void ArmorCarWithoutEnemy_FreesTheHeroAndRestartsItsCooldown()
    {
        Skill car = FiredWithoutEnemy(HeroTag.GUNNER, "ArmorCar");
        Assert.False(car.heroController.isUseSkill);
        // The hero is freed, and lastActiveTime falls within the last 5 s, so the cooldown
        // restarts at the abort; backdating it again lets the car fire.
        Assert.True((DateTime.Now - DateTime.FromBinary(car.skillModel.lastActiveTime)).TotalSeconds < 5);

        car.skillModel.lastActiveTime = Rules.Ago(100);
        World.Run(0.2f);
        Assert.True(Rules.Shown("Skill_ArmorCar(Clone)"));
    }

    [Fact]
    public void FlashGrenadeWithoutEnemy_EndsTheThrowAndFreesTheHero()
    {
        Skill flash = FiredWithoutEnemy(HeroTag.GRENADIER, "FlashGrenade");
        Assert.False(flash.heroController.isUseSkill);
    }

    [Fact]
    public void AdTreasure_OffersItsGoldForAVideo()
    {
        Main main = Rules.Start();
        TreasureModel chest = main.listTreasureModel.Find(x => x.isAd);
        // An ad chest worth 1000 gold is created at once.
        chest.value = 1000;
        main.CreateTreasure(chest);
        World.Run(0.2f);
        Assert.True(Commands.Press("Treasure(Clone)"));
        World.Run(1f);
        Assert.True(Rules.Shown("AdContainer/AdController(Clone)"));
        Assert.Equal("GoldConverter", Commands.Find("AdController(Clone)/RewardSprite").GetComponent<UISprite>().spriteName);
        // The reward can only be received after the watch button is pressed: the watch button then
        // hides and RecieveButton appears.
        Assert.False(Rules.Shown("AdController(Clone)/RecieveButton"));

        Rules.Click("AdController(Clone)/WatchButton", 0.1f);
        Assert.False(Rules.Shown("AdController(Clone)/WatchButton"));
        Assert.True(Rules.Shown("AdController(Clone)/RecieveButton"));
        Rules.Click("AdController(Clone)/RecieveButton", 3f);
        Assert.False(Rules.Shown("AdController(Clone)"));
        // Receiving closes the controller and pays the chest's 1000 gold within 3 s.
        Assert.Equal(1000, main.userData.gold, 6);

        double diamonds = main.userData.diamond;
        // A diamond chest with value 5, shown through the same controller, pays 5 diamonds and no
        // gold.
        main.ShowAdController(new TreasureModel("Gems", TreasureType.DIAMOND, 5, 1, true));
        World.Run(0.2f);
        Rules.Click("AdController(Clone)/WatchButton", 0.1f);
        Rules.Click("AdController(Clone)/RecieveButton", 3f);
        Assert.Equal(diamonds + 5, main.userData.diamond, 6);
        Assert.Equal(1000, main.userData.gold, 6);
    }
}

public class QuestRules
{
    [Fact]
    public void Claim_PaysTheRewardOnce()
    {
        Main main = Rules.Start();
        // Setting current to 1 makes the first daily quest claimable, and its reward is 5
        // diamonds.
        main.listDailyQuest[0].current = 1;
        Rules.Click("AchievementTab");
        Rules.Click("QuestItem(Clone)[0]/ClaimButton", 0.1f);
        Assert.Equal(5, main.userData.diamond);

        // Calling Select on the row directly, with the claim button already hidden, must not pay a
        // second time.
        Commands.Find("QuestItem(Clone)[0]").GetComponent<QuestItem>().Select();
        Assert.Equal(5, main.userData.diamond);
        Assert.False(Rules.Shown("QuestItem(Clone)[0]/ClaimButton"));
    }

    static QuestModel Raid()
    {
        return Main.instance.listDailyQuest.Find(x => x.questName == "BossRaid");
    }

    static void Restart(double hoursSinceQuests)
    {
        // lastQuestTime is backdated by the given hours, then the game is saved and reloaded, so
        // the quest day check runs on load.
        Main.instance.userData.lastQuestTime = Rules.Ago(hoursSinceQuests * 3600);
        Main.instance.SaveGame();
        World.Load(keepSave: true);
        World.Run(0.5f);
    }

    [Fact]
    public void Quests_ResetAfterADayOnly()
    {
        Rules.Start();
        Raid().current = 1;
        Raid().isClaim = true;

        // 23 hours keep the quest's progress and claim. 25 hours reset both and set lastQuestTime
        // to the present.
        Restart(23);
        Assert.Equal(1, Raid().current);
        Assert.True(Raid().isClaim);

        Restart(25);
        Assert.Equal(0, Raid().current);
        Assert.False(Raid().isClaim);
        Assert.True((DateTime.Now - DateTime.FromBinary(Main.instance.userData.lastQuestTime)).TotalMinutes < 1);
    }
}

public class StoreRules
{
    [Fact]
    public void OnlyAPaidPurchase_AddsThePacksDiamonds()
    {
        Main main = Rules.Start();
        Rules.Click("ShopTab");
        // A purchase that was not made paid adds nothing.
        Rules.Click("DiamondItem(Clone)[0]/BuyButton", 0.2f);
        Assert.Equal(0, main.userData.diamond);

        // MakeNextPurchasePaid covers one purchase only: pack 1 adds 300, and buying the same pack
        // again, unpaid, leaves 300.
        AndroidInAppPurchaseManager.MakeNextPurchasePaid();
        Rules.Click("DiamondItem(Clone)[1]/BuyButton", 0.2f);
        Assert.Equal(300, main.userData.diamond);

        Rules.Click("DiamondItem(Clone)[1]/BuyButton", 0.2f);
        Assert.Equal(300, main.userData.diamond);
    }
}

public class SkillEventRules
{
    [Fact]
    public void HEShell_MarksEnemiesItOutranks()
    {
        Main main = Rules.Start();
        Skill shell = Rules.Learn(Rules.Hire(HeroTag.GRENADIER), "HEShell");
        Rules.Kill();
        // After a kill the next enemy comes with criChance 10; with the skill's value set to −10,
        // the one after gets 0.
        World.Run(0.5f);
        Assert.Equal(10, Rules.Enemy.criChance);

        shell.skillModel.value = -10;
        Rules.Kill();
        World.Run(0.5f);
        Assert.Equal(0, Rules.Enemy.criChance);
    }

    [Fact]
    public void HitAndRun_AddsItsShareOfTheGoldDropOnDeath()
    {
        Main main = Rules.Start();
        Rules.Learn(main.playerHeroEntry.heroModel, "HitAndRun");
        double drop = Rules.Enemy.goldDrop;
        Rules.Kill();
        // 10% of the drop is paid at the death itself, and the drop arrives with the coins within
        // 3 s, giving 1.1 × the drop in all.
        Assert.Equal(drop * 0.1, main.userData.gold, 6);
        World.Run(3f);
        Assert.Equal(drop * 1.1, main.userData.gold, 6);
    }

    [Fact]
    public void LockOn_SometimesSetsABurnThatHurtsEachSecond()
    {
        Main main = Rules.Start();
        Rules.Learn(main.playerHeroEntry.heroModel, "LockOn").skillModel.value = 1000; // ~1% of taps
        EnemyModel enemy = Rules.Hp(1e6);
        // Taps up to 3000 times, stopping at the first tap that sets a burn; the burn's dot must
        // equal the skill value, 1000.
        for (int i = 0; i < 3000 && enemy.dot == 0; i++)
        {
            main.Tap();
        }
        Assert.Equal(1000, enemy.dot);

        double hp = enemy.currentHp;
        // Waits up to 40 frames of 1/30 s, about 1.3 s, for the first burn tick, which must take
        // exactly 1000.
        for (int i = 0; i < 40 && enemy.currentHp == hp; i++)
        {
            World.Run(1f / 30f);
        }
        Assert.Equal(hp - 1000, enemy.currentHp, 6);
    }

    [Fact]
    public void C4_ExecutesOnlyBelowAFifthOfHp()
    {
        Main main = Rules.Start();
        Skill c4 = Rules.Learn(Rules.Hire(HeroTag.GRENADIER), "C4");
        World.Run(0.2f);
        // 210 of 1000 is 21%, above a fifth, so C4 does nothing. At 190, or 19%, the enemy is
        // killed and replaced.
        EnemyModel enemy = Rules.Hp(210, 1000);
        c4.SendMessage("OnActive");
        World.Run(3f);
        Assert.Equal(210, enemy.currentHp);

        enemy.currentHp = 190;
        c4.SendMessage("OnActive");
        World.Run(3f);
        Assert.Equal(0, enemy.currentHp);
        Assert.NotSame(enemy, Rules.Enemy);
    }

    [Fact]
    public void RangerSupport_ExecutesOnlyBelowAFifthOfHp()
    {
        Main main = Rules.Start();
        Skill ranger = Rules.Learn(Rules.Hire(HeroTag.GUNNER), "RangerSupport");
        // The same thresholds as C4, but here the skill fires from its backdated cooldown instead
        // of OnActive.
        EnemyModel enemy = Rules.Hp(210, 1000);
        ranger.skillModel.lastActiveTime = Rules.Ago(100);
        World.Run(2.5f);
        Assert.Equal(210, enemy.currentHp);

        enemy.currentHp = 190;
        ranger.skillModel.lastActiveTime = Rules.Ago(100);
        World.Run(2.5f);
        Assert.Equal(0, enemy.currentHp);
    }

    [Fact]
    public void FreezeBeam_FreezesForFiveSecondsThenResetsCritDamage()
    {
        Main main = Rules.Start();
        Skill beam = Rules.Learn(Rules.Hire(HeroTag.SNIPER), "FreezeBeam");
        World.Run(0.2f);
        EnemyModel enemy = Rules.Enemy;
        beam.SendMessage("OnActive");
        // 1.5 s after the cast the enemy is frozen and takes crit damage × 2.5.
        World.Run(1.5f);
        Assert.True(main.currentEnemy.isFreeze);
        Assert.Equal(2.5, enemy.xCriDmg, 6);

        beam.SendMessage("OnActive"); // a recast while frozen leaves one ice effect
        World.Run(1.5f);
        Assert.True(Rules.Shown("Skill_FreezeBeam_Enemy(Clone)"));
        Assert.False(Rules.Shown("Skill_FreezeBeam_Enemy(Clone)[1]"));

        // 7 s after the first cast and 5.5 s after the recast the enemy is still frozen. By 8.5 s
        // it has thawed, and xCriDmg is back to 1.
        World.Run(4f);
        Assert.True(main.currentEnemy.isFreeze);
        World.Run(1.5f);
        Assert.False(main.currentEnemy.isFreeze);
        Assert.Equal(1, enemy.xCriDmg, 6);
    }

    [Fact]
    public void AirSupport_BurnsOnlyWithNapalmStrike()
    {
        Main main = Rules.Start();
        HeroModel rocketeer = Rules.Hire(HeroTag.ROCKETEER);
        Skill air = Rules.Learn(rocketeer, "AirSupport");
        EnemyModel enemy = Rules.Hp(1e12);
        air.SendMessage("OnActive");
        // Without NapalmStrike the strike sets no burn; with it, the burn's dot is 10.
        World.Run(2.5f);
        Assert.Equal(0, enemy.dot);

        Rules.Learn(rocketeer, "NapalmStrike");
        air.SendMessage("OnActive");
        World.Run(2.5f);
        Assert.Equal(10, enemy.dot);

        air.SendMessage("OnActive"); // a recast restarts the burn for its whole time
        // 9 s after the recast the burn and its fire effect are still there.
        World.Run(9f);
        Assert.Equal(10, enemy.dot);
        Assert.True(Rules.Shown("Skill_Fire_Enemy(Clone)"));
    }

    [Fact]
    public void CrippleShot_DropsCoinsOnTapsWhileActive()
    {
        Main main = Rules.Start();
        Skill shot = Rules.Learn(main.playerHeroEntry.heroModel, "CrippleShot");
        EnemyModel enemy = Rules.Hp(1e12);
        // A tap before the activation drops no gold.
        main.Tap();
        World.Run(3f);
        Assert.Equal(0, main.userData.gold);

        shot.SendMessage("OnActive");
        main.Tap();
        main.Tap();
        World.Run(3f);
        // While the skill is active, two taps each drop 10% of the enemy's goldDrop: 2 × 0.1 ×
        // drop.
        Assert.Equal(2 * enemy.goldDrop * 0.1, main.userData.gold, 6);

        // 16 s after activation a tap drops nothing, so the effect has ended.
        World.Run(13f);
        main.Tap();
        World.Run(3f);
        Assert.Equal(2 * enemy.goldDrop * 0.1, main.userData.gold, 6);
    }
}

public class ErrorPathRules
{
    [Fact]
    public void OpenEndedPoll_RefusesThePromptAsAnAnswer()
    {
        World.Load();
        Pelvenor.AddPoll(PelvenorPoll.OpenEnded("What should the next hero be?"));
        Pelvenor.ShowNextPoll();
        // The label is left at the empty-answer prompt, so submitting must record nothing and show
        // no thank-you view.
        Commands.Find("PollOpenResponse").GetComponent<UILabel>().text = PelvenorConstants.POLL_EMPTY_MESSAGE;
        Rules.Click("PollSubmitButton", 0.1f);
        Assert.Empty(Pelvenor.responses);
        Assert.False(Rules.Shown("PollThankYouView"));
    }

    [Fact]
    public void GoldCollectorWithoutVideo_PaysTheUnboostedGoldOnce()
    {
        Main main = Rules.Start();
        HeroModel grenadier = main.listHeroEntry[0].heroModel;
        grenadier.level = 1;
        grenadier.dps = 10;
        // Ten minutes since the last save, with the grenadier at 10 per second; Pause(false)
        // resumes the game before the offer is opened.
        main.userData.lastSaveTime = Rules.Ago(600);
        Engine.Pause(false);
        // 600 × 10 / 11.5 × 2 × 1.1 × 0.2 ≈ 229.57 gold, the amount without the video boost.
        double gold = 600 * 10 / (10 * 1.15) * 2 * 1.1 * 0.2;

        AdsManager.isVideoAvailable = false;
        try
        {
            Rules.Click("GoldCollector", 0.1f);
            Rules.Click("AdControllerGoldCollector(Clone)/WatchButton", 0.1f);
            Assert.True(Rules.Shown("UI Root/PopupVideoAdsNa(Clone)"));
            Assert.False(Rules.Shown("AdControllerGoldCollector(Clone)"));
            World.Run(4f);
            // With no video, the popup replaces the controller and the unboosted amount is paid
            // once, within half a gold of the formula.
            Assert.InRange(main.userData.gold, gold, gold + 0.5);
        }
        finally
        {
            // isVideoAvailable is static and shared by every test, so it is restored even when an
            // assertion fails.
            AdsManager.isVideoAvailable = true;
        }
    }

    [Fact]
    public void SpecialItem_NotTwiceWhileActiveNorWithoutDiamonds()
    {
        Main main = Rules.Start();
        main.AddDiamond(12);
        Rules.Click("SpecialTab");
        UIButton ultraTimer = Commands.Find("SpecialItem(Clone)[2]/UseButton").GetComponent<UIButton>();
        // With 12 diamonds, Ultra Timer, which costs 10, is enabled.
        Assert.True(ultraTimer.isEnabled);

        Rules.Click("SpecialItem(Clone)[1]/UseButton", 0.1f);
        Assert.Equal(7, main.userData.diamond);
        // Select while Triple Tap is active must not charge again: after 12 − 5 = 7, the balance
        // stays 7.
        Commands.Find("SpecialItem(Clone)[1]").GetComponent<SpecialItem>().Select();
        Assert.Equal(7, main.userData.diamond);

        // 7 diamonds are short of Ultra Timer's 10, so its button is disabled and clicking changes
        // nothing.
        Assert.False(ultraTimer.isEnabled);
        Rules.Click("SpecialItem(Clone)[2]/UseButton", 0.1f);
        Assert.Equal(7, main.userData.diamond);
    }

    [Fact]
    public void ActiveSkillButton_RebuiltInCooldown_ShowsWhatRemains()
    {
        Main main = Rules.Start();
        Skill openFire = Rules.Learn(main.playerHeroEntry.heroModel, "OpenFire");
        Rules.Click("SkillTab");
        Rules.Click("MainTab");
        Rules.Click("ActiveSkillButton(Clone)", 3f);
        Assert.True(Rules.Shown("ActiveSkillButton(Clone)/CoolDown"));

        Rules.Click("SkillTab");
        // Both times go back 20.5 s while the main screen is closed. The rebuilt button shows
        // 00:00:39, the 39.5 s left of a 60 s cooldown in whole seconds.
        openFire.lastTimeDoActive = openFire.skillModel.lastActiveTime = Rules.Ago(20.5);
        Rules.Click("MainTab", 0.2f);
        Assert.Equal("00:00:39", World.Text("ActiveSkillButton(Clone)/CoolDown/CoolDownTimer"));
    }
}

public class WidgetRules
{
    [Fact]
    public void SameScreen_IsReusedUntilDestroyed()
    {
        Rules.Start();
        Rules.Click("SkillTab");
        GameObject first = Commands.Find("SkillWidget(Clone)");
        // Asking for the skill screen while it is open keeps the same object and builds no second
        // one. Leaving destroys it, and reopening builds a new one.
        WidgetManager.instance.CreateSkillWidget();
        World.Run(0.1f);
        Assert.Same(first, Commands.Find("SkillWidget(Clone)"));
        Assert.Null(Commands.Find("SkillWidget(Clone)[1]"));

        Rules.Click("MainTab");
        Assert.Null(Commands.Find("SkillWidget(Clone)"));
        Rules.Click("SkillTab");
        Assert.NotNull(Commands.Find("SkillWidget(Clone)"));
        Assert.NotSame(first, Commands.Find("SkillWidget(Clone)"));
    }

    [Fact]
    public void ClosedSkillScreen_NoLongerHearsGold()
    {
        Main main = Rules.Start();
        Rules.Click("SkillTab");
        UIButton unlock = Commands.Find("SkillItem(Clone)[0]/UnlockButton").GetComponent<UIButton>();
        // The row's button and the hero marker are kept across closing the screen. With no gold
        // both are off, and 1e6 gold afterwards must not turn them on, so the closed screen no
        // longer reacts to gold.
        GameObject heroMarker = Commands.Find("Hero_PLAYER").GetComponent<SkillHeroSelector>().newGo;
        Assert.False(unlock.isEnabled);
        Assert.False(heroMarker.activeSelf);

        Rules.Click("MainTab");
        Assert.Null(Commands.Find("SkillWidget(Clone)"));
        main.AddGold(1e6);
        Assert.False(unlock.isEnabled);
        Assert.False(heroMarker.activeSelf);
    }
}
