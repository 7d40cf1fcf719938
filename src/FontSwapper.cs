/*
 * SwapMatsToCurrent sets fontTexture as the main texture of every material in mats. FontGroup is a
 * serializable pairing of a font with its texture.
 */
using System;
using TMPro;
using UnityEngine;

public class FontSwapper : MonoBehaviour
{
    public Material[] mats;

    public Font font;

    public Texture2D fontTexture;

    public TMP_FontAsset tmpFont;

    public FontSwapper()
    {
    }

    public void SwapMatsToCurrent()
    {
        foreach (Material mat in this.mats)
        {
            mat.mainTexture = this.fontTexture;
        }
    }

    [Serializable]
    public class FontGroup
    {
        public Font font;

        public Texture2D texture;

        public FontGroup()
        {
        }
    }
}
