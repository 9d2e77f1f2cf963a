/*
 * Base component holding the scene references, effect prefabs and hero data shared by the player
 * and ally controllers; Init assigns the HeroModel, and StartActive and Attack are empty hooks for
 * subclasses to override.
 */
using UnityEngine;
using DG.Tweening;

public class TapCharacterController : MonoBehaviour {

	public HeroModel heroModel;
	public Animator animator;
	public GameObject realGo;
	public GameObject nearEnemyPos;
	public GameObject farEnemyPos;
	public GameObject fxAttack;
	public GameObject fxBullet;
	public GameObject fxAttackSpawnPos;
	public GameObject fxBeamSpawnPos;
	public GameObject fxHeadSpawnPos;
	public SkillModel activeSkillModel;
	public SampleMecanimEventHandler stateEventHandle;

	/// <summary>
	/// While true, the ally countdown loop skips its ticks; the player controller clears it on
	/// landing.
	/// </summary>
	public bool isUseSkill;
	public GameObject fxSpawnPoint;
	public GameObject fxSpawnParticle;
	public float animationSpeed = 1f;

	public void Init(HeroModel heroModel) {
		this.heroModel = heroModel;
	}

	public virtual void StartActive() {
		
	}

	public virtual void Attack() {
		
	}
}
