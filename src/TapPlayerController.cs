/*
 * Controls the player character. StartActive registers jump state handlers and plays spawn
 * effects, Attack plays the attack animation with a bullet aimed near the current enemy, and
 * JumpTo starts a jump whose end notifies a caller by message. The forward jump goes to
 * farEnemyPos and sends callBackFunc to callBackGo; the jump back goes to nearEnemyPos, clears
 * isUseSkill and returns to idle.
 */
using UnityEngine;
using DG.Tweening;

public class TapPlayerController : TapCharacterController {

	public GameObject callBackGo;
	public string callBackFunc;

	private static int jumpToHash = Animator.StringToHash("Base Layer.JumpTo");
	private static int jumpBackHash = Animator.StringToHash("Base Layer.JumpBack");

	public override void StartActive() {
		gameObject.SetActive(true);
		animator.speed = animationSpeed;
		stateEventHandle.Init();
		stateEventHandle.RegisterOnStateBegin(jumpToHash, OnBeginJumpTo);
		stateEventHandle.RegisterOnStateBegin(jumpBackHash, OnBeginJumpBack);

		if (fxSpawnParticle != null) {
			GameObject newFxSpawnParticle = (GameObject)Instantiate(fxSpawnParticle, fxSpawnPoint.transform.position, Quaternion.identity);
			Destroy(newFxSpawnParticle, 2f);
			MasterAudio.PlaySound("sfx_laser_beam");
		}
	}

	public override void Attack() {
		animator.SetTrigger("isAttack");
		GameObject newFxAttack = (GameObject)Instantiate(fxAttack, fxAttackSpawnPos.transform.position, fxAttackSpawnPos.transform.rotation);
		Destroy(newFxAttack, 0.5f);
		if (Main.instance.currentEnemy != null && fxBullet != null) {
			GameObject newFxBullet = (GameObject)Instantiate(fxBullet, fxAttackSpawnPos.transform.position, fxAttackSpawnPos.transform.rotation);
			// The bullet target is scattered around the enemy, shifted up by -2 to 12 and right by
			// -2 to 2; no damage is dealt here.
			Vector3 enemyPos = Main.instance.currentEnemy.transform.position + Vector3.up * (Random.Range(0f, 14f) - 2f) + Vector3.right * (Random.Range(0f, 4f) - 2f);
			newFxBullet.transform.DOMove(enemyPos, 0.2f, false).SetEase(Ease.InQuad);
			Destroy(newFxBullet, 0.2f);
		}
		MasterAudio.PlaySound("sfx_maleeHitLight");
	}

	/// <summary>
	/// These must be set before the JumpTo state begins, because the forward jump's tween sends the
	/// method named here, via SendMessage, when it finishes.
	/// </summary>
	public void JumpTo(GameObject callBackGoVal, string callBackFuncVal) {
		callBackGo = callBackGoVal;
		callBackFunc = callBackFuncVal;
		animator.SetTrigger("isJump");
	}

	/// <summary>
	/// X and Z tween to farEnemyPos over 0.5 seconds while Y rises to 0.8 and falls to 0 in two
	/// 0.25-second steps, so the arc and the travel finish together.
	/// </summary>
	void OnBeginJumpTo() {
		Vector3 targetPos = farEnemyPos.transform.position;
		Sequence mySequenceTask = DOTween.Sequence();
		mySequenceTask.Append(realGo.transform.DOMoveY(0.8f, 0.25f, false));
		mySequenceTask.Append(realGo.transform.DOMoveY(0f, 0.25f, false));

		Sequence mySequence = DOTween.Sequence();
		mySequence.Join(realGo.transform.DOMoveX(targetPos.x, 0.5f, false));
		mySequence.Join(realGo.transform.DOMoveZ(targetPos.z, 0.5f, false));
		mySequence.Join(mySequenceTask);
		mySequence.AppendCallback(() => JumpToCallBackFunc());
	}

	void JumpToCallBackFunc() {
		callBackGo.SendMessage(callBackFunc);
	}

	/// <summary>
	/// Same arc, back to nearEnemyPos, ending in idle rather than the caller's message.
	/// </summary>
	void OnBeginJumpBack() {
		Vector3 targetPos = nearEnemyPos.transform.position;
		Sequence mySequenceTask = DOTween.Sequence();
		mySequenceTask.Append(realGo.transform.DOMoveY(0.8f, 0.25f, false));
		mySequenceTask.Append(realGo.transform.DOMoveY(0f, 0.25f, false));

		Sequence mySequence = DOTween.Sequence();
		mySequence.Join(realGo.transform.DOMoveX(targetPos.x, 0.5f, false));
		mySequence.Join(realGo.transform.DOMoveZ(targetPos.z, 0.5f, false));
		mySequence.Join(mySequenceTask);
		mySequence.AppendCallback(() => StartIdle());
	}

	/// <summary>
	/// Landing back clears isUseSkill before the character returns to idle.
	/// </summary>
	void StartIdle() {
		isUseSkill = false;
		animator.SetTrigger("isIdle");
	}
}
