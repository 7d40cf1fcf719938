/*
 * Scrolls this object's main texture. Start takes the renderer's material and its current offset,
 * then DoFrame adds offsetSpeed once per tick, at fps ticks per second.
 */
using UnityEngine;

public class AnimatedTextureOffsets : MonoBehaviour
{
    private Renderer r;
    private Material mat;
    public Vector2 offsetSpeed;
    private Vector2 currentOffset;

    public float fps = 1;

    void Start()
    {
        Renderer r = GetComponent<Renderer>();
        mat = r.material;
        currentOffset = mat.mainTextureOffset;

        this.InvokeRepeating(DoFrame, 0.001f, 1 / fps);
    }

    void DoFrame()
    {
        currentOffset = currentOffset + offsetSpeed;

        // Wrapping keeps each axis in [0, 1). For example, 0.9 plus a step of 0.3 gives 1.2, which
        // is stored as 0.2.
        currentOffset.x = Mathf.Repeat(currentOffset.x, 1);
        currentOffset.y = Mathf.Repeat(currentOffset.y, 1);

        mat.mainTextureOffset = currentOffset;
    }
}
