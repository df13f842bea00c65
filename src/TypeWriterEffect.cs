using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class TypeWriterEffect : MonoBehaviour
{
    public TextMeshProUGUI textMeshProText;
    public MenuController menuController;
    public Button skipButton;

    bool typing;

    // Start is called before the first frame update
    void Start()
    {
        textMeshProText.maxVisibleCharacters = 0;
    }

    public void StartTyping()
    {
        StartCoroutine(Typing());
        typing = true;
    }

    IEnumerator Typing()
    {
        int totalVisibleCharacters = textMeshProText.textInfo.characterCount;
        int counter = 0;
        int visibleCount = 0;

        yield return new WaitForSeconds(1f);

        while (typing)
        {
            visibleCount = counter % (totalVisibleCharacters + 1);
            textMeshProText.maxVisibleCharacters = visibleCount;

            if(visibleCount >= totalVisibleCharacters)
            {
                typing = false;
            }
            counter++;

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.02f, 0.07f));
        }
        yield return new WaitForSeconds(1.5f);
        menuController.IntroOutroOut();
    }

    public void SkipWriting()
    {
        menuController.musicController.PlayClickSound();
        skipButton.interactable = false;
        textMeshProText.maxVisibleCharacters = textMeshProText.textInfo.characterCount;
        typing = false;
    }
}
