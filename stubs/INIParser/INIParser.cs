// Stand-in for the INI Parser plug-in (INIParser): an INI file of sections and key=value lines, read on Open and written back on Close.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class INIParser
{
	string m_Path;
	bool m_Dirty;
	// The sections by name, each with its keys and values.
	readonly Dictionary<string, Dictionary<string, string>> m_Sections = new Dictionary<string, Dictionary<string, string>>();

	// A relative path is taken from the game's folder, the parent of Application.dataPath, as the
	// player's working folder is.
	public void Open(string path)
	{
		m_Path = Path.IsPathRooted(path) ? path : Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
		m_Dirty = false;
		m_Sections.Clear();
		if (!File.Exists(m_Path))
		{
			return;
		}
		Dictionary<string, string> keys = null;
		foreach (string raw in File.ReadAllLines(m_Path))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line[0] == ';' || line[0] == '#')
			{
				continue;
			}
			if (line[0] == '[' && line.EndsWith("]"))
			{
				keys = Section(line.Substring(1, line.Length - 2).Trim());
				continue;
			}
			int eq = line.IndexOf('=');
			if (keys != null && eq > 0)
			{
				keys[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}
	}

	// Writes the file back when a value was changed.
	public void Close()
	{
		if (m_Dirty && m_Path != null)
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, Dictionary<string, string>> s in m_Sections)
			{
				sb.Append('[').Append(s.Key).Append("]\n");
				foreach (KeyValuePair<string, string> kv in s.Value)
				{
					sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
				}
				sb.Append('\n');
			}
			File.WriteAllText(m_Path, sb.ToString());
		}
		m_Dirty = false;
		m_Path = null;
		m_Sections.Clear();
	}

	public string ReadValue(string SectionName, string Key, string DefaultValue)
	{
		Dictionary<string, string> keys;
		string value;
		if (m_Sections.TryGetValue(SectionName, out keys) && keys.TryGetValue(Key, out value))
		{
			return value;
		}
		return DefaultValue;
	}

	public void WriteValue(string SectionName, string Key, string Value)
	{
		Section(SectionName)[Key] = Value;
		m_Dirty = true;
	}

	Dictionary<string, string> Section(string name)
	{
		Dictionary<string, string> keys;
		if (!m_Sections.TryGetValue(name, out keys))
		{
			keys = new Dictionary<string, string>();
			m_Sections.Add(name, keys);
		}
		return keys;
	}
}

// SettingsManager declares a field of this type and never uses it; nothing more is needed.
public class IniFile
{
}
