using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TordeVel
{
    /// <summary>MD5 hashes of the access rights stored in the configuration.</summary>
    public class PELRAVELSecurity
    {
        public static string GetMd5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in data)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        public static bool VerifyMd5Hash(string input, string hash)
        {
            return StringComparer.OrdinalIgnoreCase.Compare(GetMd5Hash(input), hash ?? "") == 0;
        }
    }

    /// <summary>The older name of PELRAVELSecurity.</summary>
    public class MSISecurity : PELRAVELSecurity
    {
    }

    /// <summary>Creates a project's databases from the templates.</summary>
    public class PELRAVELConfDB
    {
        private const string TEMPLATE_PREFIX = "Project";
        private const string TEMPLATE_SUFFIX = "_tmpl.cdb";

        /// <summary>
        /// Copies each project template (Project*_tmpl.cdb) of szTemplateDir to szProject (a path
        /// without extension: base\data\name) with the template's own suffix, e.g.
        /// Project_Progr_tmpl.cdb to name_Progr.cdb. An existing database is kept.
        /// </summary>
        public bool CreateNewProjectDatabase(string szTemplateDir, string szProject)
        {
            try
            {
                string[] templates = Directory.GetFiles(szTemplateDir, TEMPLATE_PREFIX + "*" + TEMPLATE_SUFFIX);
                if (templates.Length == 0)
                {
                    MESSAGE.Exception(szTemplateDir + ": " + TEMPLATE_PREFIX + "*" + TEMPLATE_SUFFIX);
                    return false;
                }
                string szDir = Path.GetDirectoryName(szProject);
                if (!string.IsNullOrEmpty(szDir) && !Directory.Exists(szDir))
                    Directory.CreateDirectory(szDir);
                foreach (string szTemplate in templates)
                {
                    string szName = Path.GetFileName(szTemplate);
                    string szPart = szName.Substring(TEMPLATE_PREFIX.Length, szName.Length - TEMPLATE_PREFIX.Length - TEMPLATE_SUFFIX.Length);
                    string szTarget = szProject + szPart + ".cdb";
                    if (!File.Exists(szTarget))
                        File.Copy(szTemplate, szTarget);
                }
                return true;
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
                return false;
            }
        }
    }

    /// <summary>The older name of PELRAVELConfDB.</summary>
    public class MSIConfDB : PELRAVELConfDB
    {
    }
}
