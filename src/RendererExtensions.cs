/*
 * Alpha setters for sprite renderers, materials and text meshes; SetMaterialAlpha hands off to the
 * Material overload, so all three share one read, change, write-back pattern.
 */
using UnityEngine;

/// <summary>
/// Changes only the alpha of a colour, keeping its rgb.
/// </summary>
public static class RendererExtensions {
    public static void SetSpriteAlpha(this SpriteRenderer renderer, float alpha) {
        // Color is a struct, so the edited copy must be assigned back; setting renderer.color.a
        // directly would not compile.
        Color c = renderer.color;
        c.a = alpha;
        renderer.color = c;
    }

    public static void SetMaterialAlpha(this Renderer renderer, float alpha) {
        renderer.material.SetAlpha(alpha);
    }

    public static void SetAlpha(this Material material, float alpha) {
        Color c = material.color;
        c.a = alpha;
        material.color = c;
    }

    public static void SetAlpha(this TextMesh textMesh, float alpha) {
        Color c = textMesh.color;
        c.a = alpha;
        textMesh.color = c;
    }
}
