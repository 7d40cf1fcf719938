/*
 * Exposes press, drag and release entry points next to a Roller reference and an isInputValid
 * flag.
 */
using UnityEngine;

public class RollerButtonComponent : MonoBehaviour {

    public Roller roller;

    public bool isInputValid;

    public void Pressed()
    {

    }

    public void Dragged(Vector2 touchDelta)
    {
    }

    public void Released()
    {
    }
}
