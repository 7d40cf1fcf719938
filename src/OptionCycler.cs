/*
 * Shows a row of logo sprites with previous and next arrows and reports choices through one change
 * callback. The same callback goes to every logo's OptionButton, which passes its own id. The
 * arrow handlers pass -1 or +1, but only when Set left that arrow enabled. An underlay is moved
 * onto the logo that matches the current decal id or a given color.
 */
using System;
using UnityEngine;

public class OptionCycler : MonoBehaviour {

    public Color iconColor;
    public bool decals;

    public GameObject underlay;
    public SpritableTextMeshPro label;
    public TMPro.TextMeshPro tmpLabel;

    public SpriteRenderer[] logos;
    public SpriteRenderer previousArrow;
    public SpriteRenderer nextArrow;

    public string currentDecalId;
    public int currentColorId;

    bool prevEnabled, nextEnabled;

    public Transform startPoint;
    public Transform endPoint;

    private Action<int> onChangeAction;

    void OnEnable()
    {
        if (startPoint && endPoint)
        {
            // Spaces the logos evenly from startPoint to endPoint. Example: x from 0 to 6 with 4
            // logos gives an offset of 2 and positions 0, 2, 4 and 6.
            float offset = (endPoint.localPosition.x - startPoint.localPosition.x) / (logos.Length - 1);
            logos[0].transform.localPosition = startPoint.localPosition;
            for (int i = 1; i < logos.Length; i++)
            {
                logos[i].transform.localPosition =  logos[i-1].transform.localPosition + Vector3.right * offset;
            }
        }
    }

    public void SetChangeAction(Action<int> changeAction)
    {
        onChangeAction = changeAction;
        for (int i = 0; i < logos.Length; i++)
        {
            OptionButton button = logos[i].GetComponent<OptionButton>();
            if (button != null)
            {
                button.onChangeAction = changeAction;
            }
        }
    }

    /// <summary>
    /// A disabled arrow keeps its color but drops to half alpha; the flags also gate the arrow
    /// handlers below.
    /// </summary>
    public void Set(bool prevEnabled, bool nextEnabled)
    {
        this.nextEnabled =  nextEnabled;
    	nextArrow.color = new Color(nextArrow.color.r, nextArrow.color.g, nextArrow.color.b, nextEnabled ? 1f : 0.5f);

        this.prevEnabled = prevEnabled;
        previousArrow.color = new Color(previousArrow.color.r, previousArrow.color.g, previousArrow.color.b, prevEnabled ? 1f : 0.5f);
    }
    
    public void SetLogoIcon(int num, string name)
    {
        logos[num].sprite = MenuSprites.GetDecalIcon(name);
    }
    public void SetSpriteColor(int num, Color color)
    {
        if (num < logos.Length)
        {
            logos[num].color = color;
        }
    }

    /// <summary>
    /// When both labels are assigned, only the SpritableTextMeshPro one gets the text.
    /// </summary>
    public void Set(string labelText, bool prevEnabled, bool nextEnabled)
    {
        if (label)
        {
            label.SetText(labelText);
            label.gameObject.SetActive(true);
        }
        else if (tmpLabel)
        {
            tmpLabel.text = labelText;
            tmpLabel.gameObject.SetActive(true);
        }
        Set(prevEnabled, nextEnabled);
    }
    public void Set(Sprite sprite, bool prevEnabled, bool nextEnabled)
    {
        if (label)
        {
            label.gameObject.SetActive(false);
        }
        if (tmpLabel)
        {
            tmpLabel.gameObject.SetActive(false);
        }
        Set(prevEnabled, nextEnabled);
    }

    /// <summary>
    /// With decals set, every logo is first tinted iconColor. The logo whose sprite is the icon for
    /// currentDecalId then gets the underlay and turns white. Sprites are compared as objects, so
    /// GetDecalIcon must return the same sprite that SetLogoIcon assigned.
    /// </summary>
    public void SetDecalIconUnderlay()
    {
        for (int i = 0; i < logos.Length; i++)
        {
            if (decals)
                logos[i].color = iconColor;
            if (logos[i].sprite == MenuSprites.GetDecalIcon(currentDecalId))
            {
                underlay.transform.position = logos[i].transform.position;
                logos[i].color = Color.white;
            }
        }
    }

    public void SetColorUnderlay(Color color)
    {
        for (int i = 0; i < logos.Length; i++)
        {
            // If several logos match, the underlay ends on the last one.
            if ( logos[i].color == color )
            {
                underlay.transform.position = logos[i].transform.position;
            }
        }
    }

    void PreviousButtonPressed()
    {
        // Acts only when the arrow is enabled and a callback is set, then re-marks the decal
        // underlay after the change.
        if (prevEnabled && onChangeAction != null)
        {
            onChangeAction(-1);
            SetDecalIconUnderlay();
        }
    }

    void NextButtonPressed()
    {
        if (nextEnabled && onChangeAction != null)
        {
            onChangeAction(1);
            SetDecalIconUnderlay();
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
