/*
 * Drives a skinned Spine enemy that walks or runs toward its left once on screen, and ragdolls it
 * when hit or tipped over. Start picks the movement coroutine and sets the physics mass.
 * OnBecameVisible starts or resumes that coroutine, and OnBecameInvisible pauses it. The hit paths
 * and the tilt check all call StopAnimation, which marks the enemy dead and removes its
 * Rigidbody2D.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class ZombieWithSkins : Zombie
{
    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation]
    public string animationName;
    [SpineAnimation]
    public string idleAnimationName;
    [SpineSkin]
    public string skinName;
    [Space(15)]
    public float idleAnimationSpeed = .7f;
    public float walkAnimationSpeed = 1;
    public float runAnimationSpeed = 1;
    [Space(15)]
    public float walkSpeed = 1;
    public float runSpeed = 1;

    IEnumerator moveZombie;

    bool canMove;

    private void Start()
    {
        skeletonAnimation.skeleton.SetSkin(skinName);
        // Names are matched exactly and case-sensitively, so any other animation name leaves
        // moveZombie unset and the enemy has no mover.
        if (animationName == "Run")
        {
            moveZombie = Run();
        }
        else if (animationName == "walk")
        {
            moveZombie = Walk();
        }  
        // Moves the centre of mass one unit down the body's local y axis, which makes the upright
        // body resist tipping.
        _rigidbody2D.centerOfMass += new Vector2(0, -1);
        _rigidbody2D.mass = LevelController.obstacleWeightsCoef * smallZombieWeightCoef;
        // The ragdoll root gets the same mass as the body, so both react alike.
        skeletonRagdoll.rootMass = _rigidbody2D.mass;
    }

    public override void HitZombie()
    {
        // This guard makes score, coins and sound count only once per enemy, even when several
        // hits arrive.
        if (ragdollApplied) return;
        ragdollApplied = true;

        LevelController.zombiesHit++;
        LevelController.zombieCoins += CoinManager.smallZombieCoins;
        LevelController.Instance.levelMusicController.PlayZombieSplatSound();
        StopAnimation();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }

        skeletonRagdoll.Apply();
        // The push follows the car's velocity, scaled by mass times 250: a car moving at (10, 0)
        // into a mass-2 body gives a force of (5000, 0).
        skeletonRagdoll.RootRigidbody.AddForce(LevelController.Instance.carController._rigidbody2D.velocity * _rigidbody2D.mass * 250);
    }

    public override void HitZombie(Vector2 force)
    {
        if (ragdollApplied) return;
        ragdollApplied = true;

        LevelController.zombiesHit++;
        LevelController.zombieCoins += CoinManager.smallZombieCoins;
        LevelController.Instance.levelMusicController.PlayZombieSplatSound();
        StopAnimation();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }

        skeletonRagdoll.Apply();
        skeletonRagdoll.RootRigidbody.AddForce(force);
    }

    void HandleEvent(TrackEntry trackEntry, Spine.Event e)
    {
        // Events in the walk animation gate movement: the first name allows it and the second
        // stops it, so the body only slides between them.
        if (e.Data.Name == "nohadole")
            canMove = true;
        else if (e.Data.Name == "nohahore")
            canMove = false;
    }

    IEnumerator Walk()
    {
        Spine.AnimationState state = skeletonAnimation.state;
        canMove = false;
        state.SetAnimation(0, animationName, true);
        state.TimeScale = walkAnimationSpeed;
        while (_rigidbody2D != null)
        {
            if (canMove)
            {
                _rigidbody2D.MovePosition(transform.position + -transform.right * walkSpeed * Time.deltaTime);
            }
            // eulerAngles.z runs from 0 to 360, so a tilt strictly between 60 and 100 degrees
            // kills the enemy: 75 does, while 45 or 120 does not.
            if(transform.eulerAngles.z > 60)
            {
                if(transform.eulerAngles.z < 100)
                {
                    StopAnimation();
                    KillZombie();
                }
            }
            yield return null;
        }

        state.SetAnimation(0, idleAnimationName, true);
        state.TimeScale = idleAnimationSpeed;
    }

    IEnumerator Run()
    {
        Spine.AnimationState state = skeletonAnimation.state;
        canMove = false;
        state.SetAnimation(0, animationName, true);
        state.TimeScale = runAnimationSpeed;
        while (_rigidbody2D != null)
        {
            // Unlike Walk, running ignores the animation events and moves every frame.
            _rigidbody2D.MovePosition(transform.position + -transform.right * runSpeed * Time.deltaTime);

            if (transform.eulerAngles.z > 60)
            {
                if (transform.eulerAngles.z < 100)
                {
                    StopAnimation();
                    KillZombie();
                }
            }
            yield return null;
        }

        state.SetAnimation(0, idleAnimationName, true);
        state.TimeScale = idleAnimationSpeed;
    }

    bool roarSoundPlayed;
    public void StartMove()
    {
        if (isZombieDead)
            return;
        // The same enumerator instance is reused, so starting it after OnBecameInvisible resumes
        // the loop at its last yield rather than setting the animation again.
        StartCoroutine(moveZombie);
    }

    private void OnBecameVisible()
    {
        gameObject.SetActive(true);
        if (!roarSoundPlayed)
        {
            LevelController.Instance.levelMusicController.PlayZombieRoarSound();
            roarSoundPlayed = true;
        }

        StartMove();
        skeletonAnimation.enabled = true;
        skeletonAnimation.state.Event += HandleEvent;
    }

    private void OnBecameInvisible()
    {
        StopCoroutine(moveZombie);
        skeletonAnimation.enabled = false;
        skeletonAnimation.state.Event -= HandleEvent;

        // Living enemies stay active so they can resume when seen again, while dead or ragdolled
        // ones are switched off.
        if(isZombieDead || ragdollApplied)
            gameObject.SetActive(false);
    }

    public void StopAnimation()
    {
        isZombieDead = true;
        StopCoroutine(moveZombie);
        Destroy(_rigidbody2D);
    }
}
