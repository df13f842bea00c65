/*
 * Moves a skinned running zombie along its negative local x axis at runSpeed while it is on
 * screen, and turns it into a Spine ragdoll when hit or tipped over. Start applies the skin,
 * builds the single Run enumerator and sets a mass 20 times the level's obstacle weight factor.
 * OnBecameVisible resumes that enumerator and OnBecameInvisible pauses it. StopAnimation ends
 * movement for good by marking the zombie dead and destroying the rigidbody.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;

public class RunningZombie : Zombie
{
	public SkeletonAnimation skeletonAnimation;

	[SpineAnimation]
	public string animationName;

	[Space(15f)]
	public float idleAnimationSpeed = 0.7f;

	[SpineAnimation]
	public string idleAnimationName;

	public float runAnimationSpeed = 1f;

	[SpineSkin]
	public string skinName;

	[Space(15f)]
	public float runSpeed = 1f;

	private IEnumerator moveZombie;

	private bool canMove;

	private bool roarSoundPlayed;

	private void Start()
	{
		this.skeletonAnimation.skeleton.SetSkin(this.skinName);
		this.moveZombie = this.Run();
		Vector2 centerOfMass = this._rigidbody2D.centerOfMass;
		// Lowering the centre of mass 0.6 units makes the body harder to tip, since a tilt of 60
		// to 100 degrees kills it in Run.
		centerOfMass.y -= 0.6f;
		this._rigidbody2D.centerOfMass = centerOfMass;
		this._rigidbody2D.mass = LevelController.obstacleWeightsCoef * Zombie.runningZombieWeightCoef;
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
		LevelController.zombieCoins += CoinManager.runningZombieCoins;
		LevelController.Instance.levelMusicController.PlayZombieSplatSound();
		this.StopAnimation();
		for (int i = 0; i < this.colliders.Length; i++)
		{
			this.colliders[i].enabled = false;
		}
		this.skeletonRagdoll.Apply();
		// With a weight factor of 1 the mass is 20, so car velocity (10, 0) gives a push of 20 ×
		// 250 × 10 = 50000 along x. The mass is still readable because Destroy from StopAnimation
		// waits for the end of the frame.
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
		LevelController.zombieCoins += CoinManager.runningZombieCoins;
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
		this.canMove = false;
		state.SetAnimation(0, this.animationName, true);
		state.TimeScale = this.runAnimationSpeed;
		while (this._rigidbody2D != null)
		{
			this._rigidbody2D.MovePosition(this.transform.position + -this.transform.right * this.runSpeed * Time.deltaTime);
			// Only a tilt strictly between 60 and 100 degrees triggers collapse; for example z =
			// 90 kills, z = 270 does not.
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
		state.SetAnimation(0, this.idleAnimationName, true);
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
		this.skeletonAnimation.enabled = false;
		// A live zombie stays active off screen so it can resume; a dead or ragdolled one is
		// deactivated.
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
