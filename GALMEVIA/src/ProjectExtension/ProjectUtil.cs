using System;
using System.Reflection;
using System.Windows.Forms;


using TordeVel;

namespace GALMEVIA.ProjectExtension
{
	internal class ProjectUtil
	{
        public ProjectUtil()
		{
		}

		/// <summary>
		/// Remove the filename from the AssemblyCodebase
		/// </summary>
		/// <returns></returns>
		internal static string GetFilePath()
		{
			string sPath = Assembly.GetExecutingAssembly().CodeBase;
			int nPos = sPath.LastIndexOf("://");
			if (nPos != -1)
				sPath = sPath.Substring(nPos + (sPath.IndexOf(':', nPos + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
			nPos = sPath.LastIndexOf("/");
			if (nPos != -1)
				sPath = sPath.Substring(0, nPos);
			return sPath;
		}

	}
}
