/*
 * Stand-in for the engine's UI (UnityEngine.UI): images and buttons as state.
 */
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
