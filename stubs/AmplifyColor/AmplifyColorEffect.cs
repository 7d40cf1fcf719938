// Stand-in for the Amplify Color camera effect: keeps its lookup texture, renders nothing.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture LutTexture;
}
