// Stand-in for TextMesh Pro (TMPro): keeps text, colour and font and lays the characters out on a plain grid; draws nothing.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object { }

    public struct TMP_CharacterInfo
    {
        public char character;
        public Vector3 bottomLeft, topRight;
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public int lineCount;
    }

    public class TextMeshPro : MonoBehaviour
    {
        static readonly Regex tags = new Regex("<[^<>]+>");

        [SerializeField] string textValue = "";
        string laidOut;
        TMP_TextInfo info = new TMP_TextInfo();
        Bounds box;
        public Color color = Color.white;
        public TMP_FontAsset font;
        public float fontSize = 36;

        public string text { get { return textValue; } set { textValue = value ?? ""; } }
        public TMP_TextInfo textInfo { get { if (laidOut != textValue) Layout(); return info; } }
        public Bounds bounds { get { if (laidOut != textValue) Layout(); return box; } }

        public void SetText(string text) { this.text = text; }
        public void Init() { }
        public void ForceMeshUpdate() { Layout(); }

        // One cell per character of the text without its rich-text tags: advance 0.06 and line height 0.12 of fontSize,
        // lines split at '\n' (no wrapping), top left at the origin.
        void Layout()
        {
            string plain = tags.Replace(textValue, "");
            float em = fontSize * 0.1f, advance = em * 0.6f, lineHeight = em * 1.2f;
            var chars = new TMP_CharacterInfo[plain.Length];
            int line = 0, column = 0, widest = 0;
            for (int i = 0; i < plain.Length; i++)
            {
                chars[i].character = plain[i];
                chars[i].bottomLeft = new Vector3(column * advance, -line * lineHeight - em, 0);
                chars[i].topRight = new Vector3((column + 1) * advance, -line * lineHeight, 0);
                if (plain[i] == '\n') { line++; column = 0; }
                else if (++column > widest) widest = column;
            }
            laidOut = textValue;
            info.characterInfo = chars;
            info.lineCount = plain.Length == 0 ? 0 : line + 1;
            var size = new Vector3(widest * advance, info.lineCount * lineHeight, 0);
            box = new Bounds(new Vector3(size.x / 2, -size.y / 2, 0), size);
        }
    }
}
