/*
 * Plays a level's music and its zombie, shot and explosion sounds, as far as the settings allow.
 * SetPitch bends every source at once, as the barrels' slow motion does.
 */
using UnityEngine;

public class LevelMusicController : MonoBehaviour
{
    public AudioSource music;
    public AudioSource zombieSplatSound;
    public AudioSource zombieRoarSound;
    public AudioSource shotSound;
    public AudioSource explosionSound;

    private void Start()
    {
        if (GameData.IsMusicEnabled)
            music.Play();
    }

    public void PlayZombieSplatSound()
    {
        PlaySound(zombieSplatSound);
    }

    public void PlayZombieRoarSound()
    {
        PlaySound(zombieRoarSound);
    }

    public void PlayShotSound()
    {
        PlaySound(shotSound);
    }

    public void PlayExplosionSound()
    {
        PlaySound(explosionSound);
    }

    public void SetPitch(float pitch)
    {
        AudioSource[] sources = { music, zombieSplatSound, zombieRoarSound, shotSound, explosionSound };
        for (int i = 0; i < sources.Length; i++)
            sources[i].pitch = pitch;
    }

    void PlaySound(AudioSource sound)
    {
        if (GameData.IsSoundsEnabled)
            sound.Play();
    }
}
