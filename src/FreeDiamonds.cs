/*
 * When activated, spawns a popup from popupWidgetPrefab under the scene object named "UI Root",
 * 180 units above its centre, and then grants diamonds through Main.instance.AddDiamond.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FreeDiamonds : VideoAdsShopSkill {
	public GameObject popupWidgetPrefab;

	protected override void OnActiveProcess() {
		StartCoroutine(StartGrantFreeDiamond());
	}

	IEnumerator StartGrantFreeDiamond() {
		GameObject uiRoot = GameObject.Find("UI Root");
		GameObject popupGo = NGUITools.AddChild(uiRoot, popupWidgetPrefab);
		popupGo.transform.localPosition = new Vector3(0, 180, 0);
		popupGo.SetActive(true);
		Debug.Log("=== Show popup for FreeDiamonds ===");

		float activeTime = GetActiveTime();
		// With an active time of 1 the loop body runs once: 10 diamonds are added, activeTime
		// drops to 0, and after a one-second wait isDoActive is cleared.
		while (activeTime > 0 && isDoActive) {
			Main.instance.AddDiamond(10);
			activeTime--;
			yield return new WaitForSeconds(1f);
		}
		isDoActive = false;
	}
	
	public override float GetActiveTime() {
		return 1f;
	}
	
	public override float GetRecoverTime() {
		return 600f;
	}
}
