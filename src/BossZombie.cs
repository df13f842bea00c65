/*
 * Represents a boss zombie with no movement code: it plays a looping animation once visible and
 * collapses into a Spine ragdoll when hit. Start sets its mass to the level's obstacle weight
 * factor times 30. Each hit path awards CoinManager.bossZombieCoins once, guarded by
 * ragdollApplied.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BossZombie : Zombie
{
	public SkeletonAnimation skeletonAnimation;

	[SpineAnimation]
	public string animationName;

	[Space(15f)]
	public float idleAnimationSpeed = 0.7f;

	[SpineAnimation]
	public string idleAnimationName;

	public float animationSpeed = 1f;

	private bool roarSoundPlayed;

	private void Start()
	{
		this._rigidbody2D.mass = LevelController.obstacleWeightsCoef * Zombie.bossZombieWeightCoef;
		this.skeletonRagdoll.rootMass = this._rigidbody2D.mass;
	}

	public override void HitZombie()
	{
		if (this.ragdollApplied)
		{
			return;
		}
		this.ragdollApplied = true;
		LevelController.zombiesHit++;
		LevelController.zombieCoins += CoinManager.bossZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		// Only marks the zombie dead and destroys its rigidbody; destruction waits until the end
		// of the frame, so the mass read below still works.
		this.StopAnimation();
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
		LevelController.zombieCoins += CoinManager.bossZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		this.StopAnimation();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
		this.skeletonRagdoll.RootRigidbody.AddForce(force);
	}

	public void StopAnimation()
	{
		this.isZombieDead = true;
		UnityEngine.Object.Destroy(this._rigidbody2D);
	}

	private void OnBecameVisible()
	{
		Spine.AnimationState state = this.skeletonAnimation.state;
		// SetAnimation restarts the loop from its beginning on every visibility event.
		state.SetAnimation(0, this.animationName, true);
		state.TimeScale = this.animationSpeed;
		if (!this.roarSoundPlayed)
		{
			LevelController.Instance.levelMusicController.PlayZombieRoarSound();
			this.roarSoundPlayed = true;
		}
		this.skeletonAnimation.enabled = true;
	}
}
