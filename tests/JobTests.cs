/*
 * End-to-end tests that play the game as a user would. World.Load starts a fresh game, World.Run
 * and Engine.Step advance time, and clicks and taps go to UI objects named by hierarchy path. Each
 * test then checks Main.instance fields, label text read with World.Text, or log text returned by
 * World.Capture. Several tests save, edit the stored UserData JSON in PlayerPrefs and reload with
 * keepSave: true, to check what a restart reads back. In a path, a bracketed index such as [1]
 * picks among siblings of the same name, and a null Find means the object is absent.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One short test a job (../shared/JOBS.md), through the game as the start joins it.
/// </summary>
public class JobTests
{
    [Fact]
    public void Loading_CountsUpThenLoadsTheGame()
    {
        World.Load(0);
        AdsManager.isVideoAvailable = false;
        World.Run(1f);
        // One second in, the loading label must read 20%; after a further 4.5 s, 5.5 s in all, a
        // Main component must exist in the scene.
        Assert.Equal("Loading ... 20%", World.Text("LoadingText"));
        World.Run(4.5f);
        Assert.NotNull(Object.FindObjectOfType<Main>());
    }

    [Fact]
    public void GameStart_NewGameSetsUpEverythingThenSpawnsTheFirstEnemy()
    {
        World.Load();
        // Half a second must be enough to reach battle on the forest stage, with wave 1 of 5 and a
        // live enemy; the captured log must also show the start-up steps asserted below.
        string log = World.Capture(() => World.Run(0.5f));
        Assert.Equal(GameplayState.BATTLE, Main.instance.state);
        Assert.Equal(1, Main.instance.playerHeroEntry.heroModel.level);
        Assert.NotNull(Main.instance.currentEnemy);
        Assert.Equal("1 / 5", World.Text("WaveLabel"));
        Assert.Equal("Stage_Forest(Clone)", Main.instance.stageGo.name);
        Assert.Equal("Ground_Stage_Forest", Main.instance.groundRenderer.material.name);
        Assert.Equal(4, Main.instance.listSpecialSkill.Count);
        Assert.Equal(2, Main.instance.listVideoAdsSpecialSkill.Count);
        Assert.Contains("FB.Init completed", log);
        Assert.Contains("3 products listed", log);
        Assert.Contains("StartPlaylist BGM", log);

        Main.instance.SaveGame();
        UserData saved = JsonConvert.DeserializeObject<UserData>(PlayerPrefs.GetString("UserData"));
        // Times are stored as DateTime.ToBinary values. Backdating the first play by two days,
        // with dayOfPlaying reset to 0, makes the reload count the days again, and the log must
        // report 2.
        saved.firstPlayTime = DateTime.Now.AddDays(-2).ToBinary();
        saved.dayOfPlaying = 0;
        PlayerPrefs.SetString("UserData", JsonConvert.SerializeObject(saved));
        PlayerPrefs.Save();
        log = World.Capture(() =>
        {
            // keepSave: true keeps PlayerPrefs, so this load reads the edited JSON instead of
            // starting a new game.
            World.Load(keepSave: true);
            World.Run(0.5f);
        });
        Assert.Contains("Event Day(s) of Playing | 2", log);
        Assert.NotNull(Main.instance.currentEnemy);
    }

    [Fact]
    public void Tap_KillsTheEnemyAndTheNextWaveComes()
    {
        World.Load();
        World.Run(0.5f);
        Main.instance.playerHeroEntry.heroModel.criChance = 0; // no chance critical hit
        Commands.Tap();
        Engine.Step(0.03f);
        // The first enemy has 11.50 HP (10 × 1.15, the base WaveRules multiplies for the boss), so
        // a non-critical tap at the starting damage per tap of 1.00 leaves 10.50.
        Assert.Equal("10.50 HP", World.Text("HpLabel"));
        World.KillEnemy();
        World.Run(0.5f);
        // One kill moves the wave counter from 1 to 2, and another enemy must be in play within
        // half a second.
        Assert.Equal("2 / 5", World.Text("WaveLabel"));
        Assert.NotNull(Main.instance.currentEnemy);
    }

    [Fact]
    public void Coins_FlyToTheCounterAndAddTheirGold()
    {
        World.Load();
        World.Run(0.5f);
        World.KillEnemy();
        // Gold is not credited at the kill: the balance stays 0 until the coins reach the counter,
        // which must happen within 2 s.
        Assert.Equal(0, Main.instance.userData.gold);
        World.Run(2f);
        // 2.2 is this first enemy's drop, and the label shows it with two decimals.
        Assert.Equal(2.2, Main.instance.userData.gold, 6);
        Assert.Equal("2.20", World.Text("GoldLabel"));
    }

    [Fact]
    public void Boss_ComesAfterTheWavesAndLeaveFightAndBeatingItMoveOn()
    {
        World.Load();
        World.Run(0.5f);
        // Four kills take the wave counter from 1 to 5, and reaching wave 5 starts the boss fight.
        for (int wave = 1; wave < 5; wave++)
        {
            World.KillEnemy();
            World.Run(0.5f);
        }
        Assert.True(Main.instance.isBossFight);
        // The boss has five times an ordinary enemy's HP: 10 × 1.15 × 5 = 57.50.
        Assert.Equal("57.50 HP", World.Text("HpLabel"));
        // 45 s without damage must run the boss timer out; the game then leaves the boss, and an
        // ordinary 11.50 HP enemy takes its place.
        World.Run(45f);
        Assert.True(Main.instance.isLeaveBoss);
        Assert.Equal("11.50 HP", World.Text("HpLabel"));
        // FightBossButton and LeaveBossButton replace each other: fighting hides the first, and
        // leaving brings it back at once, without a run in between.
        World.Click("FightBossButton");
        World.Run(0.2f);
        Assert.True(Main.instance.isBossFight);
        Assert.Null(Commands.Find("FightBossButton"));
        World.Click("LeaveBossButton");
        Assert.NotNull(Commands.Find("FightBossButton"));
        World.Click("FightBossButton");
        World.Run(0.2f);
        // Beating the boss must raise bossWaveCount from 1 to 2 and update the stage label and
        // sprite.
        World.KillEnemy();
        World.Run(0.5f);
        Assert.Equal(2, Main.instance.bossWaveCount);
        Assert.Equal("2", World.Text("CurStageLabel"));
        Assert.Equal("Forest3", Commands.Find("CurStage").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void Heroes_UnlockedAlliesAttackOnTheirOwn()
    {
        World.Load();
        World.Run(2f);
        // Click takes several paths and presses them in turn; here the debug gold pays for what
        // follows, and the skill tab is opened.
        World.Click("DebugAddGold", "SkillTab");
        World.Run(1f);
        // Two level-ups take the commander from level 1 to 3, and its damage per tap from 1.00 to
        // 1.21.
        World.Click("HeroItem(Clone)/LevelUpButton", "HeroItem(Clone)/LevelUpButton");
        Assert.Equal("3", World.Text("HeroItem(Clone)/Level"));
        Assert.Equal(1.21, Main.instance.playerHeroEntry.heroModel.dpt, 6);
        // Choosing and unlocking the grenadier must bring its entry, at index 0 of listHeroEntry,
        // to level 1 with 5 damage per second and an active controller.
        World.Click("Hero_GRENADIER", "HeroItem(Clone)/UnlockButton");
        HeroEntry grenadier = Main.instance.listHeroEntry[0];
        Assert.Equal(1, grenadier.heroModel.level);
        Assert.Equal(5, grenadier.heroModel.dps);
        Assert.True(grenadier.heroController.gameObject.activeSelf);

        // With no taps, the grenadier alone must lower the enemy's HP within 3 s.
        double hp = Main.instance.currentEnemy.enemyModel.currentHp;
        World.Run(3f);
        Assert.True(Main.instance.currentEnemy.enemyModel.currentHp < hp);

        HeroModel rocketeer = Main.instance.listHeroEntry[2].heroModel;
        // Level and dps are set by hand before LevelUpHero, as Rules.Hire does, so the index-2
        // ally joins at level 1 with its level-1 damage. Within 3.5 s it must clear at least one
        // wave, and its beam sound must play.
        rocketeer.level = 1;
        rocketeer.dps = rocketeer.GetDPSByLevel(1);
        Main.instance.LevelUpHero(rocketeer);
        int wave = Main.instance.waveCount;
        string log = World.Capture(() => World.Run(3.5f));
        Assert.True(Main.instance.waveCount > wave);
        Assert.Contains("PlaySound sfx_beam", log);
    }

    [Fact]
    public void HeroSkills_UnlockInOrderPassivesAddBonusesCooldownSkillsFire()
    {
        World.Load();
        World.Run(2f);
        World.Click("DebugAddGold", "SkillTab");
        World.Run(1f);
        // At first only the first skill row carries the New marker; unlocking that skill moves the
        // marker to the second row, so skills unlock in order.
        Assert.NotNull(Commands.Find("SkillItem(Clone)[0]/New"));
        Assert.Null(Commands.Find("SkillItem(Clone)[1]/New"));
        World.Click("SkillItem(Clone)[0]/UnlockButton");
        Assert.NotNull(Commands.Find("SkillItem(Clone)[1]/New"));

        HeroModel commander = Main.instance.playerHeroEntry.heroModel;
        // Row 4 is not built until rows 1 to 3 are unlocked.
        Assert.Null(Commands.Find("SkillItem(Clone)[4]"));
        World.Click("SkillItem(Clone)[1]/UnlockButton", "SkillItem(Clone)[2]/UnlockButton", "SkillItem(Clone)[3]/UnlockButton");
        World.Click("SkillItem(Clone)[4]/UnlockButton");
        // The commander's base criChance of 1, plus the passive's 2 at its first level. The next
        // level gives 2.4 in place of 2, so the old bonus is taken off before the new one is
        // added.
        Assert.Equal(1 + 2, commander.criChance, 6);
        World.Click("SkillItem(Clone)[4]/LevelUpButton");
        Assert.Equal(1 + 2.4, commander.criChance, 6);

        // The commander gains two more levels, then the grenadier is chosen and unlocked, and its
        // first three skills are unlocked.
        World.Click("HeroItem(Clone)/LevelUpButton", "HeroItem(Clone)/LevelUpButton", "Hero_GRENADIER", "HeroItem(Clone)/UnlockButton");
        World.Click("SkillItem(Clone)[0]/UnlockButton", "SkillItem(Clone)[1]/UnlockButton", "SkillItem(Clone)[2]/UnlockButton");
        Skill flash = Main.instance.listSkill.Find(x => x.skillModel.scriptName == "FlashGrenade");
        // Backdated by a minute so the FlashGrenade cooldown does not hold it back. Within 2.5 s
        // the pin and blast sounds must play, and the grenadier must be free of the skill again.
        flash.skillModel.lastActiveTime = DateTime.Now.AddMinutes(-1).ToBinary();
        string log = World.Capture(() => World.Run(2.5f));
        Assert.Contains("PlaySound sfx_grenade_pin", log);
        Assert.Contains("PlaySound sfx_boom", log);
        Assert.False(Main.instance.listHeroEntry[0].heroController.isUseSkill);
    }

    [Fact]
    public void ActiveSkills_TheButtonStartsTheSkillAndShowsItsTimes()
    {
        World.Load();
        World.Run(2f);
        World.Click("DebugAddGold", "SkillTab");
        World.Run(1f);
        // Unlocking the first skill (Open Fire) and returning to the main screen builds an
        // active-skill button; the 1.5 s lets it appear.
        World.Click("SkillItem(Clone)[0]/UnlockButton", "MainTab");
        World.Run(1.5f);
        Assert.Equal("Open Fire", World.Text("ActiveSkillButton(Clone)/Name"));
        Assert.Equal("Open fire: 7x tap damage x 1", World.Text("ActiveSkillButton(Clone)/Detail"));
        // Clicking starts the skill at once: the hero is marked as using it, and the active-time
        // label shows the waiting text.
        Commands.Click("ActiveSkillButton(Clone)");
        Assert.Equal("WAIT TO ACTIVE", World.Text("ActiveSkillButton(Clone)/ActiveTime/ActiveTimeLabel"));
        Assert.True(Main.instance.playerHeroEntry.heroController.isUseSkill);
        World.Run(1f);
        // One second later the active time reads 00:01. By 4 s the active part is over: its panel
        // is gone, the cooldown panel shows 00:00:59 and the hero is free.
        Assert.Equal("00:01", World.Text("ActiveSkillButton(Clone)/ActiveTime/ActiveTimeLabel"));
        World.Run(3f);
        Assert.Null(Commands.Find("ActiveSkillButton(Clone)/ActiveTime"));
        Assert.Equal("00:00:59", World.Text("ActiveSkillButton(Clone)/CoolDown/CoolDownTimer"));
        Assert.False(Main.instance.playerHeroEntry.heroController.isUseSkill);
    }

    [Fact]
    public void MainScreen_ShowsDpsDptAndTheOverallRate()
    {
        World.Load();
        World.Run(2.5f);
        // With no ally hired, damage per second is 0.00 and damage per tap is the starting 1.00.
        Assert.Equal("0.00", World.Text("DPS"));
        Assert.Equal("1.00", World.Text("DPT"));
        for (int i = 0; i < 3; i++)
        {
            Commands.Tap();
            Engine.Step(0.03f);
        }
        World.Run(1f);
        // Three taps within the last second must show as an overall rate of 3.00.
        Assert.Equal("3.00", World.Text("OverallDPS"));
    }

    [Fact]
    public void SkillScreen_ChoosingAHeroShowsItsRowsInOrderWithNewMarkers()
    {
        World.Load();
        World.Run(2f);
        // The commander is put at level 3 directly. The grenadier selector is then shown, but it
        // has no New marker until gold arrives.
        Main.instance.playerHeroEntry.heroModel.level = 3;
        World.Click("SkillTab");
        World.Run(1f);
        Assert.NotNull(Commands.Find("Hero_GRENADIER"));
        Assert.Null(Commands.Find("Hero_GRENADIER/New"));
        World.Click("DebugAddGold");
        Assert.NotNull(Commands.Find("Hero_GRENADIER/New"));
        World.Click("Hero_GRENADIER");
        Assert.Equal("Grenadier", World.Text("HeroItem(Clone)/Name"));
        Assert.NotNull(Commands.Find("HeroItem(Clone)/New"));
        // The grid holds 7 rows for the grenadier, yet no skill row is built while the grenadier
        // is at level 0.
        Transform grid = Commands.Find("SkillWidget(Clone)/Grid").transform;
        Assert.Equal(7, grid.childCount);
        Assert.Null(Commands.Find("SkillItem(Clone)"));
        HeroModel grenadier = Main.instance.listHeroEntry.Find(x => x.heroModel.heroTag == HeroTag.GRENADIER).heroModel;
        // With the grenadier at level 1 and its first skill learned, rows 0 and 1 (the learned
        // skill and the next in order) are built and row 2 is not. The gold click brings the
        // refresh.
        grenadier.level = 1;
        grenadier.listSkillModel[0].level = 1;
        World.Click("DebugAddGold");
        Assert.Equal("Hand Grenade", World.Text("SkillItem(Clone)[0]/Name"));
        Assert.Equal("Cluster Grenade", World.Text("SkillItem(Clone)[1]/Name"));
        Assert.Null(Commands.Find("SkillItem(Clone)[2]"));
        // Rows stack downward: row 1 sits higher than row 2.
        Assert.True(grid.GetChild(1).localPosition.y > grid.GetChild(2).localPosition.y);
    }

    [Fact]
    public void MainMenu_SwitchesScreensAndShowsItsBadges()
    {
        World.Load();
        World.Run(2f);
        Assert.Null(Commands.Find("AchievementTab/New"));
        // Every tab is visited with 1.5 s for each screen change, ending on the main tab, so the
        // main screen is built and the shop screen destroyed.
        foreach (string tab in new[] { "SkillTab", "AchievementTab", "SpecialTab", "ShopTab", "MainTab" })
        {
            World.Click(tab);
            World.Run(1.5f);
        }
        Assert.NotNull(Commands.Find("MainWidget(Clone)"));
        Assert.Null(Commands.Find("ShopWidget(Clone)"));
        // Completing a quest badges the achievement tab, and adding gold badges the skill tab.
        Main.instance.CompleteQuest("BossRaid", 1);
        Assert.NotNull(Commands.Find("AchievementTab/New"));
        World.Click("DebugAddGold");
        Assert.NotNull(Commands.Find("SkillTab/New"));
    }

    [Fact]
    public void Quests_ProgressAndTheRewardIsClaimedOnce()
    {
        World.Load();
        World.Run(0.5f);
        QuestModel combo = Main.instance.listDailyQuest.Find(x => x.questName == "ChainCombo");
        // Each tap is followed by one 1/30 s frame, and the loop stops as soon as the ChainCombo
        // quest reaches its target.
        while (combo.current < combo.target)
        {
            Commands.Tap();
            Engine.Step(1f / 30f);
        }
        World.Run(1.5f);
        World.Click("AchievementTab");
        World.Run(1f);
        Assert.Equal("Chain combo", World.Text("QuestItem(Clone)[1]/Name"));
        // The claim pays 10 diamonds, shown on the screen. The row then shows Complete with no
        // claim button, so the reward cannot be claimed again.
        World.Click("QuestItem(Clone)[1]/ClaimButton");
        Assert.Equal(10, Main.instance.userData.diamond);
        Assert.Equal("10.00", World.Text("AchievementWidget(Clone)/DiamondLabel"));
        Assert.Null(Commands.Find("QuestItem(Clone)[1]/ClaimButton"));
        Assert.NotNull(Commands.Find("QuestItem(Clone)[1]/Complete"));
    }

    [Fact]
    public void SpecialAbilities_BoughtWithDiamondsCountDownAndShowDetails()
    {
        World.Load();
        World.Run(2f);
        // 8 diamonds are enough for Triple Tap, which costs 5 (8 − 5 = 3 below), yet the row 0
        // ability is disabled at this balance.
        Main.instance.AddDiamond(8);
        World.Click("SpecialTab");
        World.Run(1f);
        Assert.Equal("Triple Tap 10", World.Text("SpecialItem(Clone)[1]/Name"));
        Assert.Equal("Opens a chest of 74.18 gold", World.Text("SpecialItem(Clone)[3]/Detail"));
        Assert.False(Commands.Find("SpecialItem(Clone)[0]/UseButton").GetComponent<UIButton>().isEnabled);
        World.Click("SpecialItem(Clone)[1]/UseButton");
        Assert.Equal(3, Main.instance.userData.diamond);
        World.Run(1f);
        // One second into Triple Tap, its 10 s shows as 00:09, and the taps it adds must already
        // have pushed ChainCombo to at least 12.
        Assert.Equal("00:09", World.Text("SpecialItem(Clone)[1]/ActiveTime/ActiveTimeLabel"));
        Assert.True(Main.instance.listDailyQuest.Find(x => x.questName == "ChainCombo").current >= 12);
        // After 11 s in all the ability has ended, and its use button is back.
        World.Run(10f);
        Assert.NotNull(Commands.Find("SpecialItem(Clone)[1]/UseButton"));
    }

    [Fact]
    public void VideoAbilities_FreeGoldsPaysFeverTimeTapsAndNoVideoShowsThePopup()
    {
        World.Load();
        World.Run(2f);
        World.Click("SpecialTab");
        World.Run(1f);
        // With no video, the watch button opens PopupVideoAdsNa, the popup's button closes it, and
        // no gold is paid.
        AdsManager.isVideoAvailable = false;
        World.Click("VideoItem(Clone)[1]/WatchButton", "PopupVideoAdsNa(Clone)/PopupButton");
        Assert.Null(Commands.Find("PopupVideoAdsNa(Clone)"));
        Assert.Equal(0, Main.instance.userData.gold);

        AdsManager.isVideoAvailable = true;
        // With a video, free golds pays 900 at once, shows its popup and starts a 10:00 countdown
        // on the row.
        World.Click("VideoItem(Clone)[1]/WatchButton");
        Assert.Equal(900, Main.instance.userData.gold);
        Assert.NotNull(Commands.Find("PopupFreeGolds(Clone)"));
        Assert.Equal("10:00", World.Text("VideoItem(Clone)[1]/CountDown/CountDownLabel"));
        // Fever time (row 0) must add at least 30 taps to ChainCombo within 2 s.
        World.Click("VideoItem(Clone)[0]/WatchButton");
        World.Run(2f);
        Assert.True(Main.instance.listDailyQuest.Find(x => x.questName == "ChainCombo").current >= 30);
    }

    [Fact]
    public void Shop_FreeDiamondsByVideoPacksUnpaidAndIosFails()
    {
        World.Load();
        World.Run(2f);
        World.Click("ShopTab");
        World.Run(1f);
        // The video row in the shop pays 10 diamonds.
        World.Click("VideoItem(Clone)/WatchButton");
        Assert.Equal(10, Main.instance.userData.diamond);
        Assert.Equal("10.00", World.Text("ShopWidget(Clone)/DiamondLabel"));
        Assert.Equal("Handful of diamonds", World.Text("DiamondItem(Clone)[0]/Name"));
        // Buying the first pack must log the purchase response and the pack's product id.
        string log = World.Capture(() => World.Click("DiamondItem(Clone)[0]/BuyButton"));
        Assert.Contains("Purchased Responce: 1", log);
        Assert.Contains("diamonds_50", log);
        log = World.Capture(() =>
        {
            // The iOS store path must report a failed transaction and leave the balance at 10.
            Main.instance.InitIOSStore();
            Main.instance.BuyIOSStore("diamonds_50");
            World.Run(0.2f);
        });
        Assert.Contains("OnTransactionComplete: state: Failed", log);
        Assert.Equal(10, Main.instance.userData.diamond);
    }

    [Fact]
    public void Treasure_SpawnsOnATimerOpensOnAPressAndVanishesIfLeft()
    {
        World.Load();
        // Ad treasures are removed so that only a plain chest can spawn, which must happen within
        // 30.5 s.
        Main.instance.listTreasureModel.RemoveAll(x => x.isAd);
        World.Run(30.5f);
        // Press returns true when there was something to press. The opened chest is gone within 3
        // s, and its 22 gold is paid.
        Assert.True(Commands.Press("Treasure(Clone)"));
        World.Run(3f);
        Assert.Null(Commands.Find("Treasure(Clone)"));
        Assert.Equal(22, Main.instance.userData.gold, 6);
        // The next chest appears within 31 s; left alone for 7 s it vanishes and pays nothing, so
        // the balance stays 22.
        World.Run(31f);
        Assert.NotNull(Commands.Find("Treasure(Clone)"));
        World.Run(7f);
        Assert.Null(Commands.Find("Treasure(Clone)"));
        Assert.Equal(22, Main.instance.userData.gold, 6);
    }

    [Fact]
    public void OfflineGold_OfferedOnReturnAndTripledForAVideo()
    {
        World.Load();
        World.Run(0.5f);
        HeroModel grenadier = Main.instance.listHeroEntry[0].heroModel;
        grenadier.level = 1;
        // The grenadier gets 5 damage per second so there is offline gold to earn, and the save is
        // then backdated ten minutes.
        grenadier.dps = 5;
        Main.instance.SaveGame();
        UserData saved = JsonConvert.DeserializeObject<UserData>(PlayerPrefs.GetString("UserData"));
        saved.lastSaveTime = DateTime.Now.AddMinutes(-10).ToBinary();
        PlayerPrefs.SetString("UserData", JsonConvert.SerializeObject(saved));
        PlayerPrefs.Save();
        World.Load(keepSave: true);
        World.Run(0.5f);
        World.Click("GoldCollector");
        // By the formula in GoldCollectorWithoutVideo_PaysTheUnboostedGoldOnce, 600 s × 5 / 11.5 ×
        // 2 × 1.1 × 0.2 ≈ 114.78, hence the prefix.
        Assert.StartsWith("Boost from 114.", World.Text("RewardName"));
        World.Click("WatchButton", "RecieveButton");
        Assert.Null(Commands.Find("AdControllerGoldCollector(Clone)"));
        World.Run(3f);
        // Watching the video and receiving triples the offer; the range, 3 × 114.7 to 3 × 115.2,
        // allows for the seconds the test itself takes.
        Assert.InRange(Main.instance.userData.gold, 3 * 114.7, 3 * 115.2);
    }

    [Fact]
    public void SaveAndLoad_EveryThirtySecondsOnPauseAndQuitARestartContinues()
    {
        World.Load();
        World.Run(2f);
        World.Click("DebugAddGold", "SkillTab");
        World.Run(1f);
        World.Click("SkillItem(Clone)[0]/UnlockButton");
        // The kill raises the wave to 2, and the autosave within the next 30 s must write it.
        World.KillEnemy();
        World.Run(30f);
        Assert.Contains("\"waveCount\":2", PlayerPrefs.GetString("UserData"));
        Main.instance.CompleteQuest("BossRaid", 1);
        // Pausing must save: the quest progress made after the autosave has to survive the reload
        // below.
        Engine.Pause(true);
        World.Load(keepSave: true);
        World.Run(0.5f);
        Assert.Equal(2, Main.instance.waveCount);
        Assert.Equal(1, Main.instance.listDailyQuest.Find(x => x.questName == "BossRaid").current);
        // The first skill comes back at level 1, with its OpenFire script rebuilt.
        Assert.Equal(1, Main.instance.playerHeroEntry.heroModel.listSkillModel[0].level);
        Assert.Equal("OpenFire", Main.instance.listSkill[0].skillModel.scriptName);
        Main.instance.AddGold(5);
        double gold = Main.instance.userData.gold;
        // Quitting must save too: the 5 gold added after the last save is kept.
        Engine.Quit();
        World.Load(keepSave: true);
        World.Run(0.5f);
        Assert.Equal(gold, Main.instance.userData.gold);
    }

    [Fact]
    public void SoundSettings_TheTogglesMuteEffectsAndMusic()
    {
        World.Load();
        World.Run(0.5f);
        // Both toggles are clicked off, after which a tap plays no sound.
        World.Click("SoundToggle", "MusicToggle");
        Assert.False(Main.instance.userData.isEnableSound);
        Assert.False(Main.instance.userData.isEnableBGM);
        string log = World.Capture(() =>
        {
            Commands.Tap();
            World.Run(0.1f);
        });
        Assert.DoesNotContain("PlaySound", log);
        Main.instance.SaveGame();
        World.Load(keepSave: true);
        World.Run(0.5f);
        // After the reload both toggles read true while the saved flags are false, so a toggle's
        // value is set while its sound is off. Clicking SoundToggle turns effects back on, as the
        // hit sound shows.
        Assert.True(Commands.Find("SoundToggle").GetComponent<UIToggle>().value);
        Assert.True(Commands.Find("MusicToggle").GetComponent<UIToggle>().value);
        World.Click("SoundToggle");
        log = World.Capture(() =>
        {
            Commands.Tap();
            World.Run(0.1f);
        });
        Assert.Contains("PlaySound sfx_maleeHitLight", log);
    }

    [Fact]
    public void Popups_TheHeroRewardPaysAndTheVideoPopupsClose()
    {
        World.Load();
        World.Run(2f);
        World.Click("DebugAddGold", "SkillTab");
        World.Run(1f);
        // The level-up opens PopupHeroReward; its button pays 650 gold and closes the popup.
        World.Click("HeroItem(Clone)/LevelUpButton");
        double gold = Main.instance.userData.gold;
        World.Click("PopupHeroReward(Clone)/PopupButton");
        Assert.Equal(gold + 650, Main.instance.userData.gold);
        Assert.Null(Commands.Find("PopupHeroReward(Clone)"));
        World.Click("SpecialTab");
        World.Run(1f);
        // The free-golds and free-diamonds popups must each close on their own buttons.
        World.Click("VideoItem(Clone)[1]/WatchButton", "PopupFreeGolds(Clone)/PopupButton", "ShopTab");
        World.Run(1f);
        World.Click("VideoItem(Clone)/WatchButton", "PopupFreeDiamonds(Clone)/PopupButton");
        Assert.Null(Commands.Find("PopupFreeGolds(Clone)"));
        Assert.Null(Commands.Find("PopupFreeDiamonds(Clone)"));
    }

    [Fact]
    public void DebugShortcuts_AddGoldShowAnAdAndJumpToTheNextStage()
    {
        World.Load();
        World.Run(0.5f);
        World.Click("DebugAddGold");
        // From an empty balance, the debug button brings gold to 10000.
        Assert.Equal(10000, Main.instance.userData.gold);
        string log = World.Capture(() => World.Click("DebugShowAds"));
        Assert.Contains("==== Show OpenClick Ads ====", log);
        // DebugNextStage must move to stage index 1, the desert, within 3 s, with its ground
        // material, a total boss wave count of 11 and a new enemy.
        World.Click("DebugNextStage");
        World.Run(3f);
        Assert.Equal(1, Main.instance.stageIndex);
        Assert.Equal("Desert", World.Text("StageLabel"));
        Assert.Equal("Ground_Stage_Desert", Main.instance.groundRenderer.material.name);
        Assert.Equal(11, Main.instance.totalBossWaveCount);
        Assert.NotNull(Main.instance.currentEnemy);
    }

    [Fact]
    public void Screens_OpenOnTheManagerStateAndEnterAndExitByScaleY()
    {
        World.Load();
        World.Run(0.2f);
        Assert.NotNull(Commands.Find("BaseWidget(Clone)"));
        GameObject mainMenu = Commands.Find("MainMenuWidget(Clone)");
        // Screens enter by growing their y scale: 0.2 s in, the menu is part way there, and by 2.2
        // s its scale is 1.
        Assert.InRange(mainMenu.transform.localScale.y, 0.01f, 0.99f);
        World.Run(2f);
        Assert.Equal(1f, mainMenu.transform.localScale.y, 3);
        GameObject mainWidget = Commands.Find("MainWidget(Clone)");
        Commands.Click("AchievementTab");
        World.Run(0.4f);
        // Leaving the main screen shrinks it the same way. 0.4 s in it is part way; after 1.4 s it
        // is destroyed and the achievement screen is current.
        Assert.InRange(mainWidget.transform.localScale.y, 0.01f, 0.99f);
        World.Run(1f);
        // Compared with == rather than Assert.Null because in Unity a destroyed GameObject equals
        // null through the overloaded operator while the C# reference is still set.
        Assert.True(mainWidget == null);
        Assert.Equal(WidgetManagerStateBehavior.ACHIEVEMENT_WIDGET, WidgetManager.instance.currentState);
        Assert.NotNull(Commands.Find("AchievementWidget(Clone)"));
    }

    [Fact]
    public void PollWindow_AnswerSubmitPickConfirmAndClose()
    {
        World.Load();
        World.Run(0.5f);
        // Answers go into Pelvenor.responses in submit order: the option pick at 0, the open reply
        // at 1 and the image pick at 2.
        Commands.Poll();
        World.Click("PollMCOption2", "PollCollectRewardButton", "PollSubmitButton");
        Assert.Equal("Sniper", Pelvenor.responses[0].answer);
        // The open-response label starts with the empty-answer prompt; the reply is typed by
        // setting the label's text.
        Assert.Equal(PelvenorConstants.POLL_EMPTY_MESSAGE, World.Text("PollOpenResponse"));
        Commands.Find("PollOpenResponse").GetComponent<UILabel>().text = "A medic";
        World.Click("PollSubmitButton", "PollCloseButton");
        Assert.Equal("A medic", Pelvenor.responses[1].answer);
        Assert.True(Pelvenor.pelvenorUI.GetComponent<PollWindowUIManager>().textureBorder.activeSelf);
        Pelvenor.rewardThankyouMessageStyle = PJRewardThankyouMessageStyle.PJRewardThankyouMessageStylePopup;
        // Choosing image 3 and confirming stores Snow and logs the opened web address; closing
        // then clears pelvenorUI.
        World.Click("PollImageTexture3", "PollImageMainTexture");
        string log = World.Capture(() => World.Click("PollImageConfirmButton"));
        Assert.Equal("Snow", Pelvenor.responses[2].answer);
        Assert.Contains("OpenURL https://example.com/web/Snow", log);
        World.Click("PollCloseButton");
        Assert.Null(Pelvenor.pelvenorUI);
        Assert.Equal(3, Pelvenor.responses.Count);
    }

    [Fact]
    public void NumberDisplay_UnitsThenEPlus()
    {
        World.Load();
        // Below 1000 the value shows two decimals and no suffix. K applies at 1e3, M at 1e6 and ac
        // at 1e21, and 1e24 switches to an E+ form.
        Assert.Equal("999.99", Main.instance.HumanReadableValueCount(999.99));
        Assert.Equal("1.00K", Main.instance.HumanReadableValueCount(1000));
        Assert.Equal("1.23M", Main.instance.HumanReadableValueCount(1234567));
        Assert.Equal("1.00ac", Main.instance.HumanReadableValueCount(1e21));
        Assert.Equal("1.00E+8", Main.instance.HumanReadableValueCount(1e24));
    }

    [Fact]
    public void TestTemp_PrintsItsIndexWrap()
    {
        World.Load();
        string log = World.Capture(() =>
        {
            // A new TestTemp component gets one 0.03 s step. The two lines it prints must be
            // adjacent, joined by Environment.NewLine so that the expected text matches the
            // platform's line ending.
            new GameObject("TestTemp").AddComponent<TestTemp>();
            Engine.Step(0.03f);
        });
        Assert.Contains("enenyIndex++ = 5" + Environment.NewLine + "enemyIndex %= count = 0", log);
    }
}
