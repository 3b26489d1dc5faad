/*
 * Converts user rights between enum names, numbers and hashes, and authenticates a Windows account
 * to a UserRights level. The two-argument ValidateUser splits an optional domain prefix and passes
 * it to the three-argument form. That form logs on through NativeMethods.LogonUser, builds a
 * WindowsIdentity from the token and tests group membership in a fixed order. The string, hash and
 * integer helpers resolve a matched name through GetUserRightFromString, so a name that fails to
 * parse comes back as None.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Text.RegularExpressions;
namespace TordeVel
{
    public class UserAccountClass
    {
        public UserAccountClass() { }

        #region static functions
        public static string GetUserRightString(UserRights userRight)
        {
            try
            {
                return Enum.GetName(typeof (UserRights), userRight);
            }
            catch 
            {
                return Enum.GetName(typeof(UserRights), UserRights.None);
            }
        }

        /// <summary>
        /// Returns None for null or empty input and for any string Enum.Parse rejects. Parsing is
        /// case-sensitive, so "administrator" would not match Administrator.
        /// </summary>
        public static UserRights GetUserRightFromString(string szRight)
        {
            UserRights retVal=UserRights.None;
            try
            {
                if (string.IsNullOrEmpty(szRight)) return UserRights.None;
                retVal = (UserRights) Enum.Parse(typeof (UserRights), szRight);
                return retVal;
            }
            catch 
            {
                return UserRights.None;
            }
        }

        /// <summary>
        /// Tries each enum name with MSISecurity.VerifyMd5Hash and returns the first that matches.
        /// If none match, the caller's default is returned rather than None.
        /// </summary>
        public static UserRights GetUserRightFromMd5String(string szHash, UserRights defRight)
        {
            foreach (string s in Enum.GetNames(typeof(UserRights)))
            {
                if( MSISecurity.VerifyMd5Hash(s, szHash) )
                    return GetUserRightFromString(s);
            }
            return defRight;
        }

        public static UserRights GetUserRightFromIntval(int value)
        {
            Array a = Enum.GetValues(typeof (UserRights));
            // GetValues and GetNames list members in the same order, so index i of one names the
            // member at index i of the other. A value with no match gives None.
            for (int i=0;i<a.Length;i++)
            {
                if (value==Convert.ToInt32(a.GetValue(i)))
                {
                    return GetUserRightFromString((string)Enum.GetNames(typeof(UserRights)).GetValue(i));
                }
            }
            return UserRights.None;
        }
        public static bool IsPrincipal(WindowsIdentity id, String szGroupName)
        {
            WindowsPrincipal wp = new WindowsPrincipal(id);
            if (wp.IsInRole(szGroupName))
                return true;

            return false;
        }
        /// <summary>
        /// Translate throws if the account name cannot be resolved to a SID.
        /// </summary>
        public string getSid(string username)
        {
            NTAccount objNT = new NTAccount(username);
            SecurityIdentifier objSID = (SecurityIdentifier)objNT.Translate(typeof(SecurityIdentifier));
            return objSID.Value;
        }

        public string getName(WellKnownSidType wksid)
        {

            SecurityIdentifier objSID = new SecurityIdentifier(wksid, null);

            NTAccount objNT = (NTAccount)objSID.Translate(typeof(NTAccount));
            return objNT.Value;
        }

        private static string[] getGroups(WindowsIdentity id)
        {
            List<string> source = new List<string>();
            IdentityReferenceCollection irefs = id.Groups.Translate(typeof(NTAccount));
            foreach (NTAccount nt in irefs)
                source.Add(nt.Value);
            return source.ToArray();
        }

        /// <summary>
        /// Success is judged by a non-zero token, not by the return value of LogonUser. Checks run
        /// in order and the first hit wins, with the three named groups tested before the built-in
        /// ones. For example, a member of both GalmeViaUser and built-in Administrators gets User,
        /// not Administrator. A failed logon or no matching group gives None.
        /// </summary>
        public static UserRights ValidateUser(string username, string password, string domain)
        {
            IntPtr ptrToken = IntPtr.Zero;
            try
            {
                username.GetHashCode();
                NativeMethods.LogonUser(username,
                                        domain,
                                        password,
                                        LogonType.LOGON32_LOGON_NETWORK,
                                        ProviderType.LOGON32_PROVIDER_DEFAULT,
                                        out ptrToken);
                if (ptrToken != IntPtr.Zero)
                {
                    WindowsIdentity id = new WindowsIdentity(ptrToken, "LogonUser", WindowsAccountType.Normal, true);
                    getGroups(id);
                    if (IsPrincipal(id, "GalmeViaAdmin")) return UserRights.Administrator;
                    if (IsPrincipal(id, "GalmeViaMainUser")) return UserRights.PowerUser;
                    if (IsPrincipal(id, "GalmeViaUser")) return UserRights.User;

                    WindowsPrincipal wp = new WindowsPrincipal(id);
                    // Well-known SIDs match the built-in groups without depending on their display
                    // names.
                    SecurityIdentifier adminsid= new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                    SecurityIdentifier usersid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                    SecurityIdentifier powusersid = new SecurityIdentifier(WellKnownSidType.BuiltinPowerUsersSid, null);

                    if (wp.IsInRole(adminsid))
                        return UserRights.Administrator;
                    if (wp.IsInRole(powusersid))
                        return UserRights.PowerUser;
                    if (wp.IsInRole(usersid))
                        return UserRights.User;
                }
                return UserRights.None;
            }
            finally
            {
                // Runs on every path, including the early returns above, so the logon token is
                // released once the rights are decided.
                NativeMethods.CloseHandle(ptrToken);
            }
        }

        public static UserRights ValidateUser(string username, string password)
        {
            // Matches exactly one backslash with text on both sides. "CORP\jdoe" gives domain CORP
            // and user jdoe, while "jdoe" or "a\b\c" fall through to the local form.
            Regex ex = new Regex(@"^([^\\]+)\\([^\\]+)$");
            Match mx=ex.Match(username);
            if(mx.Success)
            {
                string szdomain = mx.Groups[1].Value;
                string szusername = mx.Groups[2].Value;
                return ValidateUser(szusername, password, szdomain);
            }
            else
            {
                // A domain of "." asks LogonUser to check the local account database.
                return ValidateUser(username,password,".");
            }
        }

        #endregion
    }
}
