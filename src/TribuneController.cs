/*
 * At start, picks a four-color block of shirtColors by race tier, copies it into every tribune,
 * then asks each tribune to apply its material.
 */
using UnityEngine;

public class TribuneController : MonoBehaviour {
    public TribuneScript[] tribunes;
    public Color[] shirtColors;

    void SetColors(int tier) {
        for (int i = 0; i < tribunes.Length; i++) {
            for (int j = 0; j < 4; j++) {
                if (tribunes[i] != null) {
                    tribunes[i].shirtColors[j] = shirtColors[j + tier];
                }
            }
        }
    }

    // Use this for initialization
    void Start() {
        int tier = 0;
        if (Race.current != null) {
            // Tier 1 uses indices 0–3 and tier 2 uses 4–7; without a current race the first block
            // is used.
            tier = (Race.current.raceData.Tier - 1) * 4;
        }
        SetColors(tier);
        for (int i = 0; i < tribunes.Length; i++) {
            if (tribunes[i] != null) {
                tribunes[i].SetMaterials();
            }
        }

    }

}
