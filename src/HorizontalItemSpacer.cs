using UnityEngine;

public class HorizontalItemSpacer : MonoBehaviour {

	public Transform[] items;
	public float minX;
	public float maxX;

	public void Refresh(){
		var dif = maxX - minX;
		for(int i = 0; i < items.Length; i++){
			// Spreads items evenly from minX to maxX; with a single item the divisor is zero.
			items[i].SetLocalPositionX(minX + dif / (items.Length - 1) * i);
		}
	}

}
