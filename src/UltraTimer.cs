/*
 * On activation, sets every listed skill's lastActiveTime to the start of yesterday, then keeps
 * this skill marked active for 5 counted seconds in 0.02-second steps.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

public class UltraTimer : SpecialSkill {
	
	protected override void OnActiveProcess() {
		// ToBinary stores the DateTime as a long, the form in which lastActiveTime is kept.
		DateTime lastResetTime = DateTime.Today.AddDays(-1);
		foreach (Skill skill in Main.instance.listSkill) {
			skill.skillModel.lastActiveTime = lastResetTime.ToBinary();
		}
		StartCoroutine(WaitForActiveTime());
	}

	IEnumerator WaitForActiveTime() {
		float activeTime = GetActiveTime();
		while (activeTime > 0 && isDoActive) {
			activeTime -= 0.02f;
			yield return new WaitForSeconds(0.02f);
		}
		isDoActive = false;
	}
	
	public override float GetActiveTime() {
		return 5f;
	}
}
