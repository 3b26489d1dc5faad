using System;

namespace TordeVel
{
    class NativeMethods
    {
        /// <summary>
        /// Returns nonzero on success. The token written to phToken must be released with
        /// CloseHandle. Strings are passed as ANSI, so non-ANSI characters may not survive.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        internal static extern int LogonUser(
        // ReSharper disable once InconsistentNaming
            string lpszUsername,
            string lpszDomain,
        // ReSharper disable once InconsistentNaming
            string lpszPassword,
        // ReSharper disable once InconsistentNaming
            LogonType dwLogonType,
        // ReSharper disable once InconsistentNaming
            ProviderType dwLogonProvider,
            out IntPtr phToken
            );

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        internal static extern bool CloseHandle(IntPtr phToken);
    }
}
