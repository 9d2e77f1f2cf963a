using UnityEngine;
using Xunit;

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
        Assert.Equal("Loading ... 20%", World.Text("LoadingText"));
        World.Run(4.5f);
        Assert.NotNull(Object.FindObjectOfType<Main>());
    }

    [Fact]
    public void GameStart_NewGameSpawnsTheFirstEnemy()
    {
        World.Load();
        World.Run(0.5f);
        Assert.Equal(GameplayState.BATTLE, Main.instance.state);
        Assert.Equal(1, Main.instance.playerHeroEntry.heroModel.level);
        Assert.NotNull(Main.instance.currentEnemy);
        Assert.Equal("1 / 5", World.Text("WaveLabel"));
    }

    [Fact]
    public void Tap_KillsTheEnemyAndTheNextWaveComes()
    {
        World.Load();
        World.Run(0.5f);
        Commands.Tap();
        Engine.Step(0.03f);
        Assert.Equal("10.50 HP", World.Text("HpLabel"));
        World.KillEnemy();
        World.Run(0.5f);
        Assert.Equal("2 / 5", World.Text("WaveLabel"));
        Assert.NotNull(Main.instance.currentEnemy);
    }

    [Fact]
    public void Coins_FlyToTheCounterAndAddTheirGold()
    {
        World.Load();
        World.Run(0.5f);
        World.KillEnemy();
        Assert.Equal(0, Main.instance.userData.gold);
        World.Run(2f);
        Assert.Equal(2.2, Main.instance.userData.gold, 6);
        Assert.Equal("2.20", World.Text("GoldLabel"));
    }
}
