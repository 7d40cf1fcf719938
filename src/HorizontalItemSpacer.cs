using UnityEngine;

public class HorizontalItemSpacer : MonoBehaviour {

	public Transform[] items;
	public float minX;
	public float maxX;

	public void Refresh(){
		var dif = maxX - minX;
		for(int i = 0; i < items.Length; i++){
			// Spreads items evenly from minX to maxX; a single item sits at minX.
			items[i].SetLocalPositionX(minX + dif / Mathf.Max(1, items.Length - 1) * i);
		}
	}

}
