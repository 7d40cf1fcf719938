/*
 * Setup must supply the texture and its size before Cast, which casts a ray forward and paints one
 * red pixel where the hit's UV lands.
 */
using UnityEngine;

public class RaycastBrush : MonoBehaviour
{
    public float distance = 100f;

    private Texture2D newTex;
    private int width;
    private int height;

    public void Setup(int width, int height, Texture2D tex)
    {
        this.width = width;
        this.height = height;

        newTex = tex;
    }

    public void Cast()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, distance))
        {
            Vector2 texCoord = hit.textureCoord;
            // UV (0.5, 0.25) on a 256x256 setup paints pixel (128, 64); Apply then uploads the
            // change.
            newTex.SetPixel((int)(texCoord.x * width), (int)(texCoord.y * height), Color.red);
            newTex.Apply();
        }
        else
        {
        }
    }
}
