/*
 * Holds only a PlayerCar reference in a public field.
 */
using UnityEngine;

public class PlayerCarViewer : MonoBehaviour
{
	public PlayerCar playerCar;
}
