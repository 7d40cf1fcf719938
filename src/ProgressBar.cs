/*
 * Shows a fraction by scaling a bar's x size against the scale recorded at Init, with a separate
 * text label.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	public Transform mainBar;

	public SpritableTextMeshPro text;

	private bool initialized;

	private Vector3 initialSize;

	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (!initialized)
		{
			initialSize = mainBar.localScale;
			initialized = true;
		}
	}

	public void SetText(string t)
	{
		text.SetText(t);
	}

	/// <summary>
	/// progress is a fraction of the full width: with a recorded x scale of 4, Set(0.25) gives 1.
	/// </summary>
	public void Set(float progress)
	{
		Vector3 localScale = initialSize;
		localScale.x = progress * initialSize.x;
		mainBar.localScale = localScale;
	}

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}
}
