/*
 * Swaps road materials between normal and blurred textures: Start puts every group's material on
 * its normal texture, and SwapTexture switches all of them to the blurred one and records that in
 * swapped.
 */
using UnityEngine;

public class RoadTextureSwapper : MonoBehaviour {
    public TextureSwapGroup[] groups;
    public bool swapped;

    [System.Serializable]
    public class TextureSwapGroup
    {
        public Texture2D normalTexture;
        public Texture2D blurredTexture;
        public Material mat;
    }

    void Start() {
        foreach (TextureSwapGroup tsg in groups) {
            tsg.mat.mainTexture = tsg.normalTexture;
        }
	}

    public void SwapTexture() {
        swapped = true;
        foreach (TextureSwapGroup tsg in groups) {
            tsg.mat.mainTexture = tsg.blurredTexture;
        }
    }
}
