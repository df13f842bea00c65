/*
 * Moves a small zombie in steps driven by its walk animation. Spine events toggle canMove, and the
 * Walk coroutine advances the rigidbody only on frames when canMove is true. The event handler is
 * subscribed when the zombie becomes visible and removed when it leaves the screen, alongside
 * resuming and pausing the coroutine. Hits and tipping over end movement through StopAnimation and
 * switch to a Spine ragdoll, with CoinManager.smallZombieCoins awarded once, guarded by
 * ragdollApplied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;

public class SmallZombie : Zombie
{
	public SkeletonAnimation skeletonAnimation;

	[SpineAnimation]
	public string idleAnimation;

	public float idleAnimationSpeed = 0.7f;

	public float walkAnimationSpeed = 1f;

	[Space(18f)]
	[SpineAnimation]
	public string walkAnimation;

	public float walkSpeed = 1f;

	private bool canMove;

	private bool roarSoundPlayed;

	private IEnumerator moveZombie;

	private void Start()
	{
		this.moveZombie = this.Walk();
		Vector2 centerOfMass = this._rigidbody2D.centerOfMass;
		centerOfMass.y -= 0.6f;
		this._rigidbody2D.centerOfMass = centerOfMass;
		this._rigidbody2D.mass = LevelController.obstacleWeightsCoef * Zombie.smallZombieWeightCoef;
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
		LevelController.zombieCoins += CoinManager.smallZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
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
		LevelController.zombieCoins += CoinManager.smallZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		this.StopAnimation();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
		this.skeletonRagdoll.RootRigidbody.AddForce(force);
	}

	/// <summary>
	/// Only the two named events change canMove and any other event is ignored, so the zombie moves
	/// from one named event until the other within each animation cycle.
	/// </summary>
	private void HandleEvent(TrackEntry trackEntry, global::Spine.Event e)
	{
		string name = e.Data.Name;
		if (name == "nohadole")
		{
			this.canMove = true;
		}
		else if (name == "nohahore")
		{
			this.canMove = false;
		}
	}

	private IEnumerator Walk()
	{
		Spine.AnimationState state = this.skeletonAnimation.state;
		// Starts held still so the body does not move before the animation's first event sets
		// canMove.
		this.canMove = false;
		state.SetAnimation(0, this.walkAnimation, true);
		state.TimeScale = this.walkAnimationSpeed;
		while (this._rigidbody2D != null)
		{
			if (this.canMove)
			{
				this._rigidbody2D.MovePosition(this.transform.position + -this.transform.right * this.walkSpeed * Time.deltaTime);
			}
			// Checked every frame even while held still, so a zombie knocked to a tilt between 60
			// and 100 degrees collapses mid-step.
			if (this.transform.eulerAngles.z > 60f)
			{
				if (this.transform.eulerAngles.z < 100f)
				{
					this.StopAnimation();
					this.KillZombie();
				}
			}
			yield return null;
		}
		state.SetAnimation(0, this.idleAnimation, true);
		state.TimeScale = this.idleAnimationSpeed;
	}

	public void StartMove()
	{
		if (this.isZombieDead)
		{
			return;
		}
		base.StartCoroutine(this.moveZombie);
	}

	private void OnBecameVisible()
	{
		base.gameObject.SetActive(true);
		if (!this.roarSoundPlayed)
		{
			LevelController.Instance.levelMusicController.PlayZombieRoarSound();
			this.roarSoundPlayed = true;
		}
		this.StartMove();
		this.skeletonAnimation.enabled = true;
		// Paired with the removal in OnBecameInvisible so the handler only runs while the zombie
		// is on screen.
		this.skeletonAnimation.state.Event += this.HandleEvent;
	}

	private void OnBecameInvisible()
	{
		base.StopCoroutine(this.moveZombie);
		this.skeletonAnimation.enabled = false;
		this.skeletonAnimation.state.Event -= this.HandleEvent;
		// Dead or ragdolled zombies are deactivated once off screen; live ones stay active to
		// resume walking.
		if (this.isZombieDead || this.ragdollApplied)
		{
			base.gameObject.SetActive(false);
		}
	}

	public void StopAnimation()
	{
		this.isZombieDead = true;
		base.StopCoroutine(this.moveZombie);
		UnityEngine.Object.Destroy(this._rigidbody2D);
	}
}
