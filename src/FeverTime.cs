/*
 * Once activated, calls Main.instance.Tap about every 0.033 seconds until 20 units of counted time
 * run out (roughly 606 taps) or isDoActive is cleared, then clears isDoActive itself.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FeverTime : VideoAdsSpecialSkill {
	
	protected override void OnActiveProcess() {
		StartCoroutine(StartTap());
	}
	
	IEnumerator StartTap() {
		float activeTime = GetActiveTime();
		while (activeTime > 0 && isDoActive) {
			Main.instance.Tap();
			activeTime -= 0.033f;
			yield return new WaitForSeconds(0.033f);
		}
		isDoActive = false;
	}

	public override float GetActiveTime() {
		return 20f;
	}

	public override float GetRecoverTime() {
		return 600f;
	}
}
