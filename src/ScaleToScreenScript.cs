/*
 * Stretches this quad to fill an orthographic camera view and shows the blur texture on it. The
 * height is twice the orthographic size and the width follows the screen aspect. For example, size
 * 5 on a 1920 by 1080 screen gives about 17.8 by 10.
 */
using UnityEngine;

public class ScaleToScreenScript : MonoBehaviour 
{
	public Camera cam;
	public Renderer ren;
	
	private void Start () 
	{
		if(BlurTexture.Instance.mrt != null)
		{
			ren.material.SetTexture("_MainTex", BlurTexture.Instance.mrt);
		}
		
		if(cam == null)
		{
			var height = Camera.main.orthographicSize * 2.0f;
			var width = height * Screen.width / Screen.height;
			transform.localScale = new Vector3(width, height, 1);
		}
		else
		{
			var height = cam.orthographicSize * 2.0f;
			var width = height * Screen.width / Screen.height;
			transform.localScale = new Vector3(width, height, 1);
		}
	}

	private void Update()
	{
	}


	void OnApplicationFocus(bool focusStatus)
	{
		// Reassigns the texture on each focus change so the material uses whatever BlurTexture
		// holds at that point.
		if(BlurTexture.Instance.mrt != null)
		{
			ren.material.SetTexture("_MainTex", BlurTexture.Instance.mrt);
		}
	}

}
