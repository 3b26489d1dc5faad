using System;
using System.IO;

namespace GardeRen
{
	/// <summary>
	/// Reads values of a Windows INI file: [SECTION] and KEY=VALUE lines, names compared without
	/// case, the default when the section or key is missing.
	/// </summary>
	public class IniFile
	{
		private string m_Path;

		public IniFile(string szPath)
		{
			m_Path = szPath;
		}

		public string ReadValue(string szSection, string szKey, string szDefault)
		{
			if (!File.Exists(m_Path))
				return szDefault;
			bool bInSection = false;
			foreach (string szLine in File.ReadAllLines(m_Path, System.Text.Encoding.Default))
			{
				string sz = szLine.Trim();
				if (sz.StartsWith("[") && sz.EndsWith("]"))
					bInSection = string.Compare(sz.Substring(1, sz.Length - 2).Trim(), szSection, true) == 0;
				else if (bInSection && sz.IndexOf('=') > 0 && !sz.StartsWith(";")
					&& string.Compare(sz.Substring(0, sz.IndexOf('=')).Trim(), szKey, true) == 0)
					return sz.Substring(sz.IndexOf('=') + 1).Trim();
			}
			return szDefault;
		}
	}
}
