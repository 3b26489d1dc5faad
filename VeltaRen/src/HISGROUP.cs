using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    /// <summary>
    /// Settings for one history group that channels refer to by Name.
    /// </summary>
    [ComVisibleAttribute(false)]
    public struct HISGROUP
    {
        // Name der Historiegruppe
        public String Name;
        // Pfad für die Speicherung der Historiendaten
        public String Path;
        // Speicherintervall
        public Int32 StoreIntervall;
        // Ringbuffer
        public Boolean RingBuffer;
        // Speicherdaer wenn kein Ringbuffer
        public Int32 StoreTime;
        // Bit für die Freigabe
        public Int32 Bit;
        // Nur zum Anzeigen
        public Boolean ReadOnly;
        // DB-Form: 0:DBase, 1:RAM-SQL
        public Int32 DbType;
    }
}
