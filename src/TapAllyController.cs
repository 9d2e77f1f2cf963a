/*
 * Drives an allied hero that attacks on its own. StartActive shows spawn effects, copies the
 * hero's attack wait time into a countdown, and wires animator state-begin events to damage and
 * movement handlers before starting a once-per-second loop. On each tick during battle, while
 * isUseSkill is false, the countdown drops, and at zero the attack trigger fires. The animator
 * states that then begin call OnAttack or OnRPGAttack, which spawn effects and apply damage
 * through Main.instance.DoDamage.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;

public class TapAllyController : TapCharacterController {

	public int heroType;
	bool isDead;
	TweenCallback callbackTweenFunc;
	/// <summary>
	/// Countdown length and current value, counted in one-second loop ticks; StartActive overwrites
	/// both from heroModel.attackWaitTime.
	/// </summary>
	float activeTime = 3f;
	float currentActiveTime = 3f;

	private static int jumpToHash = Animator.StringToHash("Base Layer.JumpTo");
	private static int jumpBackHash = Animator.StringToHash("Base Layer.JumpBack");
	private static int combo1_1Hash = Animator.StringToHash("Base Layer.Combo1_1");
	private static int combo1_2Hash = Animator.StringToHash("Base Layer.Combo1_2");
	private static int combo1_3Hash = Animator.StringToHash("Base Layer.Combo1_3");
	private static int combo1_4Hash = Animator.StringToHash("Base Layer.Combo1_4");

	public override void StartActive() {
		gameObject.SetActive(true);
		if (fxSpawnParticle != null) {
			GameObject newFxSpawnParticle = (GameObject)Instantiate(fxSpawnParticle, fxSpawnPoint.transform.position, Quaternion.identity);
			Destroy(newFxSpawnParticle, 2f);
			MasterAudio.PlaySound("sfx_laser_beam");
		}
		activeTime = heroModel.attackWaitTime;
		currentActiveTime = heroModel.attackWaitTime;
		animator.speed = animationSpeed;
		stateEventHandle.Init();
		stateEventHandle.RegisterOnStateBegin(jumpToHash, OnBeginJumpTo);
		stateEventHandle.RegisterOnStateBegin(jumpBackHash, OnBeginJumpBack);

		// Hero type 3 gets the rocket attack, whose damage lands half a second later in HitEnemy;
		// other types deal damage as soon as their state begins. The state name is built from
		// heroType, so 2 gives "Base Layer.Attack_2".
		if (heroType == 3) {
			stateEventHandle.RegisterOnStateBegin(Animator.StringToHash("Base Layer.Attack_" + heroType), OnRPGAttack);
		} else {
			stateEventHandle.RegisterOnStateBegin(Animator.StringToHash("Base Layer.Attack_" + heroType), OnAttack);
		}

		// Each of the four combo states also deals a hit when it begins.
		stateEventHandle.RegisterOnStateBegin(combo1_1Hash, OnAttack);
		stateEventHandle.RegisterOnStateBegin(combo1_2Hash, OnAttack);
		stateEventHandle.RegisterOnStateBegin(combo1_3Hash, OnAttack);
		stateEventHandle.RegisterOnStateBegin(combo1_4Hash, OnAttack);
		animator.SetInteger("heroType", heroType);
		animator.SetTrigger("isIdle");

		StartCoroutine(WaitForActive());
	}

	IEnumerator WaitForPopup() {
		yield return new WaitForSeconds(2f);
	}

	/// <summary>
	/// Loops while isDead is false; ticks outside BATTLE or while isUseSkill is true do not count
	/// down. With attackWaitTime 3, counted ticks take the countdown to 2, 1 and 0, then it resets
	/// to 3 and Active fires, giving one attack per three counted seconds.
	/// </summary>
	IEnumerator WaitForActive() {
		while (!isDead) {
			if (!isUseSkill && Main.instance.state == GameplayState.BATTLE) {
				currentActiveTime--;
				if (currentActiveTime <= 0) {
					currentActiveTime = activeTime;
					Active();
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	void Active() {
		Combo();
	}

	/// <summary>
	/// Plays the attack animation and a local effect but deals no damage itself; damage comes from
	/// the state-begin handlers.
	/// </summary>
	public override void Attack() {
		
		animator.SetTrigger("isAttack");
		GameObject newFxAttack = (GameObject)Instantiate(fxAttack, fxAttackSpawnPos.transform.position, fxAttackSpawnPos.transform.rotation);
		Destroy(newFxAttack, 0.5f);
	}

	void OnAttack() {
		// Each hit deals a quarter of dps × attackWaitTime; for example, dps 100 and wait 3 give
		// 75 per hit, so four such hits add up to 300.
		double totalDmg = heroModel.dps * heroModel.attackWaitTime / 4f;
		GameObject newFxAttack = (GameObject)Instantiate(fxAttack, fxAttackSpawnPos.transform.position, fxAttackSpawnPos.transform.rotation);
		Destroy(newFxAttack, 0.5f);
		// The bullet is only visual: it flies to the enemy's x in 0.2 seconds and is destroyed as
		// it arrives, and damage below is applied whether or not it was spawned.
		if (Main.instance.currentEnemy != null && fxBullet != null) {
			GameObject newFxBullet = (GameObject)Instantiate(fxBullet, fxAttackSpawnPos.transform.position, fxAttackSpawnPos.transform.rotation);
			newFxBullet.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 0.2f, false).SetEase(Ease.InQuad);
			Destroy(newFxBullet, 0.2f);
		}
		Main.instance.DoDamage(totalDmg, heroModel);
		MasterAudio.PlaySound("sfx_maleeHitLight");
	}

	void OnRPGAttack() {
		if (Main.instance.currentEnemy != null) {
			GameObject newFxAttack = (GameObject)Instantiate(fxAttack, fxAttackSpawnPos.transform.position, fxAttackSpawnPos.transform.rotation);
			Destroy(newFxAttack, 0.5f);
			GameObject fxRPG = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/RPG"), fxAttackSpawnPos.transform.position, fxAttackSpawnPos.transform.rotation);
			Destroy(fxRPG, 2f);
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(fxRPG.transform.DOMoveX(Main.instance.currentEnemy.transform.position.x, 0.5f, false));
			// The Invoke delay matches the 0.5-second rocket tween, so damage is applied when the
			// rocket reaches the enemy's x.
			Invoke("HitEnemy", 0.5f);
		}
	}

	void HitEnemy() {
		// Checks the enemy again because it may be gone in the half second since launch.
		if (Main.instance.currentEnemy != null) {
			MasterAudio.PlaySound("sfx_beam");
			GameObject fxRPGEnemy = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkillPrefabs/RPG_Enemy"), Main.instance.currentEnemy.transform.position + new Vector3(0f, 5f, -5f), fxAttackSpawnPos.transform.rotation);
			Destroy(fxRPGEnemy, 2f);
			double totalDmg = heroModel.dps * heroModel.attackWaitTime / 4f;
			Main.instance.DoDamage(totalDmg, heroModel);
		}
	}

	public void Combo() {
		animator.SetTrigger("isAttack");
	}

	/// <summary>
	/// Stores the callback that OnBeginJumpTo appends to its tween, so the callback used is
	/// whichever one was stored last.
	/// </summary>
	void JumpTo(TweenCallback callbackFuncVal) {
		callbackTweenFunc = callbackFuncVal;
		animator.SetTrigger("isJump");
	}

	/// <summary>
	/// Moves realGo to nearEnemyPos: X and Z tween over 0.2 seconds while Y goes to 0.1 and then to
	/// the target height in two 0.1-second steps, so all parts end together before the stored
	/// callback runs.
	/// </summary>
	void OnBeginJumpTo() {
		Vector3 targetPos = nearEnemyPos.transform.position;
		Sequence mySequenceTask = DOTween.Sequence();
		mySequenceTask.Append(realGo.transform.DOMoveY(0.1f, 0.1f, false));
		mySequenceTask.Append(realGo.transform.DOMoveY(nearEnemyPos.transform.position.y, 0.1f, false));

		Sequence mySequence = DOTween.Sequence();
		mySequence.Join(realGo.transform.DOMoveX(targetPos.x, 0.2f, false));
		mySequence.Join(realGo.transform.DOMoveZ(targetPos.z, 0.2f, false));
		mySequence.Join(mySequenceTask);
		mySequence.AppendCallback (callbackTweenFunc);
	}

	/// <summary>
	/// Mirrors OnBeginJumpTo toward farEnemyPos, but returns to idle instead of calling the stored
	/// callback.
	/// </summary>
	void OnBeginJumpBack() {
		Vector3 targetPos = farEnemyPos.transform.position;
		Sequence mySequenceTask = DOTween.Sequence();
		mySequenceTask.Append(realGo.transform.DOMoveY(0.1f, 0.1f, false));
		mySequenceTask.Append(realGo.transform.DOMoveY(farEnemyPos.transform.position.y, 0.1f, false));

		Sequence mySequence = DOTween.Sequence();
		mySequence.Join(realGo.transform.DOMoveX(targetPos.x, 0.2f, false));
		mySequence.Join(realGo.transform.DOMoveZ(targetPos.z, 0.2f, false));
		mySequence.Join(mySequenceTask);
		mySequence.AppendCallback(() => StartIdle());
	}

	void StartIdle() {
		animator.SetTrigger("isIdle");
	}
}
