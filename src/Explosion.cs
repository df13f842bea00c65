/*
 * Explodes a barrel once. A collision faster than a random threshold, or contact with a layer-21
 * object, freezes the barrel and calls DoExplosion. DoExplosion randomizes force, radius and
 * uplift, picks slow motion or a camera shake, pushes every rigidbody in range on the masked
 * layers and hides the barrel sprite.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [Space(15)]
    [Header("Graphics")]
    [Space(5)]
    public SpriteRenderer barrelsRenderer;
    public ParticleSystem explosionParticles;

    [Space(15)]
    [Header("Collider && Rigidbody2d")]
    [Space(5)]
    public BoxCollider2D collider;
    public Rigidbody2D rigidBody;

    private float force;
    private float radius;
    private float upliftModifer;
    private float explosionImpuls;

    private int layerMask;
    private bool doExplosion = true;

    // Start is called before the first frame update
    void Start()
    {
        // Each barrel gets its own impact threshold, measured as relative speed, between 4 and 7.
        explosionImpuls = UnityEngine.Random.Range(4f, 7f);
        layerMask = (1 << 8) | (1 << 11) | (1 << 17);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!doExplosion)
            return;


        if (collision.relativeVelocity.magnitude > explosionImpuls || collision.gameObject.layer == 21)
        {
            collider.enabled = false;
            rigidBody.bodyType = RigidbodyType2D.Static;
            // Clearing the flag stops later contacts from exploding the barrel again.
            doExplosion = false;
            DoExplosion();
        }
    }

    public void DoExplosion()
    {
        // The integer overload excludes its upper bound, so force is 1000 to 1199.
        force = UnityEngine.Random.Range(1000, 1200);
        radius = UnityEngine.Random.Range(8f, 15f);
        upliftModifer = UnityEngine.Random.Range(0.5f, 0.75f);
        
        bool slowMotionIsCalled = false;

        int randomChance = UnityEngine.Random.Range(0, 100);
        // Values 0 to 29 out of 0 to 99 give about a 30% chance of slow motion; otherwise the
        // camera shakes, and never both happen.
        if (randomChance < 30)
        {
            SlowMotionEffect();
            slowMotionIsCalled = true;
        }

        if (!slowMotionIsCalled)
            CameraShake.Instance.ShakeCamera();

        WaitAndExplode();
    }

    private void SlowMotionEffect()
    {
        // Time scale eases to 0.15 over 0.4 s, and a second tween, delayed 1 s, eases it back,
        // with music pitch following. The completion callback sets both to exactly 1.
        LeanTween.value(1f, 0.15f, 0.4f).setOnUpdate((float timeScale) =>
        {
            Time.timeScale = timeScale;
            LevelController.Instance.levelMusicController.SetPitch(timeScale);
        });

        LeanTween.value(0.15f, 1, 0.4f).setOnUpdate((float timeScale) =>
        {
            Time.timeScale = timeScale;
            LevelController.Instance.levelMusicController.SetPitch(timeScale);
        }).setOnComplete(() =>
        {
            Time.timeScale = 1;
            LevelController.Instance.levelMusicController.SetPitch(1);
        }).setDelay(1f);
    }

    private void WaitAndExplode()
    {
        LevelController.Instance.levelMusicController.PlayExplosionSound();
        explosionParticles.Play();

        Collider2D[] objectsInExplosionRange = Physics2D.OverlapCircleAll(transform.position, radius, layerMask);

        for (int i = 0; i < objectsInExplosionRange.Length; i++)
        {
            Rigidbody2D objectBody = objectsInExplosionRange[i].GetComponent<Rigidbody2D>();

            if (objectBody != null)
            {
                // Layer 8 bodies get the force multiplied by carController.armor. Layer 17 objects
                // get a hit vector that is not normalized, so it grows with distance from the
                // barrel.
                if (objectBody.gameObject.layer == 8)
                    AddExplosionForce(objectBody, force * LevelController.Instance.carController.armor, radius, upliftModifer);
                else if (objectsInExplosionRange[i].gameObject.layer == 17)
                    objectsInExplosionRange[i].GetComponent<Zombie>().HitZombie(force * (objectsInExplosionRange[i].transform.position - transform.position));
                else
                    AddExplosionForce(objectBody, force, radius, upliftModifer);
            }
        }

        barrelsRenderer.enabled = false;
    }

    private void AddExplosionForce(Rigidbody2D body, float explosionForce, float explosionRadius, float upliftModifier = 0)
    {
        var dir = (body.transform.position - transform.position);

        // Normalizing first gives the same push anywhere inside the radius.
        Vector3 baseForce = dir.normalized * explosionForce;

        baseForce.z = 0;
        body.AddForce(baseForce, ForceMode2D.Force);
        body.angularVelocity = baseForce.magnitude;

        if (upliftModifier != 0)
        {
            // For example, uplift 0.6 and radius 10 give a wearoff of 0.94, so a force of 1100
            // adds about 1034 upward.
            float upliftWearoff = 1 - upliftModifier / explosionRadius;
            Vector3 upliftForce = Vector2.up * explosionForce * upliftWearoff;
            upliftForce.z = 0;

            body.AddForce(upliftForce);
        }
    }
}
