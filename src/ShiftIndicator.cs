/*
 * Spawns a shift-feedback sprite at a position and colors it by shift quality: magenta for Good,
 * green for Perfect and red for Late, while the Early types leave the prefab's color as it is.
 */
using UnityEngine;

public class ShiftIndicator : MonoBehaviour {
    public SpriteRenderer sprite;

    public static void Create(Car.ShiftType shiftType, Vector3 startPos) {
        ShiftIndicator shiftIndicator = CreationHelper.Spawn<ShiftIndicator>("Prefabs/ShiftIndicator", startPos);
        shiftIndicator.SetShift(shiftType);
    }

    void Start() {
	
	}

    public void SetShift(Car.ShiftType shiftType) {
        switch (shiftType) {
            case Car.ShiftType.Early1:
            case Car.ShiftType.Early2:
            break;
            case Car.ShiftType.Early3:
            break;
            case Car.ShiftType.Good:
            sprite.color = Color.magenta;
            break;
            case Car.ShiftType.Perfect:
            sprite.color = Color.green;
            break;
            case Car.ShiftType.Late:
            sprite.color = Color.red;
            break;
        }
    }

	void Update() {
	
	}

    void AutoDestroy() {
        Destroy(gameObject);
    }
}
