/*
 * TextMeshPro counterpart of StringLabel: it formats a StringManager string with parameters into
 * SpritableTextMeshPro, initializing lazily on Start or on the first refresh or text call.
 */
using System;
using TMPro;
using UnityEngine;

public class TMPStringLabel : MonoBehaviour
{
    public SpritableTextMeshPro display;

    public string id;

    private float maxWidth;

    public string[] parameters;

    private bool initialized = false;

    /// <summary>
    /// Once set, the Start-time AutoInit does not overwrite text that was already assigned.
    /// </summary>
    private bool refreshed = false;

    void Start()
    {
        AutoInit();
    }

    public void Init()
    {
        if (!initialized)
        {
            if (!display)
            {
                // Uses the display assigned in the inspector when present, and only otherwise
                // looks it up on this object.
                display = GetComponent<SpritableTextMeshPro>();
            }

            initialized = true;
        }
    }

    /// <summary>
    /// Skips everything once Init has run, so a Refresh or SetText before Start decides the text.
    /// </summary>
    private void AutoInit()
    {
        if (!initialized)
        {
            Init();

            if (!refreshed)
            {
                Refresh();
            }
        }
    }

    public void Refresh(string id, params string[] parameters)
    {
        this.id = id;
        this.parameters = parameters;
        Refresh();
    }

    /// <summary>
    /// Unlike StringLabel, a null or empty id is still passed to StringManager; any exception
    /// during lookup or formatting shows the marker text.
    /// </summary>
    public void Refresh()
    {
        if (!initialized)
        {
            Init();
        }

        try
        {
            string str = StringManager.Get(id);
            display.SetText(string.Format(str, parameters));
        }
        catch (Exception)
        {
            display.SetText("#FOARGH");
        }

        refreshed = true;
    }

    public int LineCount(bool forceUpdate = true)
    {
        // Forces a mesh rebuild so that lineCount reflects text set in this frame; pass false to
        // read the last computed value.
        if (forceUpdate)
            display.tmPro.ForceMeshUpdate();

        return display.tmPro.textInfo.lineCount;
    }

    /// <summary>
    /// Stores the id and parameters without refreshing; call Refresh to apply them.
    /// </summary>
    public void Set(string id, params string[] parameters)
    {
        this.id = id;
        this.parameters = parameters;
    }

    public void SetId(string id)
    {
        this.id = id;
    }

    public void SetParams(params string[] parameters)
    {
        this.parameters = parameters;
    }

    public void RefreshWithId(string id)
    {
        this.id = id;
        Refresh();
    }

    public void RefreshWithParams(params string[] parameters)
    {
        this.parameters = parameters;
        Refresh();
    }

    /// <summary>
    /// Initializes and marks the label refreshed, so Start's AutoInit leaves this raw text in
    /// place.
    /// </summary>
    public void SetText(string text)
    {
        if (!initialized)
        {
            Init();
        }
        refreshed = true;
        display.SetText(text);
    }
}
