/*
 * On each enable, records the arrows' rest positions and ping-pongs the first two in opposite
 * directions by distance; disabling cancels both tweens and puts the two arrows back at rest. At
 * least two arrows must be assigned.
 */
using UnityEngine;

public class TutorialArrowAnimation : MonoBehaviour
{
    public Vector2 distance;
    public RectTransform[] arrows;
    Vector2[] originalPositions;
    public float speed = 0.25f;

    private void OnEnable()
    {
        originalPositions = new Vector2[arrows.Length];
        for (int i = 0; i < arrows.Length; ++i)
            originalPositions[i] = arrows[i].anchoredPosition;

        LeanTween.move(arrows[0], originalPositions[0] - distance, speed).setLoopPingPong();
        LeanTween.move(arrows[1], originalPositions[1] + distance, speed).setLoopPingPong();
    }

    private void OnDisable()
    {
        LeanTween.cancel(arrows[0]);
        LeanTween.cancel(arrows[1]);
        arrows[0].anchoredPosition = originalPositions[0];
        arrows[1].anchoredPosition = originalPositions[1];
    }
}
