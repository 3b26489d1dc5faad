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
				sPath = sPath.Substring(nPos + 4);
			nPos = sPath.LastIndexOf("/");
			if (nPos != -1)
				sPath = sPath.Substring(0, nPos);
			return sPath;
		}

	}
}
