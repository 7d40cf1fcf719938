/*
 * Renders a nested string-keyed dictionary as indented text. It recurses into child dictionaries
 * with one more leading tab and prints lists on one line.
 */
using System.Collections;
using System.Collections.Generic;

public static class JSONPrinter
{
	public static string Print(Dictionary<string, object> dictionary)
	{
		return Print(dictionary, string.Empty);
	}

	public static string Print(Dictionary<string, object> dictionary, string startGizmo)
	{
		string text = string.Empty;

		foreach (var keyValuePair in dictionary)
		{
			if (keyValuePair.Value is Dictionary<string, object>)
			{
				text += startGizmo + " " + keyValuePair.Key + " => dict(\n" + Print(keyValuePair.Value as Dictionary<string, object>, "\t" + startGizmo) + startGizmo + ")\n";
			}
			else if (keyValuePair.Value is IList)
			{
				// Lists print each element's ToString on one line, so {"a":1,"b":[2,3]} gives " a
				// => 1\n b => array(2,3)\n". An empty list gives "array()".
				text += startGizmo + " " + keyValuePair.Key + " => array(";

				var list = keyValuePair.Value as IList;
				if (list.Count > 0)
				{
					for (int i = 0; i < list.Count - 1; i++)
					{
						text += list[i] + ",";
					}

					text += list[list.Count - 1] + ")\n";
				}
				else
				{
					text += ")\n";
				}
			}
			else
			{
				text += startGizmo + " " + keyValuePair.Key + " => " + keyValuePair.Value + "\n";
			}
		}

		return text;
	}
}
