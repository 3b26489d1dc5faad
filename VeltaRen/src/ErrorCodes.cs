using System;

namespace VeltaRen
{
    /// <summary>
    /// Globales Klasse für die Fehlercodes von cifX
    /// </summary>
    public class ErrorCodes
    {
        /// <summary>
        /// Gibt an dass ein Aufruf ohne Fehler beendet wurde
        /// </summary>
        public const int S_OK = 0;
        /// <summary>
        /// Gibt an wenn eine Operation (cifX) ohne Fehler beendet wird
        /// </summary>
        public const int CIFX_NO_ERROR                     = 0;
        /// <summary>
        /// Gibt an das keine Card Informationen gelesen werden konnten
        /// </summary>
        public const int CIFX_DRV_READ_STATE_ERROR        = unchecked((Int32)0x800B0003);
        /// <summary>
        /// Gibt an das die Operation noch aktiv ist
        /// </summary>
        public int CIFX_DRV_CMD_ACTIVE                 = unchecked((Int32)0x800B0004);

        #region StateOS_CubeX
        /// <summary>
        /// Die Operation wurde fehlerfrei abgearbeitet 
        /// </summary>
        public const short DRV_NO_ERROR      = 0;
        /// <summary>
        /// Der Zustand der Karte konnte nicht ermittelt werden
        /// </summary>
        public const short DRV_READ_STATE_ERROR        = -3;
        /// <summary>
        /// Die Operation ist aktiv. Erst überprüfen ob die Kommunikation mit den Geräten in Ordnung ist.
        /// Also erst ein Erfolgreiches StateGeräte. Wenn die Geräte nich antworten wird der StateOS_CubeX auch
        /// negativ beantworten.
        /// </summary>
        public const short DRV_CMD_ACTIVE               = -4;
        #endregion StateOS_CubeX
    }
}
