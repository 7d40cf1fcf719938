/*
 * Draws an immediate-mode debug panel of labeled sliders for sea wave settings: height, speed,
 * three direction angles and main wave length. Each slider is drawn with its field's current value
 * and its return value is written back, so the fields keep what the user set between OnGUI calls.
 * Start resets the three angles to 0.
 */
using UnityEngine;
 
public class SeaController : MonoBehaviour
{
    //unity gui
    private float waveHight;
    private float waveSpeed;
    private float mainWaveDirectionAngel;
    private float secondWaveDirectionAngle;
    private float therdWaveDirectionAngle;
    private float mainWaveLength = 1;

    public WaterControler[] waterPlanes;

    private void Start()
    {
        mainWaveDirectionAngel = 0;
        secondWaveDirectionAngle = 0;
        therdWaveDirectionAngle = 0;
    }

    private void Update()
    {
        
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(10, 20, 200, 40), "Wave height");
        GUI.Label(new Rect(100, 20, 100, 40), waveHight.ToString());
        // Each slider's min and max clamp its value: height 0–1, speed 0–10 and angles 0–360.
        waveHight = GUI.HorizontalSlider(new Rect(10, 40, 800, 40), waveHight, 0.0f, 1.0f);

        GUI.Label(new Rect(10, 80, 200, 40), "Wave speed");
        GUI.Label(new Rect(100, 80, 1000, 40), waveSpeed.ToString());
        waveSpeed = GUI.HorizontalSlider(new Rect(10, 100, 800, 40), waveSpeed, 0.0f, 10.0f);

        GUI.Label(new Rect(10, 130, 120, 20), "Main wave angle");
        GUI.Label(new Rect(120, 130, 50, 20), mainWaveDirectionAngel.ToString());
        mainWaveDirectionAngel = GUI.HorizontalSlider(new Rect(10, 150, 800, 40), mainWaveDirectionAngel, 0.0f, 360.0f);
         
        GUI.Label(new Rect(10, 180, 130, 20), "Second wave angle");
        GUI.Label(new Rect(130, 180, 50, 20), secondWaveDirectionAngle.ToString());
        secondWaveDirectionAngle = GUI.HorizontalSlider(new Rect(10, 200, 800, 20), secondWaveDirectionAngle, 0.0f, 360.0f);

        GUI.Label(new Rect(10, 230, 120, 20), "Main wave length");
        GUI.Label(new Rect(120, 230, 50, 20), mainWaveLength.ToString());
        // The 0.001 floor keeps the wave length above zero.
        mainWaveLength = GUI.HorizontalSlider(new Rect(10, 250, 800, 20), mainWaveLength, 0.001f, 4f);

        GUI.Label(new Rect(10, 280, 130, 20), "Therd wave angle");
        GUI.Label(new Rect(130, 280, 50, 20), therdWaveDirectionAngle.ToString());
        therdWaveDirectionAngle = GUI.HorizontalSlider(new Rect(10, 300, 800, 20), therdWaveDirectionAngle, 0.0f, 360.0f);

    }
}
