/*
 * Holds only a GameData reference in a public field and has no behavior.
 */
using UnityEngine;

public class GameDataViewer : MonoBehaviour
{
    public GameData data;
}
