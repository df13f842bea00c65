/*
 * Shows one car with the upgrade parts it owns and animates new purchases. SetCarUIObject rebuilds
 * what is visible from GameData upgrade levels; in these calls 0 is turbo, 1 wheels, 2 armor and 3
 * gun. Each Animate method drops a new part from above the screen. On landing it calls
 * CarDownAnimation to bounce the body, with a drill sound from the music controller found by tag
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarUIObject : MonoBehaviour
{
    public int carId;
    public RectTransform carBody;
    public Vector2 moveAnimationDistance;
    public RectTransform[] armors;
    public Image[] wheelImgs;
    public Image[] wheelForAnimImgs;
    public RectTransform turbo;
    public RectTransform gun;
    public Sprite[] wheelSprites;
    public bool isOnMap;
    public Image lockImg;
    public Image sheetImg;

    public float animationTime = 0.5f;


    MenuMusicController menuMusicController;
    private void Start()
    {
       menuMusicController = GameObject.FindGameObjectWithTag("MusicController").GetComponent<MenuMusicController>();
    }
    /// <summary>
    /// The body moves by moveAnimationDistance, then back by the same offset over three times as
    /// long with an elastic ease, so it ends where it started. The guard stops overlapping calls,
    /// such as armor pieces landing together, from stacking offsets. With the default 0.5 s, the
    /// drill sounds 0.25 s after the delay.
    /// </summary>
    public void CarDownAnimation(float delay)
    {
        if (LeanTween.isTweening(carBody))
            return;
        LeanTween.move(carBody, (carBody.anchoredPosition + moveAnimationDistance), animationTime).setOnComplete(()=> {
            LeanTween.move(carBody, (carBody.anchoredPosition - moveAnimationDistance), animationTime*3f).setEase(LeanTweenType.easeOutElastic);
            }).setDelay(delay);
        
        LeanTween.delayedCall(delay +(animationTime / 2f), () =>
        {
            menuMusicController.PlayDrillSound();
        });
        
    }
    public void SetCarUIObject()
    {
        if(isOnMap)
        {
            lockImg.gameObject.SetActive(false);
            sheetImg.gameObject.SetActive(false);
        }
        SetCarUIObjectUpdates();
    }

    public void AnimateGun(float delay)
    {
        // Raising the gun by 1.2 screen heights puts it out of view. Because moveY reads the
        // raised y, the gun lands exactly at its old spot: with y 0 and a 1080-pixel screen it
        // starts at 1296 and falls to 0 in 0.2 s.
        gun.anchoredPosition = new Vector2(gun.anchoredPosition.x, gun.anchoredPosition.y + Screen.height*1.2f);
        gun.gameObject.SetActive(true);
        LeanTween.moveY(gun, gun.anchoredPosition.y-Screen.height*1.2f, 0.2f).setOnComplete(()=> { CarDownAnimation(0f); }).setDelay(delay);
    }

    void AnimateArmorPiece(int armorIdx, float delay)
    {
        armors[armorIdx].anchoredPosition = new Vector2(armors[armorIdx].anchoredPosition.x, armors[armorIdx].anchoredPosition.y + Screen.height*1.2f);
        armors[armorIdx].gameObject.SetActive(true);
        LeanTween.moveY(armors[armorIdx], armors[armorIdx].anchoredPosition.y-Screen.height*1.2f, 0.2f).setOnComplete(()=> { CarDownAnimation(0f); }).setDelay(delay);
    }

    public void AnimateArmor(int lastArmorBoughtIdx, int numberOfUpgradeBought, float delay)
    {
        // lastArmorBoughtIdx acts as an exclusive end: with 3 and 2 bought, armors 1 and 2 drop
        // together after the same delay.
        int startIdx = lastArmorBoughtIdx - numberOfUpgradeBought;
        for(int i = startIdx; i < lastArmorBoughtIdx; ++i)
        {
        AnimateArmorPiece(i, delay);

        }
     
    }

    public void AnimateTurbo(float delay)
    {
        turbo.anchoredPosition = new Vector2(turbo.anchoredPosition.x, turbo.anchoredPosition.y + Screen.height * 1.2f);
        turbo.gameObject.SetActive(true);
        LeanTween.moveY(turbo, turbo.anchoredPosition.y - Screen.height * 1.2f, 0.2f).setOnComplete(()=> { CarDownAnimation(0f); }).setDelay(delay);
    }

    public void AnimateWheels(float delay)
    {
        CarDownAnimation(delay);
        // Wheel sprites change at the midpoint of the press-down, reading the level at that
        // moment. Level n uses wheelSprites[n-1], and level 0 keeps the current sprites.
        LeanTween.delayedCall(animationTime / 2f + delay, () =>
        {
            int wheelIdx = GameData.GetCarUpgradeLevel(carId, 1);
            if (wheelIdx != 0)
            {
                for (int i = 0; i < wheelImgs.Length; ++i)
                {
                    wheelImgs[i].sprite = wheelSprites[wheelIdx-1];
                }
            }
        });
    }

    public void UnlockAnimation()
    {
        Color tmpColor = Color.white;
        tmpColor.a = 0;
        // The lock and the sheet fade to transparent over 0.35 s after a 0.15 s delay, while the
        // lock rises 80 units.
        LeanTween.color(lockImg.rectTransform, tmpColor, 0.35f).setDelay(0.15f);
        LeanTween.color(sheetImg.rectTransform, tmpColor, 0.35f).setDelay(0.15f);
        LeanTween.move(lockImg.rectTransform, lockImg.rectTransform.anchoredPosition + new Vector2(0, 80), 0.5f);
    }
    public void SetCarUIObjectUpdates()
    {
        // Everything is hidden first, so repeated calls show only the saved levels; armor level n
        // shows armors 0 to n-1.
        for(int i=0; i<armors.Length; ++i)
        {
            armors[i].gameObject.SetActive(false);   
        }
        turbo.gameObject.SetActive(false);
        gun.gameObject.SetActive(false);


        int armorIdx = GameData.GetCarUpgradeLevel(carId, 2);
        for (int i = 0; i < armorIdx; ++i)
        {
            if (armorIdx != 0)
                armors[i].gameObject.SetActive(true);
        }
        int wheelIdx = GameData.GetCarUpgradeLevel(carId, 1);
        if(wheelIdx != 0)
        {
            for (int i = 0; i < wheelImgs.Length; ++i)
            {
                wheelImgs[i].sprite = wheelSprites[wheelIdx-1];
            }
        }
        int turboIdx = GameData.GetCarUpgradeLevel(carId, 0);
        if (turboIdx != 0)
            turbo.gameObject.SetActive(true);
        int gunIdx = GameData.GetCarUpgradeLevel(carId, 3);
        if (gunIdx != 0)
            gun.gameObject.SetActive(true);

        gameObject.SetActive(true);
    }
}
