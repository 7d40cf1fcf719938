/*
 * Shows a working copy of tex1 on the material and marks one red pixel at the raycaster's hit UV
 * each frame, leaving tex1 itself unchanged.
 */
using UnityEngine;

public class RaycastPainter : MonoBehaviour
{
    public float distance = 100f;

    public Texture2D tex1;
    public Texture2D tex2;
    private Texture2D newTex;
    public Material texMat;
    public Transform raycaster;

    void Start()
    {
        newTex = new Texture2D(tex1.width, tex1.height);
        newTex.SetPixels32(tex1.GetPixels32());
        newTex.Apply();

        texMat.mainTexture = newTex;
    }

    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(raycaster.position, raycaster.forward, out hit, distance))
        {
            Vector2 texCoord = hit.textureCoord;

            // Restoring all of tex1's pixels first erases the previous frame's dot, so only the
            // current hit shows.
            newTex.SetPixels32(tex1.GetPixels32());
            newTex.SetPixel((int)(texCoord.x * tex1.width), (int)(texCoord.y * tex1.height), Color.red);
            newTex.Apply();
        }
        else
        {
        }
    }
}
