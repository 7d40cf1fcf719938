/*
 * Shows TextMeshPro text in which bracketed tags become invisible placeholder characters with an
 * icon sprite over them. SetText removes earlier icons and updates the font. Then, for each known
 * tag in the text, it replaces every occurrence, spawns one icon, rebuilds the mesh and centres
 * the icon on the first occurrence's placeholder. Icons are kept in pics so that the next SetText
 * or CleanupSprites can destroy them.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class SpritableTextMeshPro : MonoBehaviour 
{
    [Serializable]
	public class PatternGroup
	{
		public string pattern;
		public string replacement;
		public string prefabPath;

		public PatternGroup(string pattern, string replacement, string prefabPath)
		{
			this.pattern = pattern;
			this.replacement = replacement;
			this.prefabPath = prefabPath;
		}
	}

	public TextMeshPro tmPro;

	public List<SpriteRenderer> pics = new List<SpriteRenderer>(2);

	/// <summary>
	/// Each replacement is three characters in a fully transparent colour tag, so they take up
	/// width without being visible.
	/// </summary>
	private readonly PatternGroup[] patternGroups = new PatternGroup[] {
		new PatternGroup("[cash]", "<#ffffff00>ooo</color>", "Prefabs/Icons/IconCash"),
		new PatternGroup("[gold]", "<#ffffff00>ooo</color>", "Prefabs/Icons/IconGold"),
		new PatternGroup("[gowh]", "<#ffffff00>ooo</color>", "Prefabs/Icons/IconGoldWhite"),
		new PatternGroup("[cabl]", "<#ffffff00>ooo</color>", "Prefabs/Icons/IconBlackCash"),
		new PatternGroup("[gobl]", "<#ffffff00>ooo</color>", "Prefabs/Icons/IconBlackGold"),
	};

	private void Awake()
	{
		Init ();
	}

	private bool initialized = false;
	private void Init()
	{
		if(!initialized ){
			initialized = true;
		}
	}

	public void RefreshFont()
	{
		if (tmPro && tmPro.font != StringManager.CurrentTMPFont) {
			tmPro.font = StringManager.CurrentTMPFont;
		}
	}

	public void SetText(string text)
	{
		Init ();
		CleanupSprites();//In case we want to clean things before running this.
		RefreshFont ();

		int index = -1;
		// This is the length of the colour tags around the placeholder: 11 characters for the
		// opening tag and 8 for the closing one.
		int spriteLength = 19;

		int spriteCount = 0;

		string replacedText = string.Empty;
		if (text != null) {
			replacedText = text;
		}

		for(int i = 0; i < patternGroups.Length; i++)
		{	
			PatternGroup p = patternGroups[i];

			index = replacedText.IndexOf(p.pattern);

			if (index != -1) {
				// Counted before this Replace, so only the placeholders of tags already handled
				// are included.
				int markupBefore = CountBefore(replacedText, p.replacement, index);
				replacedText = replacedText.Replace (p.pattern, p.replacement);
				SpriteRenderer sprite = CreationHelper.SpawnLocal<SpriteRenderer> (p.prefabPath, transform);
				pics.Add(sprite);
				tmPro.Init();
				tmPro.text = replacedText;
				tmPro.ForceMeshUpdate();

				// Each earlier replacement adds markup that is not part of characterInfo, so the
				// raw string index is moved back for each one that comes before it.
				index -= markupBefore*spriteLength;

				// Indices index and index+2 are the first and third placeholder characters. For
				// "A[cash]B[gold]", cash sits at 1. Gold sits at 24 in the raw string, and 24 - 19
				// = 5 among the visible characters.
				TMP_CharacterInfo info1 = tmPro.textInfo.characterInfo[index];
				TMP_CharacterInfo info3 = tmPro.textInfo.characterInfo[index+2];

				sprite.transform.localPosition = (info1.bottomLeft + info3.topRight)/2;
				// Scales the icon in proportion to the font size, so a size of 25 halves it.
				sprite.transform.localScale *= (tmPro.fontSize / 50);

				spriteCount++;
			}
		}

		// index holds only the last pattern's result. When that pattern matched, the text was
		// already assigned inside the loop.
		if (index == -1) {
            tmPro.text = replacedText;
		}
	}

	/// <summary>
	/// Counts the non-overlapping ordinal occurrences of value that start before end.
	/// </summary>
	private static int CountBefore(string text, string value, int end)
	{
		int count = 0;
		int at = text.IndexOf(value, StringComparison.Ordinal);
		while (at != -1 && at < end)
		{
			count++;
			at = text.IndexOf(value, at + value.Length, StringComparison.Ordinal);
		}
		return count;
	}

	public void CleanupSprites()
	{
		for(int i = 0; i < pics.Count; ++i)
		{
			if(pics[i] != null)
			{
				Destroy(pics[i].gameObject);
			}
		}
		pics.Clear();
	}

	private void Reset()
	{
		// Fills pics with child sprite renderers and finds the TextMeshPro if none is set.
		GetComponentsInChildren<SpriteRenderer>(pics);
		if(!tmPro)
		{
			tmPro = GetComponent<TextMeshPro>();
		}
	}
}
