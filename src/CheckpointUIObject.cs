/*
 * A map checkpoint that lets the player jump back to its stage and section, but only once the game
 * has been finished; before that, taps are ignored.
 */
using UnityEngine;

public class CheckpointUIObject : MonoBehaviour
{
    public int stageId;
    public int sectionId;
    public SpriteRenderer checkpointImage;
    public Color checkpointColor;

    MenuController menuController;
    // Start is called before the first frame update
    public void Start()
    {
        menuController = GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();

        if (!GameData.IsGameFinished && menuController.mapGarageBtn.enabled) return;
    }

    /// <summary>
    /// Sets the level, the section and the car index (stage 1 uses car 0), then refreshes the car,
    /// map, upgrade panels and stage name in that order.
    /// </summary>
    public void OnMouseDown()
    {
        if (!GameData.IsGameFinished) return;

        menuController.musicController.PlayClickSound();
        GameData.SetActualLevelId(stageId);
        GameData.SetActualSectionId(sectionId);
        GameData.SetActualCarIndex(stageId - 1);

        menuController.SetActualCar();
        menuController.SetMapAfterGameEnd();
        menuController.SetUpgradePanels();
        menuController.SetStageName();


    }

    public void SetCheckpoint()
    {
        // Applies the reached color at once, without tweening.
        checkpointImage.color = checkpointColor;
    }

    public void AnimateCheckPoint(float delay)
    {
        LeanTween.value(gameObject, checkpointImage.color, checkpointColor, 0.4f).setDelay(delay)
            .setOnUpdate((Color color) => checkpointImage.color = color);
    }
}
