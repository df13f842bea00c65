/*
 * The menu's shop window. Its claim button shows the collect text of the current language.
 */
using UnityEngine;
using TMPro;

public class ShopController : MonoBehaviour
{
    public TextMeshProUGUI claimButtonText;

    public void SetClaimButtonText()
    {
        claimButtonText.text = TextManager.collectText;
    }
}
