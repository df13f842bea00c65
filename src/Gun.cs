/*
 * Fires at anything entering gunTrigger. Each entry spends one bullet; while the count is still
 * zero or more it updates the counter and plays the shot, and at zero it disables the trigger so
 * nothing more is shot. Each hit flashes the muzzle and pushes the Zombie along the gun's right
 * axis with a force of its mass × 3000.
 */
using UnityEngine;

public class Gun : MonoBehaviour {
    public int bullets;
    public BoxCollider2D gunTrigger;
    public SpriteRenderer muzzleFlashAdditive;
    public SpriteRenderer muzzleFlash;
    private void OnTriggerEnter2D (Collider2D collision) {
        bullets--;
        if (bullets >= 0) {
            LevelController.Instance.UpdateBulletCounter (bullets);
            LevelController.Instance.levelMusicController.PlayShotSound ();
        }

        if (bullets == 0) {
            gunTrigger.enabled = false;
        }
        
        AnimateMuzzleFlash();

        Zombie zombie = collision.GetComponent<Zombie> ();
        zombie.HitZombie(transform.right * zombie._rigidbody2D.mass * 3000f);
    }

    /// <summary>
    /// Two 0.05 s alpha pulses, each ping-ponged once: the first reaches alpha 1 at once, and the
    /// second starts 0.05 s later and peaks at 0.6, so the glow trails the flash.
    /// </summary>
    public void AnimateMuzzleFlash() {
        Color muzzleFlashColor = muzzleFlash.color;

        LeanTween.value(muzzleFlash.gameObject, 0f, 1f, 0.05f).setOnUpdate((float alpha) => 
        {
            muzzleFlashColor.a = alpha;
            muzzleFlash.color = muzzleFlashColor;
        }).setLoopPingPong(1);

        Color muzzleFlashAdditiveColor = muzzleFlashAdditive.color;
        LeanTween.value(muzzleFlashAdditive.gameObject, 0f, 0.6f, 0.05f).setOnUpdate((float alpha) => 
        {
            muzzleFlashAdditiveColor.a = alpha;
            muzzleFlashAdditive.color = muzzleFlashAdditiveColor;
        }).setDelay(0.05f).setLoopPingPong(1);
    }
}
