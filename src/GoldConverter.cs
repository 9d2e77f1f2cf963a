/*
 * On activation, creates a gold treasure whose size grows with the boss wave count, hands it to
 * Main.instance.CreateTreasure, and keeps the skill marked active for a short span. The detail
 * text uses the same formula and is rebuilt on every wave update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class GoldConverter : SpecialSkill {
	protected override void OnInitProcess() {
		// Subscribing here makes UpdateSkillDetail run whenever Main raises UpdateWave, so the
		// shown amount follows the current wave.
		Main.instance.UpdateWave += OnUpdateWave;
	}

	void OnUpdateWave() {
		UpdateSkillDetail();
	}
	
	protected override void OnActiveProcess() {
		// The amount is base × increasement^(bossWaves + 10) × 13, since 5 × 2 + 3 = 13; for
		// example, base 1 and increasement 1 give 13.
		double totalTreasure = Main.instance.enemyGoldBase * Math.Pow(Main.instance.enemyGoldIncreasement, Main.instance.totalBossWaveCount + 10) * 5f * 2f + Main.instance.enemyGoldBase * Math.Pow(Main.instance.enemyGoldIncreasement, Main.instance.totalBossWaveCount + 10) * 3f;
		// isAd is false, so opening this chest spawns coins rather than showing an ad.
		TreasureModel treasureModel = new TreasureModel("Gold Converter", TreasureType.GOLD, totalTreasure, 1, false);
		Main.instance.CreateTreasure(treasureModel, true);
		StartCoroutine(WaitForActiveTime());
	}

	IEnumerator WaitForActiveTime() {
		float activeTime = GetActiveTime();
		while (activeTime > 0 && isDoActive) {
			// activeTime drops by 0.2 on each 0.02-second wait, so the 5 units pass in 25 steps,
			// about half a second of real time.
			activeTime -= 0.2f;
			yield return new WaitForSeconds(0.02f);
		}
		isDoActive = false;
	}
	
	public override float GetActiveTime() {
		return 5f;
	}

	public override string GetDetail() {
		// Same formula as OnActiveProcess, formatted into the model's detail template with a
		// human-readable value.
		double totalTreasure = Main.instance.enemyGoldBase * Math.Pow(Main.instance.enemyGoldIncreasement, Main.instance.totalBossWaveCount + 10) * 5f * 2f + Main.instance.enemyGoldBase * Math.Pow(Main.instance.enemyGoldIncreasement, Main.instance.totalBossWaveCount + 10) * 3f;
		return string.Format(specialSkillModel.detail, Main.instance.HumanReadableValueCount(totalTreasure));
	}
}
