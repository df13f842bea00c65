/*
 * Drops the linked hanging zombie into its ragdoll when a collider on layer 8 enters this trigger.
 */
using UnityEngine;

public class HangingZombieTrigger : MonoBehaviour
{
	public HangingZombie hangingZombie;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.layer == 8)
		{
			this.hangingZombie.ApplyRagdoll();
		}
	}
}
