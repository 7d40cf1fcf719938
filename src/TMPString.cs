/*
 * Refreshes the assigned text's font on Start and on each RefreshFont call.
 */
using UnityEngine;

public class TMPString : MonoBehaviour 
{
    public SpritableTextMeshPro text;

    public void RefreshFont()
    {
        text.RefreshFont();
    }

    void Start()
    {
        text.RefreshFont();
    }

    void Update()
    {
    }
}
