/*
 * Drives a radial bar shader by writing up to four thresholds into the material's _ColorThresholds
 * vector, each mapped from a 0–1 progress into the baseStart–baseEnd range, and sets the shader's
 * three band colors separately.
 */
using UnityEngine;

public class CircularColoredBar : MonoBehaviour {
    public float baseStart;
    public float baseEnd;
    public MeshRenderer pic;

    public void Set(float startProgress, float endProgress) {
        // Mathf.Lerp clamps progress to 0–1, so with baseStart 0.1 and baseEnd 0.9 a progress of
        // 0.5 gives 0.5; the two unused slots are filled with 1.
        Vector4 factor = new Vector4(Mathf.Lerp(baseStart, baseEnd, startProgress), Mathf.Lerp(baseStart, baseEnd, endProgress), 1f, 1f);
        pic.material.SetVector("_ColorThresholds", factor);
    }

    public void Set(float startProgress, float threshold1, float threshold2, float endProgress) {
        Vector4 factor = new Vector4(Mathf.Lerp(baseStart, baseEnd, startProgress), Mathf.Lerp(baseStart, baseEnd, threshold1), Mathf.Lerp(baseStart, baseEnd, threshold2), Mathf.Lerp(baseStart, baseEnd, endProgress));
        pic.material.SetVector("_ColorThresholds", factor);
    }

    public void SetColors(Color color1, Color color2, Color color3) {
        Material mat = pic.material;
        mat.SetColor("_Color1", color1);
        mat.SetColor("_Color2", color2);
        mat.SetColor("_Color3", color3);
    }
}
