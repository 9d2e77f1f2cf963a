/*
 * Once activated, calls Main.instance.Tap about every 0.033 seconds until 10 units of counted time
 * run out (roughly 300 taps) or isDoActive is cleared.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TripleTap10 : SpecialSkill {
	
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
		return 10f;
	}
}
