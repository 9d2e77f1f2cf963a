/*
 * Controls an enemy's reactions. Hurt plays a damage effect and alternates between two hurt
 * animations unless the enemy is stunned or frozen. Die launches the body with physics, schedules
 * a particle at the spawn point and an explosion, and destroys the object after one second.
 */
using UnityEngine;

public class TapEnemyController : MonoBehaviour {
	public EnemyModel enemyModel;
	public Animator animator;
	int hurtCount;
	bool isDie;
	public GameObject fxExplode;

	public bool isStun;
	public bool isFreeze;
	public GameObject fxDamage;
	public GameObject fxDamageSpawnPos;
	public GameObject fxSpawnParticle;
	public float animationSpeed = 1f;

	public static float explodeForce = 25f;

	/// <summary>
	/// Gravity stays off until Die, so a living enemy does not fall.
	/// </summary>
	void Awake() {
		rigidbody.useGravity = false;
	}

	void Start() {
		animator.speed = animationSpeed;
	}

	public void Init(EnemyModel enemyModel) {
		this.enemyModel = enemyModel;
	}

	public void Hurt() {
		if (isStun || isFreeze) {
			return;
		}
		GameObject newFxDamage = (GameObject)Instantiate(fxDamage, fxDamageSpawnPos.transform.position, fxDamageSpawnPos.transform.rotation);
		Destroy(newFxDamage, 0.5f);

		hurtCount++;
		// The first hurt makes the count 1 (odd) and plays isHurt2, the second plays isHurt1, and
		// so on.
		if (hurtCount % 2 == 0) {
			animator.SetTrigger("isHurt1");
		}
		else {
			animator.SetTrigger("isHurt2");
		}
	}

	public void Die() {
		if (!isDie) {
			animator.SetBool("isDie", true);
			// The direction is up × 1.5 minus forward, normalized, so the body is thrown up and
			// backward; VelocityChange applies explodeForce (25) as an instant change of speed
			// that ignores mass.
			Vector3 dir = ( Vector3.up * 1.5f - transform.forward ).normalized;
			rigidbody.AddForce(dir * explodeForce, ForceMode.VelocityChange);
			rigidbody.useGravity = true;
			// Setting isDie makes any later call to Die do nothing.
			isDie = true;
			Invoke("ShowEnemyParticle", 0f);
			Invoke("ShowExplode", 1f);
			Destroy(gameObject, 1f);
		}
	}

	public void Vanish() {
		Destroy(gameObject);
	}

	void ShowExplode() {
		Instantiate(fxExplode, transform.position, transform.rotation);
	}

	/// <summary>
	/// The particle appears at the object named MonsterSpawnPoint, not at this enemy's position.
	/// </summary>
	void ShowEnemyParticle() {
		GameObject sampleFxSpawnEnemyPoint = GameObject.Find("MonsterSpawnPoint");
		Instantiate(fxSpawnParticle, sampleFxSpawnEnemyPoint.transform.position, Quaternion.identity);
		MasterAudio.PlaySound("sfx_zombie_dead");
	}
}
