/*
 * While the debug GUI is enabled, draws a button in grid cell column 0, row 5 that turns the water
 * object on or off.
 */
using UnityEngine;

public class FactoryWaterDebug : MonoBehaviour
{
    public GameObject water;

    void OnGUI()
    {
        if (Global.debugGUIEnabled)
        {
            if (GUIGrid.Button(0, 5, water.activeSelf ? "WATER:\nON" : "WATER:\nOFF"))
            {
                water.SetActive(!water.activeSelf);
            }
        }
    }
}
