/*
 * Hands each rendered camera image and the assigned material to the shared BlurTexture instance.
 */
using UnityEngine;

public class CameraBlendScript : MonoBehaviour {

	public Material mat;
	
	private void Start () {
	
	}
	
	private void Update () {
	
	}
	
	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		BlurTexture.Instance.SetTexture(src, mat);
	}
}
