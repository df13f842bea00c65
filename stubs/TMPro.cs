/*
 * Stand-in for TextMeshPro (TMPro): a label as state. textInfo counts the characters shown: rich
 * text tags are left out and a <sprite=N> tag counts as one.
 */
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int maxVisibleCharacters = 99999;

        public TMP_TextInfo textInfo => new TMP_TextInfo { characterCount = CountCharacters(text ?? "") };

        static int CountCharacters(string s)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int end = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (end < 0)
                {
                    count++;
                    continue;
                }
                if (s.Substring(i + 1, end - i - 1).StartsWith("sprite")) count++;
                i = end;
            }
            return count;
        }
    }

    public class TMP_TextInfo
    {
        public int characterCount;
    }
}
