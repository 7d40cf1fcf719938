/*
 * Marks a part group prefab and lists the slots where its nitro flames spawn.
 */
using UnityEngine;

public class CarModelPartGroup : MonoBehaviour {

	public GameObject[] nitroEffectSlots;

}
