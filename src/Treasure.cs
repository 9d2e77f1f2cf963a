/*
 * Runs a treasure chest's life through its animator. Init starts it and may open it at once; the
 * Start state begins a wait after which an unopened chest plays its destroy animation; a click
 * opens it. The isOpen and isDestroy flags make opening and expiry exclusive, so only the first to
 * happen takes effect. When the Open state begins, the chest shows an ad or spawns coins at
 * mid-animation, and the object destroys itself when the Open or Destroy state ends.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Treasure : MonoBehaviour {
	
	
	public Animator treasureAnimator;
	public SampleMecanimEventHandler stateEventHandle;
	public GameObject treasureGo;
	public TreasureModel treasureModel;
	
	private static int startStateHash = Animator.StringToHash("Base Layer.Start");
	private static int openStateHash = Animator.StringToHash("Base Layer.Open");
	private static int destroyStateHash = Animator.StringToHash("Base Layer.Destroy");
	private bool isAutoOpen;
	private bool isOpen;
	private bool isDestroy;
	public float waitTime = 5.0f;

	void Start() {
		stateEventHandle.Init();
		stateEventHandle.RegisterOnStateBegin(startStateHash, OnStart);
		stateEventHandle.RegisterOnStateEnd(openStateHash, OnEndOpen);
		stateEventHandle.RegisterOnStateBegin(openStateHash, OnBeginOpen);
		stateEventHandle.RegisterOnStateEnd(destroyStateHash, OnEndDestroy);
	}

	public void Init(TreasureModel treasureModel, bool isAutoOpen) {
		isOpen = false;
		isDestroy = false;
		this.treasureModel = treasureModel;
		this.isAutoOpen = isAutoOpen;
		treasureAnimator.SetTrigger("isStart");
		// The flags were just reset, so this fires whenever isAutoOpen is true.
		if (isAutoOpen && !isOpen && !isDestroy) {
			isOpen = true;
			treasureAnimator.SetTrigger("isOpen");
		}
	}

	void OnStart() {
		StartCoroutine(WaitForDestroy());
	}

	void OnEndOpen() {
		Destroy(gameObject);
	}

	void OnEndDestroy() {
		Destroy(gameObject);
	}

	IEnumerator WaitForDestroy() {
		yield return new WaitForSeconds(waitTime);
		// Expires only if the chest was neither clicked nor auto-opened within waitTime (5 seconds
		// by default).
		if (!isOpen && !isDestroy) {
			isDestroy = true;
			treasureAnimator.SetTrigger("isDestroy");
		}
	}

	private void OnMouseDown() {
		if (!isOpen && !isDestroy) {
			isOpen = true;
			treasureAnimator.SetTrigger("isOpen");
		}
	}

	void OnBeginOpen() {
		if (treasureModel.isAd) {
			StartCoroutine(WaitToShowAd(0.5f));
		}
		else {
			StartCoroutine(WaitToSpawnCoin(0.5f));
		}
	}

	IEnumerator WaitToSpawnCoin(float spawnTime) {
		// Waits until the Open state is halfway through (normalizedTime 0.5) before paying out.
		while (treasureAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < spawnTime) {
			yield return null;
		}
		Main.instance.SpawnGoldCoinInTreasure(treasureModel.value);
	}

	IEnumerator WaitToShowAd(float spawnTime) {
		while (treasureAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < spawnTime) {
			yield return null;
		}
		Main.instance.ShowAdController(treasureModel);
	}
}
