/*
 * Plays the menu's music and its click and drill sounds, as far as the settings allow. It is
 * tagged MusicController, so the menu's objects can find it.
 */
using UnityEngine;

public class MenuMusicController : MonoBehaviour
{
    public AudioSource music;
    public AudioSource clickSound;
    public AudioSource drillSound;

    private void Start()
    {
        if (GameData.IsMusicEnabled)
            music.Play();
    }

    public void PlayClickSound()
    {
        if (GameData.IsSoundsEnabled)
            clickSound.Play();
    }

    public void PlayDrillSound()
    {
        if (GameData.IsSoundsEnabled)
            drillSound.Play();
    }
}
