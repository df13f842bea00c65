/*
 * Controls a zombie with no movement code. It goes limp when HangingZombieTrigger calls
 * ApplyRagdoll or when the base collision handler calls HitZombie. It keeps its rigidbody after a
 * hit. Visibility callbacks only toggle the Spine animation and deactivate a collapsed zombie once
 * it is off screen.
 */
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;

public class HangingZombie : Zombie
{
	public SkeletonAnimation skeletonAnimation;

	[SpineSkin]
	public string skinName;

	private LevelController levelController;

	private bool roarSoundPlayed;

	private void Start()
	{
		this.skeletonAnimation.skeleton.SetSkin(this.skinName);
		Vector2 centerOfMass = this._rigidbody2D.centerOfMass;
		centerOfMass.y -= 0.6f;
		this._rigidbody2D.centerOfMass = centerOfMass;
		this._rigidbody2D.mass = LevelController.obstacleWeightsCoef * Zombie.hangingZombieWeightCoef;
		this.skeletonRagdoll.rootMass = this._rigidbody2D.mass;
	}

	private void OnBecameVisible()
	{
		base.gameObject.SetActive(true);
		if (!this.roarSoundPlayed)
		{
			LevelController.Instance.levelMusicController.PlayZombieRoarSound();
			this.roarSoundPlayed = true;
		}
		this.skeletonAnimation.enabled = true;
	}

	private void OnBecameInvisible()
	{
		this.skeletonAnimation.enabled = false;
		if (this.isZombieDead || this.ragdollApplied)
		{
			base.gameObject.SetActive(false);
		}
	}

	public override void HitZombie()
	{
		if (this.ragdollApplied)
		{
			return;
		}
		// Setting ragdollApplied first makes repeated hits and a later ApplyRagdoll return early,
		// so coins are counted once.
		this.ragdollApplied = true;
		LevelController.zombiesHit++;
		LevelController.zombieCoins += CoinManager.hangingZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
		this.skeletonRagdoll.RootRigidbody.AddForce(LevelController.Instance.carController._rigidbody2D.velocity * this._rigidbody2D.mass * 250f);
	}

	public override void HitZombie(Vector2 force)
	{
		if (this.ragdollApplied)
		{
			return;
		}
		this.ragdollApplied = true;
		LevelController.zombiesHit++;
		LevelController.zombieCoins += CoinManager.hangingZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
		this.skeletonRagdoll.RootRigidbody.AddForce(force);
	}

	/// <summary>
	/// Goes limp without counting a hit, awarding coins or adding force. Because it sets
	/// ragdollApplied, a later HitZombie returns early and awards nothing.
	/// </summary>
	public void ApplyRagdoll()
	{
		if (this.ragdollApplied)
		{
			return;
		}
		this.ragdollApplied = true;
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
	}
}
