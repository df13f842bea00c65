/*
 * Moves a large zombie along its negative local x axis while it is on screen, at a walking or
 * running pace picked at random in Start. It turns into a Spine ragdoll when hit or when it tips
 * over. Start builds both movement enumerators once; OnBecameVisible starts the chosen one and
 * OnBecameInvisible pauses it. StopAnimation marks the zombie dead and destroys its rigidbody,
 * which ends the movement loops. The hit methods award coins and count the hit once, guarded by
 * ragdollApplied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;

public class BigZombie : Zombie
{
	public SkeletonAnimation skeletonAnimation;

	[Space(18f)]
	[SpineAnimation]
	public string idleAnimation;

	public float idleAnimationSpeed = 1f;

	[SpineAnimation]
	public string walkAnimation;

	public float walkAnimationSpeed = 1f;

	[SpineAnimation]
	public string runAnimation;

	public float runAnimationSpeed = 1f;

	public float runningSpeed = 1f;

	public float walkingSpeed = 1f;

	private bool run;

	private bool roarSoundPlayed;

	private IEnumerator runZombie;

	private IEnumerator moveZombie;

	private void Start()
	{
		// Range with int arguments excludes 99, so values 0 to 98 are possible and 50 of those 99
		// outcomes pick running.
		if (UnityEngine.Random.Range(0, 99) < 50)
		{
			this.run = true;
		}
		this.moveZombie = this.Walk();
		this.runZombie = this.Run();
		// Lowering the centre of mass by 0.6 units makes the body harder to tip. This matters
		// because a tilt between 60 and 100 degrees kills it in the movement loops.
		Vector2 centerOfMass = this._rigidbody2D.centerOfMass;
		centerOfMass.y -= 0.6f;
		this._rigidbody2D.centerOfMass = centerOfMass;
		this._rigidbody2D.mass = LevelController.obstacleWeightsCoef * Zombie.bigZombieWeightCoef;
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
		LevelController.zombieCoins += CoinManager.bigZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		// StopAnimation destroys the rigidbody, but Unity defers Destroy to the end of the frame,
		// so its mass is still readable in the force below.
		this.StopAnimation();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
		// Force scales with car velocity and this body's mass; with mass 5 and car velocity (10,
		// 0) the push is (12500, 0).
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
		LevelController.zombieCoins += CoinManager.bigZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		this.StopAnimation();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
		this.skeletonRagdoll.RootRigidbody.AddForce(force);
	}

	private IEnumerator Run()
	{
		Spine.AnimationState state = this.skeletonAnimation.state;
		state.SetAnimation(0, this.runAnimation, true);
		state.TimeScale = this.runAnimationSpeed;
		while (this._rigidbody2D != null)
		{
			this._rigidbody2D.MovePosition(this.transform.position + -this.transform.right * this.runningSpeed * Time.deltaTime);
			// Euler z is reported in 0 to 360, so only a tilt strictly between 60 and 100 degrees,
			// such as 75, kills the zombie; a tilt the other way such as 300 does not.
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
		// Reached only after the rigidbody is gone, so a dead zombie is left on the idle loop.
		state.SetAnimation(0, this.idleAnimation, true);
		state.TimeScale = this.idleAnimationSpeed;
	}

	private IEnumerator Walk()
	{
		Spine.AnimationState state = this.skeletonAnimation.state;
		state.SetAnimation(0, this.walkAnimation, true);
		state.TimeScale = this.walkAnimationSpeed;
		while (this._rigidbody2D != null)
		{
			this._rigidbody2D.MovePosition(this.transform.position + -this.transform.right * this.walkingSpeed * Time.deltaTime);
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
		if (this.run)
		{
			base.StartCoroutine(this.runZombie);
		}
		else
		{
			base.StartCoroutine(this.moveZombie);
		}
	}

	public void StopAnimation()
	{
		this.isZombieDead = true;
		base.StopCoroutine(this.moveZombie);
		base.StopCoroutine(this.runZombie);
		UnityEngine.Object.Destroy(this._rigidbody2D);
	}

	private void OnBecameVisible()
	{
		if (!this.roarSoundPlayed)
		{
			LevelController.Instance.levelMusicController.PlayZombieRoarSound();
			this.roarSoundPlayed = true;
		}
		base.gameObject.SetActive(true);
		this.StartMove();
		this.skeletonAnimation.enabled = true;
	}

	private void OnBecameInvisible()
	{
		base.StopCoroutine(this.moveZombie);
		base.StopCoroutine(this.runZombie);
		this.skeletonAnimation.enabled = false;
		// Off-screen live zombies stay active so they can resume; dead or ragdolled ones are
		// deactivated.
		if (this.isZombieDead || this.ragdollApplied)
		{
			base.gameObject.SetActive(false);
		}
	}
}
