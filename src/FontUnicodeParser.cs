/*
 * Parses the integer before the colon on each line of the text asset as a code point and appends
 * that character to a string.
 */
using System.Collections.Generic;
using UnityEngine;

public class FontUnicodeParser : MonoBehaviour
{
	public TextAsset textAsset;

	void Start()
	{
		string text = textAsset.text;
		string[] split = text.Split('\n');
		List<int> set = new List<int>();

		foreach (var numberString in split)
		{
			set.Add(int.Parse(numberString.Split(':')[0]));			
		}

		string puto = string.Empty;

		foreach (var value in set)
		{
			string character = char.ConvertFromUtf32(value);
			puto += character;
		}
	}
}
