using System;
using System.Text;
using Opc;
using Convert = System.Convert;
using Opc.Da;

namespace TordeVel
{
    public class NICEUTILS
    {
        public NICEUTILS()
        {
        }

        /// <summary>
        /// Returns one of the codes listed below. Every failure path returns early, and any
        /// exception ends in 0, so 5 is returned only after a check passed.
        /// </summary>
        public static short CheckLicense(string szSoftwareType, PELRAVELResources res, 
            ref ushort usMaxItems, ref byte bOptionen, string CultureString)
        {
            // CheckLicense: 
            //  return:   
            //     0       if Licensecheck fails
            //     1       if no license is stored in the system registry
            //     2       if a license is stored in the system registry, but license number is invalid for this software
            //     3       if the license is valid for this software, but it is expired
            //     4       if the license is valid for this software, but the activation code is not valid for this computer
            //     5       if the license is valid
            //     99      if license is moved to server PC
            string szLicNumber = null;
            string szNextMaintenanceDate = null;
            string szCustomer = null;
            string szActCode = null;
            string RegistryEntry;
            HardwareInfo nice_hw = new HardwareInfo();

            try
            {
                // The two BLUEEDIT types skip the registry and hardware checks and use
                // CheckRENNEDORLicense instead.
                if ((szSoftwareType != "BLUEEDIT") && 
                     (szSoftwareType != "BLUEEDIT_SERVER"))
                {
                    RegistryEntry = MSIFILES.REGKEY(szSoftwareType);
                    // A failed registry read returns 0, the same code as an exception, and is not
                    // reported as "no license" (1).
                    if (!nice_hw.GetInfoFromRegistry(RegistryEntry, ref szNextMaintenanceDate, ref szCustomer, 
                                                     ref szLicNumber, ref szActCode))
                    {
                        DebugInfo.AddMessageToLogFile(15,
                            "(SV3) " + res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_noLicense"), HighResClock.Now);
                        return 0;
                    }

                    uint ReadLicNo = 0;
                    LizenzNummer LiNu = new LizenzNummer(szSoftwareType, CultureString);
                    // A registry entry can exist with an empty licence number. That case is 1, and
                    // the licence is not parsed.
                    if (szLicNumber == null || szLicNumber.Length <= 0)
                    {
                        DebugInfo.AddMessageToLogFile(1,
                            res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_noLicense"), HighResClock.Now);
                        return 1;
                    }
                    // The hex bytes are kept because CheckIfExpired reads them again when sret is
                    // 4 or 20.
                    byte[] LNByte = LiNu.GetBytesFromHexString(szLicNumber);
                    LiNu.ExtractLicenseNo(LNByte, ref ReadLicNo);
                    short sret = LiNu.ValidateLicenseNo(ReadLicNo, ref usMaxItems, ref bOptionen);
                    if (sret == 0)
                    {
                        DebugInfo.AddMessageToLogFile(1,
                            res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_invalidLicense"), HighResClock.Now);
                        return 2;
                    }
                    else if ((sret == 4) || (sret == 20))
                    {
                        // Wartungsdatum überprüfen:
                        // -------------------------
                        uint currentDate = 0;
                        if (!LiNu.CheckIfExpired(LNByte, ref currentDate, sret))
                        {
                            DebugInfo.AddMessageToLogFile(1,
                                res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_licenseExpired"), HighResClock.Now);
                            return 3;   // license expired
                        }

                        return 5;
                    }
                    else if (sret == 99)
                    {
                        return 99;
                    }

                    // A missing activation code returns 3, the same value as "expired", even
                    // though the header lists 3 only for expiry.
                    if ((szActCode == null) || (szActCode.Length <= 0))
                    {
                        DebugInfo.AddMessageToLogFile(8,
                            res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_notActivated"), HighResClock.Now);
                        return 3;
                    }

                    ulong OrgHWID = 0UL;
                    ulong ActHWID = 0UL;
                    // The two IDs are filled only so they can be logged when the check fails.
                    if (!nice_hw.ValidateHwID(szActCode, ReadLicNo, false, 9, ref OrgHWID, ref ActHWID))
                    {
                        DebugInfo.AddMessageToLogFile(8,
                            res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_invalidActCode"), HighResClock.Now);
                        DebugInfo.AddMessageToLogFile(8,
                            "OrgHWID: " + OrgHWID.ToString() + " ; ActHWID: " + ActHWID.ToString(), HighResClock.Now);
                        return 4;
                    }

                    DebugInfo.AddMessageToLogFile(4,
                        res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_licenseOK"), HighResClock.Now);
                    DebugInfo.AddMessageToLogFile(4,
                        "(HW-DBG: " + DateTime.UtcNow.Ticks.ToString() + ")", HighResClock.Now);
                    return 5;
                }
                else
                {
                    LizenzNummer LiNu = new LizenzNummer(szSoftwareType, CultureString);
                    short sret = LiNu.CheckRENNEDORLicense();
                    // Both 1 and 4 from CheckRENNEDORLicense count as valid. Any other value maps to 2.
                    if (sret == 1 || sret == 4)
                    {
                        DebugInfo.AddMessageToLogFile(4,
                            res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_licenseOK"), HighResClock.Now);
                        return 5;
                    }

                    DebugInfo.AddMessageToLogFile(1,
                        res.GetString("dbgInfo_licenseInfo") + res.GetString("dbgInfo_invalidLicense"), HighResClock.Now);
                    return 2;
                }

            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1,
                    "(SV2) Exception: " + ex.Message, HighResClock.Now);
            }

            return 0;
        }

        /// <summary>
        /// Reverse lookup over the PID→name table, so the cost grows linearly with the table size.
        /// The first matching key wins when a name is stored more than once. A result of 0 means
        /// not found, so a PID of 0 cannot be told apart from a miss.
        /// </summary>
        public static uint GetPID(string ItemID, System.Collections.Hashtable Pids)
        {
            if (Pids == null || ItemID == null)
            {
                return 0;
            }

            // look for PID by ID:
            // -------------------
            foreach (object nKey in Pids.Keys)
            {
                // The cast throws InvalidCastException if a value in the table is not a string.
                if ((string)(Pids[nKey]) == ItemID)
                {
                    return Convert.ToUInt32(nKey);
                }
            }

            return 0;
        }
        
        /// <summary>
        /// Keys are looked up as boxed uint. A table whose keys are stored as int or another type
        /// never matches.
        /// </summary>
        public static string GetItemname(object nPID, System.Collections.Hashtable Pids)
        {
            uint uiPID = Convert.ToUInt32(nPID);
            if (uiPID == 0)
            {
                return null;
            }

            // Check for forms validity:
            // -------------------------
            if ((Pids == null) || (!Pids.Contains(uiPID)))
            {
                return null;
            }

            // if Object is not a name, return 'null':
            // ---------------------------------------
            if (Pids[uiPID].GetType() != typeof(System.String))
            {
                return null;
            }

            return (string)(Pids[uiPID]);
        }

        /// <summary>
        /// Returns true when the value should be shown as a gap. With bHoleIfError false the answer
        /// is always false, whatever the value.
        /// </summary>
        public static bool CheckForDisplayingHole(Opc.Da.ItemValueResult value, 
            bool bHoleIfError)
        {
            // is error-signalling allowed?
            if (!bHoleIfError)
            {
                return false;
            }

            // do not read name or do not read value?
            // if at least one is true display a hole
            if (value == null)
            {
                return true;
            }
            // S_FALSE counts as a failed read even when the quality is good.
            if (value.ResultID == Opc.ResultID.S_FALSE)
            {
                return true;
            }

            // if value result is ok, display no hole
            if ((value.Quality == Opc.Da.Quality.Good) || 
                ((int)value.Quality.QualityBits == 0xC0))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Same rule as the overload above, for callers that only have a quality.
        /// </summary>
        public static bool CheckForDisplayingHole(Opc.Da.Quality qual, 
            bool bHoleIfError)
        {
            // is error-signalling allowed?
            if (!bHoleIfError)
            {
                return false;
            }
            
            // if value result is ok, display no hole
            if ((qual == Opc.Da.Quality.Good) || ((int)qual.QualityBits == 0xC0))
            {
                return false;
            }

            return true;
        }

    } // public class NICEUTILS
}
