/*
 * A VerticalRoller with no changes, available as a component type of its own.
 */
using UnityEngine;

public class PlayerBoxRoller : VerticalRoller{
}
