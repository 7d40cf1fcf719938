/*
 * Lays out a centered row of checkboxes, ticks the first checkmarkCount of them, and can play an
 * entrance clip on the next unticked box.
 */
using UnityEngine;

public class CheckboxGroup : MonoBehaviour {

    public SpriteRenderer[] checkmarks;
    public GameObject[] checkboxes;
    public AnimationClip animClip;


    int checkmarkCount;


    public float checkmarkWidth = 90.0f;
    public float AnimTime
    {
        get
        {
            return 0.55f;
        }
    }

	#region calls
	/// <summary>
	/// Counts must not exceed the array lengths. The row is centered: 3 boxes at width 90 sit at
	/// -90, 0 and 90. Extra boxes are hidden and extra checkmarks disabled.
	/// </summary>
	public void Set(int checkboxCount, int checkmarkCount)
	{
		this.checkmarkCount = checkmarkCount;
		
		float pos = -Mathf.Max(checkboxCount - 1, 0)*checkmarkWidth/2.0f;
		
		int i = 0;
		for (; i < checkboxCount; i++)
		{
			checkboxes[i].SetActive(true);
			checkboxes[i].transform.localPosition = new Vector3(pos + i*checkmarkWidth, 0, 0.0f);
		}
		for (; i < checkboxes.Length; i++)
		{
			checkboxes[i].SetActive(false);
		}
		
		i = 0;
		for (; i < checkmarkCount; i++)
		{
			checkmarks[i].enabled = true;
		}
		for (; i < checkmarks.Length; i++)
		{
			checkmarks[i].enabled = false;
		}
	}

    public void AnimateForNext(float delay)
    {
        this.Invoke(AnimateForNext, delay);
    }
    
    /// <summary>
    /// Targets checkboxes[checkmarkCount], the first box without a checkmark, so Set must run first
    /// with a count below checkboxes.Length. Each call adds another Animation component and plays
    /// it at double speed.
    /// </summary>
    public void AnimateForNext()
    {
        Animation anim = checkboxes[checkmarkCount].AddComponent<Animation>();
        anim.AddClip(animClip, animClip.name);
        anim.clip = animClip;

        anim[animClip.name].speed = 2.0f;

        anim.Play();
    }
	#endregion	
}
