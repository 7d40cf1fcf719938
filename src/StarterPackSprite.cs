/*
 * Replaces the shown starter pack with the prefab chosen by the number in the current pack id.
 */
using UnityEngine;

public class StarterPackSprite : MonoBehaviour
{
	public Transform parent;
	public GameObject starterPack;
	public GameObject[] starterPackPrefabs;
	
	public void Setup()
	{
		string pack = PromotionManager.Instance.currentStarterPackId;
		// Drops the first 12 characters of the id and parses the rest as the prefab index. A
		// non-numeric remainder makes int.Parse throw.
		int current = int.Parse(pack.Remove(0, 12));

		if(starterPack != null){
			Destroy (starterPack);
		}
		starterPack = Instantiate (starterPackPrefabs [current]) as GameObject;
		starterPack.transform.parent = parent;
		starterPack.transform.localPosition = Vector3.zero;
	}
}
