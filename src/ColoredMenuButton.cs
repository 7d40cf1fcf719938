/*
 * Menu button that adds nothing to MenuButton.
 */
using UnityEngine;

public class ColoredMenuButton : MenuButton
{
}
