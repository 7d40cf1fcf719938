/*
 * Builds translation XML files from tab-separated spreadsheet exports and reads them back into
 * key-to-text dictionaries. CreateAllTranslations finds each "Translations - X.tsv" file and
 * passes it to CreateTranslationFromRaw. That method parses the sheet with GetMatrixFromTSVFile
 * and writes one element per key, plus an allchars element, under a strings root.
 * ParseTranslationFile reads that layout back from each child's tl attribute. The remaining
 * methods wrap XmlSerializer to convert objects to and from XML text or files, and make backup
 * copies of XML files.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;

public class FileManager {
	#region Spreadsheets

	/// <summary>
	/// Parses a translation file. Translation file is in xml format.
	/// </summary>
	/// <returns>a dictionary containing all parsed translations.</returns>
	/// <param name="filePath">path to translation file.</param>
	public static Dictionary<string, string> ParseTranslationFile(string filePath) {
		var dict = new Dictionary<string, string>();
		
		// The path is relative to a Resources folder and has no extension. The asset is unloaded
		// once its text is copied.
		var assetFile = Resources.Load(filePath) as TextAsset;
		var fileContents = assetFile.text;
		Resources.UnloadAsset(assetFile);
		
		var xml = new XmlDocument();
		// Leaves no resolver, so no external documents are fetched while parsing.
		xml.XmlResolver = null;
		xml.LoadXml(fileContents);
		var xmlContent = xml.GetElementsByTagName("strings")[0];
		
		foreach (XmlElement xe in xmlContent.ChildNodes) {
			// A literal backslash-n typed in the sheet becomes a real line break.
			var translation = xe.GetAttribute("tl").Replace("\\n", "\n");
			// For duplicate keys the first entry wins.
			if (!dict.ContainsKey(xe.Name))
				dict.Add(xe.Name, translation);
		}
		
		return dict;
	}

	public static void CreateAllTranslations(){
		var directory = new DirectoryInfo(Application.dataPath + "/Resources/Raw/");
		if (directory.Exists) {
			var files = directory.GetFiles("*.tsv");
			foreach (FileInfo f in files) {
				if (f.Name.Contains ("Translations - ")) {
					var path = f.Directory.FullName.Replace (Application.dataPath, "Assets");
					path += "/" + f.Name;
					// Example: "Translations - de.tsv" gives the name "de", which is written to
					// de.xml.
					var name = f.Name.Replace ("Translations - ", string.Empty).Replace (f.Extension, string.Empty);
					CreateTranslationFromRaw (path, name);
				}
			}
		}
	}

	public static void CreateTranslationFromRaw(){
		CreateTranslationFromRaw ( "Assets/Resources/Raw/strings.tsv", "en" );
	}

	public static void CreateTranslationFromRaw(string path, string name){
		string[][] data = FileManager.GetMatrixFromTSVFile(path);
		XmlDocument xmlDoc = new XmlDocument();
		// A new XmlDocument has no DocumentElement, so the else branch makes strings the root
		// element.
		XmlElement root = xmlDoc.DocumentElement;
		XmlElement stringsElem = xmlDoc.CreateElement("strings");
		if (root != null) {
			root.AppendChild(stringsElem);
		} else {
			xmlDoc.AppendChild(stringsElem);
		}
		// These seed characters always come first in allchars, and the characters from the
		// translations follow in first-seen order.
		List<char> allChars = new List<char>(){ 'o', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
		// Rows 0 and 1 are headers. Column 0 is the key and becomes the element name, so it must
		// be a valid XML name; column 1 is the text.
		for(int i = 2; i < data.Length; ++i) {
			string[] arr = data[i];
			if (!string.IsNullOrEmpty(arr[0])) {
				var node = xmlDoc.CreateElement(arr[0]);
				node.SetAttribute("tl", arr[1]);
				stringsElem.AppendChild(node);
				AddDistinctChars(allChars, arr[1]);
			}
		}
		var sb = new System.Text.StringBuilder();
		foreach (var c in allChars) {
			sb.Append(c);
		}
		var allCharsElem = xmlDoc.CreateElement("allchars");
		allCharsElem.SetAttribute("tl", sb.ToString());
		stringsElem.AppendChild(allCharsElem);
		xmlDoc.Save("Assets/Resources/XML/Translation/" + name + ".xml");
	}

	/// <summary>
	/// Adds each character not yet present, which keeps the list's first-seen order.
	/// </summary>
	static void AddDistinctChars(List<char> distinctCharList, string line) {
		foreach (var c in line) {
			if (!distinctCharList.Contains (c)) {
				distinctCharList.Add (c);
			}
		}
	}

	/// <summary>
	/// Gets class parsed from the given xml string.
	/// </summary>
	/// <returns>parsed c# object.</returns>
	/// <param name="text">xml string.</param>
	public static T GetFromXMLText<T>(string text, Type[] extraTypes = null) {
		T loaded;
		using (TextReader tr = new StringReader(text)) {
			XmlSerializer xs = null;
			// extraTypes lets the serializer handle derived types that typeof(T) alone does not
			// declare.
			if (extraTypes != null) {
				xs = new XmlSerializer(typeof(T), extraTypes);
			} else {
				xs = new XmlSerializer(typeof(T));
			}
			loaded = (T)xs.Deserialize(tr);
		}
		return loaded;
	}

	public static T GetFromXMLFile<T>(TextAsset file, Type[] extraTypes = null) {
		return GetFromXMLText<T>(file.text, extraTypes);
	}

	/// <summary>
	/// Gets class parsed from the given xml file.
	/// </summary>
	/// <returns>parsed c# object.</returns>
	/// <param name="filePath">path to xml file.</param>
	public static T GetFromXMLFile<T>(string filePath, Type[] extraTypes = null) {
		using (StreamReader sr = File.OpenText(filePath)) {
			return GetFromXMLText<T>(sr.ReadToEnd(), extraTypes);
		}
	}
	
	/// <summary>
	/// ToXML a specified object instance.
	/// </summary>
	/// <typeparam name="T">class type.</typeparam>
	/// <param name="serializableObject">instance.</param>
	public static string XMLTextFromObject<T>(T serializableObject, Type[] extraTypes = null) {
		string res = null;
		using (StringWriter sw = new StringWriter()) {
			XmlSerializer xs = null;
			if (extraTypes != null) {
				xs = new XmlSerializer(typeof(T), extraTypes);
			} else {
				xs = new XmlSerializer(typeof(T));
			}
			// Output is indented with one tab per level.
			XmlTextWriter tr = new XmlTextWriter(sw);
			tr.Formatting = Formatting.Indented;
			tr.Indentation = 1;
			tr.IndentChar = '\t';
			xs.Serialize(tr, serializableObject);
			tr.Close();
			res = sw.ToString();
		}
		return res;
	}

	public static void XMLFileFromObject<T>(string path, T serializableObject, Type[] extraTypes = null) {
		// Missing folders are created first. The StreamWriter then overwrites any existing
		// content.
		var dir = new DirectoryInfo(Path.GetDirectoryName(path));
		if (!dir.Exists) {
			dir.Create();
		}
		if (!File.Exists(path)) {
			File.Create(path).Dispose();
		}
		using (StreamWriter fs = new StreamWriter(path)) {
			fs.Write(XMLTextFromObject(serializableObject, extraTypes));
		}
	}
	
	/// <summary>
	/// Parses .tsv file contents to a multidimensional array of format [rows][columns], where first column is
	/// row title and first row is column titles.
	/// </summary>
	/// <returns>matrix of data.</returns>
	/// <param name="filePath">path to .tsv file.</param>
	public static string[][] GetMatrixFromTSVFile(string filePath) {
		using (StreamReader sr = File.OpenText(filePath)) {
			return GetMatrixFromTSVText (sr.ReadToEnd ());
		}
	}

	public static string[][] GetMatrixFromTSVText(string text){
		// Splits rows on '\n' only, so with CRLF line endings each row's last cell keeps a
		// trailing '\r'.
		string[] lines = text.Split('\n');
		string[][] result = new string[lines.Length][];
		if (lines.Length > 0) {
			// The first row sets the column count. Shorter rows are padded with empty strings and
			// extra cells are dropped: with three header columns, "a\tb" becomes ["a","b",""].
			int cnt = lines [0].Split ('\t').Length;
			for (int i = 0; i < result.Length; i++) {
				result [i] = new string[cnt];
			}
			for (int i = 0; i < result.Length; i++) {
				string[] values = lines [i].Split ('\t');
				for(int x = 0; x < cnt; x++){
					result [i] [x] = x < values.Length ? values [x] : string.Empty;
				}
			}
		}
		return result;
	}
	#endregion

	public static bool DoesFileExist(string path) {
		return File.Exists(path);
	}

	public static void BackupFile(string path) {	
		if (File.Exists(path)) {
			// The path must contain ".xml". Example: "data/save.xml" is copied to
			// "data/save_backup.xml", replacing any older backup.
			int firstXml = path.LastIndexOf(".xml");
			string newPath = path.Remove (firstXml, 4).Insert (firstXml, "_backup.xml");
			File.Copy (path, newPath, true);
		}
	}

	public static string GetTag() {
		return "[FileManager] ";
	}
}
