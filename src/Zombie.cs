/*
 * Holds the shared state and collision handling for the zombie types. A first contact on layer 8
 * calls the parameterless HitZombie, one on layer 21 calls the force overload, and KillZombie
 * collapses a zombie without a hit. Static weight factors set each subclass's mass.
 */
using Spine.Unity.Modules;
using UnityEngine;

public abstract class Zombie : MonoBehaviour
{
	public Rigidbody2D _rigidbody2D;

	public Collider2D[] colliders;

	public SkeletonRagdoll2D skeletonRagdoll;

	public bool ragdollApplied;

	public static float smallZombieWeightCoef = 2f;

	public static float runningZombieWeightCoef = 20f;

	public static float bigZombieWeightCoef = 5f;

	public static float hangingZombieWeightCoef = 4f;

	public static float bossZombieWeightCoef = 30f;

	public bool isZombieDead;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (this.ragdollApplied)
		{
			return;
		}
		if (collision.contacts[0].collider.gameObject.layer == 8 && !this.isZombieDead)
		{
			this.isZombieDead = true;
			this.HitZombie();
		}
		else if (collision.contacts[0].collider.gameObject.layer == 21 && !this.isZombieDead)
		{
			this.isZombieDead = true;
			// Negating (right.y, -right.x) gives the parent's right turned 90 degrees
			// counterclockwise: right (1, 0) yields (0, 1), which with mass 5 becomes (0, 12500).
			Vector2 pushForce = -new Vector2(collision.contacts[0].collider.transform.parent.right.y, -collision.contacts[0].collider.transform.parent.right.x);
			pushForce *= this._rigidbody2D.mass * 2500f;
			this.HitZombie(pushForce);
		}
	}

	/// <summary>
	/// Unlike HitZombie, counts no hit and awards no coins; the ragdoll simply drops under a
	/// downward push of 1500.
	/// </summary>
	public void KillZombie()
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
		this.skeletonRagdoll.RootRigidbody.AddForce(Vector2.down * 1500f);
	}

	public abstract void HitZombie();

	public abstract void HitZombie(Vector2 force);
}
