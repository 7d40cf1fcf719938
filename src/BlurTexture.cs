/*
 * Produces a blurred, quarter-size copy of the screen for menus to use. TakeScreenShot turns on
 * every CameraBlendScript in the scene, raises the takeScreenShot flag and clears canGo.
 * SetTexture does its work only while that flag is up: it blits the source through the given
 * material, reads the result into the mrt texture, then sets canGo and turns the blend scripts off
 * again. Callers poll canGo to know when mrt is ready.
 */
using System;
using UnityEngine;

public class BlurTexture
{
	private static BlurTexture instance;

	public RenderTexture blendRT;

	public int h;

	public int w;

	/// <summary>
	/// Set true by SetTexture once mrt holds a new capture; TakeScreenShot clears it.
	/// </summary>
	public bool canGo;

	public Texture2D mrt;

	private bool takeScreenShot;

	private byte[] copy;

	public static BlurTexture Instance
	{
		get
		{
			if (BlurTexture.instance == null)
			{
				BlurTexture.instance = new BlurTexture();
			}
			return BlurTexture.instance;
		}
	}

	private BlurTexture()
	{
	}

	public void TakeScreenShot()
	{
		this.ChangeCameraBlendScriptActivation(true);
		this.takeScreenShot = true;
		this.canGo = false;
	}

	/// <summary>
	/// Finds scripts by searching the whole scene on every call, so blend scripts created later are
	/// also reached.
	/// </summary>
	private void ChangeCameraBlendScriptActivation(bool value)
	{
		CameraBlendScript[] blendScripts = (CameraBlendScript[])UnityEngine.Object.FindObjectsOfType(typeof(CameraBlendScript));
		for (int i = 0; i < blendScripts.Length; i++)
		{
			CameraBlendScript cameraBlendScript = blendScripts[i];
			cameraBlendScript.enabled = value;
		}
	}

	public void SetTexture(RenderTexture src, Material mat)
	{
		// Calls that come in while no capture is requested are ignored.
		if (this.takeScreenShot)
		{
			if (this.blendRT == null)
			{
				// Sized from the first source seen, a quarter in each direction (1920x1080 gives
				// 480x270); later sources reuse it whatever their size.
				this.blendRT = new RenderTexture(src.width / 4, src.height / 4, 0, src.format);
				this.blendRT.Create();
			}
			// Texel size of the target in x and y, plus a constant 7, passed to the shader as one
			// vector.
			Vector4 value = new Vector4(1f / (float)BlurTexture.Instance.blendRT.width, 1f / (float)BlurTexture.Instance.blendRT.height, 7f, 0f);
			mat.SetVector("paramiters", value);
			Graphics.Blit(src, this.blendRT, mat);
			if (this.mrt == null)
			{
				this.mrt = new Texture2D(this.blendRT.width, this.blendRT.height);
			}
			this.mrt.ReadPixels(new Rect(0f, 0f, (float)this.mrt.width, (float)this.mrt.height), 0, 0);
			this.mrt.Apply();
			this.takeScreenShot = false;
			this.canGo = true;
			// Turning the scripts off after one capture makes each request produce one image.
			this.ChangeCameraBlendScriptActivation(false);
		}
	}
}
