/*
 * Turns OPC DA quality values and result IDs into display text, looking up localized strings in
 * the PELRAVELResources object passed in. Both methods fall back to the value's own ToString when
 * no resource object is given, when a lookup yields nothing, or when an exception is reported
 * through MESSAGE.Exception. Quality text starts from the quality-bits label and can gain limit
 * and vendor-bit suffixes.
 */
using System;
using System.Text;
using Opc;
using Opc.Da;

namespace TordeVel
{
    public class STRINGUTIL
    {
        public STRINGUTIL()
        {
        }

        public static string GetQuality(Opc.Da.Quality quality, PELRAVELResources res)
        {
            try
            {
                string szQuality = null;

                if (res == null)
                {
                    return quality.ToString();
                }

                // The resource key is the name of the QualityBits value, so each quality status
                // needs its own resource entry to be localized.
                szQuality = res.GetString(quality.QualityBits.ToString());
                if (string.IsNullOrEmpty(szQuality))
                {
                    return quality.ToString();
                }

                // quality bits of value contain limit value?
                if (quality.LimitBits != Opc.Da.limitBits.None)
                {
                    if (quality.LimitBits == Opc.Da.limitBits.Low)
                    {
                        // Vendor bit 0x20 picks the lowlow label over low; in the High branch bit
                        // 0x10 likewise picks highhigh over high.
                        if ((quality.VendorBits & 0x20) == 0x20)
                        {
                            szQuality += string.Format("[{0}]", res.GetString("lowlow"));
                        }
                        else
                        {
                            szQuality += string.Format("[{0}]", res.GetString("low"));
                        }

                        // Vendor bits other than 0 or the tested mask return here without the hex
                        // suffix; exactly 0x20 falls through and later gets ':20' appended.
                        if ((quality.VendorBits != 0) && (quality.VendorBits != 0x20))
                        {
                            return szQuality;
                        }
                    }
                    else if (quality.LimitBits == Opc.Da.limitBits.High)
                    {
                        if ((quality.VendorBits & 0x10) == 0x10)
                        {
                            szQuality += string.Format("[{0}]", res.GetString("highhigh"));
                        }
                        else
                        {
                            szQuality += string.Format("[{0}]", res.GetString("high"));
                        }

                        if ((quality.VendorBits != 0) && (quality.VendorBits != 0x10))
                        {
                            return szQuality;
                        }
                    }
                }

                if (quality.VendorBits != 0)
                {
                    // Appends the vendor bits as uppercase hex, e.g. VendorBits 0x2A gives ':2A'.
                    szQuality += string.Format(":{0,0:X}", quality.VendorBits);
                }
                return szQuality;
            }
            catch (Exception ex) 
            {
                MESSAGE.Exception(ex.Message);
            }
            return quality.ToString();
        }


        #region Error
        public static string GetResult(Opc.ResultID result, PELRAVELResources res)
        {
            try
            {
                if (res == null)
                {
                    return result.ToString();
                }

                if (result.Name != null)
                {
                    // The result's name doubles as the resource key; an empty or missing entry
                    // falls back to result.ToString().
                    string msg = res.GetString((string)result.Name.Name);
                    if( ! string.IsNullOrEmpty(msg) )
                    {
                        return res.GetString(result.Name.Name);
                    }
                    return result.ToString();
                }
                else
                {
                    // Without a name only the numeric code is shown, e.g. code 0x1F gives '0x1F'.
                    return string.Format("0x{0,0:X}", result.Code);
                }
            }
            catch (Exception ex) 
            {
                MESSAGE.Exception(ex.Message);
            }
            return result.ToString();
        } //GetResult
        #endregion
    } // public class STRINGUTIL
}
