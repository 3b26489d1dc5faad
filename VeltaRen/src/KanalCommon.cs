using System;
using System.Runtime.InteropServices;

namespace VeltaRen
{
    /// <summary>
    /// Full settings for one measured value: scaling, alarm limits, release and history.
    /// </summary>
    [ComVisibleAttribute(false)]
    public struct KANALCOMMON
    {
        // Eindeutiger Name des Messwertes auf der SPS
        public String Itemname;
        // Kanalname des zu verarbeitenden Messwertes
        public String Kanalname;
        // Gerätespezifischer Messwert
        public UInt32 PID;
        // Gerätespezifischer Messwert
        public Int16 DeviceFamily;
        // Gerätespezifischer Messwert
        public Int16 DeviceCode;
        // Adresse des Gerätes
        public Int16 Adresse;
        // CUBEX Betriebsmittelnummer
        public Byte Interfacenummer;
        // Einheit des Messwertes
        public String Einheit;
        // Beschreibung des Messwertes
        public String Beschreibung;
        // Datentyp (Canonial Type) des Messwertes auf der Karte
        public Byte Canonialtype;
        // Zugriffsrechte zum Messwert
        public Int16 Accessrights;
        // Intervall in dem der Messwert eingelesen wird
        public Int32 Intervall;
        // Instrumenten Range minimum
        public double LowInstrRange;
        // Instrumenten Range maximum
        public double HighInstrRange;
        // Untere Grenze des Messbereiches
        public double LowScale;
        // Obere Grenze des Messbereiches
        public double HighScale;
        // Skalenursprung wenn > 0
        public double SkalenUrsprung;
        // Bei true wird der Messbereich selbstständig ermittelt
        public Boolean Automatische_Skalierung;
        // Anzahl Nachkommastellen
        public Byte Nachkommastellen;
        // Bei true wird die Formel im Formel String gestartet
        public Boolean Formel_aktivieren;
        // Formel
        public String Formel;
        // Bei true wird die PELRAVEL Funktion im PELRAVELFunktion String gestartet
        public Boolean PELRAVELFunktion_aktivieren;
        // PELRAVELFunktion
        public String PELRAVELFunktion;
        // Statustext des digitalen Wertes bei Kontakt offen
        public String ContactOpenLabel;
        // Statustext des digitalen Wertes bei Kontakt geschlossen
        public String ContactCloseLabel;
        // Wert des oberen Alarmes im vollen Messbereich
        public double Limit_HiHi;
        // Wenn true der Alarm ist aktiv
        public Boolean Limit_HiHi_aktivieren;
        // Alarmtext bei Grenzwert oben bis Oben erreicht
        public String Alarmtext_HiHi;
        // Alarm bit in einen Merker mappen (-1 kein Mapping)
        public Int16 HiHiAlrBit;
        // Wert des oberen Alarmes im vollen Messbereich
        public double Limit_Hi;
        // Wenn true der Alarm ist aktiv
        public Boolean Limit_Hi_aktivieren;
        /// <summary>
        /// Text shown when the Hi alarm is raised.
        /// </summary>
        public String Alarmtext_Hi;
        // Alarm bit in einen Merker mappen (-1 kein Mapping)
        public Int16 HiAlrBit;
        /// <summary>
        /// Lower limit and enable flag for the Lo alarm.
        /// </summary>
        public double Limit_Lo;
        public Boolean Limit_Lo_aktivieren;
        /// <summary>
        /// Text shown when the Lo alarm is raised.
        /// </summary>
        public String Alarmtext_Lo;
        // Alarm bit in einen Merker mappen (-1 kein Mapping)
        public Int16 LoAlrBit;
        /// <summary>
        /// Lower limit and enable flag for the LoLo alarm.
        /// </summary>
        public double Limit_LoLo;
        public Boolean Limit_LoLo_aktivieren;
        /// <summary>
        /// Text shown when the LoLo alarm is raised.
        /// </summary>
        public String Alarmtext_LoLo;
        // Alarm bit in einen Merker mappen (-1 kein Mapping)
        public Int16 LoLoAlrBit;
        // Wert der im Fehlerfall und beim Start eingesetzt wird
        public double DefaultValue;
        // true= Soft-Alarm wird erzeugt
        public Boolean Softwarealarme;
        // Datenreduktion in Englineeringeinheiten
        public double Datenreduktion;
        // Alarmhysterese in Englineeringeinheiten
        public double AlarmHysterese;
        // Freigabekanal für die Messwertabfrage
        public String FreigabeKanal;
        // Freigabebedingung als Formel muss true liefern
        public String FreigabeBedingung;
        // Historiengruppe - Name in der DB-Tabelle [Historiengruppen]
        public String Historiengruppe;
        // Ist true wenn der messwert deaktiviert bzw. deblockiert
        public Boolean Deaktiviert;
        // Ist true wenn der Wert zum OPC geschickt werden soll
        public Boolean OpcItem;
        // True wenn der Wert auch im Viewer angezeigt werden soll
        public Boolean InViewerVisible;
        // Leitungstyp 1=Enternet, 2=RS485-Com5, ...
        public Int32 ViewerSendType;
        // zusätzliche Bedingung (Enternet=IP, Port) (RS485-Com5, SlaveAddr, ...)
        public String ViewerSendData;
        // Tag für ecs Tagnames
        public String Tag;
    }
}
