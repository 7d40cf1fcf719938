/*
 * Keeps a TextMesh using StringManager's current font. Awake runs AutoInit, which finds the
 * TextMesh and refreshes once. Refresh can be called again later when the current font changes.
 */
using UnityEngine;

public class FontLabel : MonoBehaviour
{
    protected bool initialized;

    protected bool refreshed;

    public TextMesh display;

    public int altFontSizeOverride = -1;

    public FontLabel()
    {
    }

    private void Awake()
    {
        this.AutoInit();
    }

    public void Init()
    {
        if (!this.initialized)
        {
            // A display set in the inspector is kept, and only a missing one is taken from this
            // GameObject.
            if (!this.display)
            {
                this.display = base.GetComponent<TextMesh>();
            }
            this.initialized = true;
        }
    }

    protected virtual void AutoInit()
    {
        if (!this.initialized)
        {
            this.Init();
            if (!this.refreshed)
            {
                this.Refresh();
            }
        }
    }

    public virtual void Refresh()
    {
        if (!this.initialized)
        {
            this.Init();
        }
        // Nothing changes while the font already matches, and a missing display is skipped, yet
        // refreshed is still set.
        if (this.display && this.display.font != StringManager.CurrentFont)
        {
            // A value of -1 means no override, so the base size is used.
            if (!StringManager.usesMainFont && this.altFontSizeOverride != -1)
            {
                this.display.fontSize = this.altFontSizeOverride;
            }
            else
            {
                this.display.fontSize = StringManager.baseFontSize;
            }
            this.display.font = StringManager.CurrentFont;
        }
        this.refreshed = true;
    }
}
