/*
 * Serializable save snapshot of progress. PrepareForSaveGameData copies wave, boss, stage, quest
 * and hero state out of Main.instance into these fields and stamps the save time.
 * ProcessLoadGameData copies the fields back into Main.instance and then rebuilds the player hero,
 * every levelled hero and every levelled skill. The defaults describe a new game.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class UserData
{
	public double gold = 0;
	public double diamond = 0;
	public HeroModel playerHeroModel;
	public List<HeroModel> listHeroModel;
	public List<QuestModel> listDailyQuest;
	public int stageIndex = 0;
	public bool isBossFight = false;
	public bool isLeaveBoss = false;
	public int waveCount = 1;
	public int totalWaveCount = 1;
	public int maxWaveCount = 5;
	public int bossWaveCount = 1;
	public int totalBossWaveCount = 1;
	public int maxBossWaveCount = 5;
	public long lastSaveTime = -1;
	public long lastQuestTime = -1;
	public long firstPlayTime = -1;
	public double dayOfPlaying = -1;
	public bool isEnableSound = true;
	public bool isEnableBGM = true;

    public UserData()
	{
	}

	public void PrepareForSaveGameData()
	{
		waveCount = Main.instance.waveCount;
		totalWaveCount = Main.instance.totalWaveCount;
		maxWaveCount = Main.instance.maxWaveCount;
		bossWaveCount = Main.instance.bossWaveCount;
		totalBossWaveCount = Main.instance.totalBossWaveCount;
		maxBossWaveCount = Main. instance.maxBossWaveCount;
		isLeaveBoss = Main.instance.isLeaveBoss;
		isBossFight = Main.instance.isBossFight;
		stageIndex = Main.instance.stageIndex;
		// ToBinary packs the local DateTime, including its Kind, into a long that
		// DateTime.FromBinary can restore.
		lastSaveTime = DateTime.Now.ToBinary();
		// Assigns the same list object, so later quest changes in Main also appear here until the
		// next save.
		listDailyQuest = Main.instance.listDailyQuest;


		// Save HeroModel
		playerHeroModel = Main.instance.playerHeroEntry.heroModel;
		// A fresh list each save holds references to the live hero models, in listHeroEntry order.
		listHeroModel = new List<HeroModel>();
		foreach (HeroEntry item in Main.instance.listHeroEntry)
		{
			listHeroModel.Add(item.heroModel);
		}
	}

	public void ProcessLoadGameData()
	{
		Main.instance.waveCount = this.waveCount;
		Main.instance.totalWaveCount = this.totalWaveCount;
		Main.instance.maxWaveCount = this.maxWaveCount;
		Main.instance.bossWaveCount = this.bossWaveCount;
		Main.instance.totalBossWaveCount = this.totalBossWaveCount;
		Main.instance.maxBossWaveCount = this.maxBossWaveCount;
		Main.instance.isLeaveBoss = this.isLeaveBoss;
		Main.instance.isBossFight = this.isBossFight;
		Main.instance.stageIndex = this.stageIndex;
		Main.instance.listDailyQuest = this.listDailyQuest;

		// Load HeroModel
		Main.instance.playerHeroEntry.heroModel.Load(playerHeroModel);
		Main.instance.CreateMainHero();
		foreach (SkillModel skillModel in Main.instance.playerHeroEntry.heroModel.listSkillModel)
		{
			if (skillModel.level > 0)
			{
				Main.instance.CreateSkill(skillModel, Main.instance.playerHeroEntry.heroModel);
			}
		}

      
        foreach (HeroModel heroModel in listHeroModel)
		{
			// Each saved heroTag must match an entry in listHeroEntry, because Find returns null
			// when none does.
			HeroEntry heroEntry = Main.instance.listHeroEntry.Find(x => x.heroModel.heroTag == heroModel.heroTag);
			heroEntry.heroModel.Load(heroModel);
		}

        // Heroes are created only after every model has been loaded. Level 0 heroes and their
        // skills are skipped.
        foreach (HeroEntry heroEntry in Main.instance.listHeroEntry)
		{
			if (heroEntry.heroModel.level > 0)
			{
				Main.instance.CreateHero(heroEntry.heroModel);
				foreach (SkillModel skillModel in heroEntry.heroModel.listSkillModel)
				{
					if (skillModel.level > 0)
					{
						Main.instance.CreateSkill(skillModel, heroEntry.heroModel);
					}
				}
			}
		}
	}
}
