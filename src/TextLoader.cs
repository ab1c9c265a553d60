using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads settings from a text resource at Awake, one "name number" a line, in file order.
/// </summary>
public class TextLoader : MonoBehaviour {
	public string fileName = "Settings";
	public List<Setting> settings = new List<Setting>();

	public class Setting {
		public string settingName;
		public float settingFloat;
	}

	void Awake () {
		TextAsset file = (TextAsset)Resources.Load(fileName);
		foreach (string line in file.text.Split('\n'))
		{
			string[] parts = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2)
				continue;
			Setting setting = new Setting();
			setting.settingName = parts[0];
			setting.settingFloat = float.Parse(parts[1], CultureInfo.InvariantCulture);
			settings.Add(setting);
		}
	}
}
