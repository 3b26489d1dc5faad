using System;
using System.IO.Ports;

namespace VeltaRen
{
    /// <summary>
    /// Serial com port parameters
    /// </summary>
    public struct SERIALCOMMPARA
    {
        /// <summary>
        /// Port name "COM1"
        /// </summary>
        public String portName;
        /// <summary>
        /// Baud rate
        /// </summary>
        public Int32 baudRate;
        /// <summary>
        /// Parity Type
        /// </summary>
        public Parity parity;
        /// <summary>
        /// Data bits
        /// </summary>
        public Int32 dataBits;
        /// <summary>
        /// Stop bits
        /// </summary>
        public StopBits stopBits;
        /// <summary>
        /// Zeit im ms nach der ein Timeout wärend des Sendens bzw. 
        /// Empfangs eine Fehler ausgelöst wird 
        /// </summary>
        public Int32 TimeOut;
        /// <summary>
        /// Anzahl Sendewiederholungen bei Fehler vor dem Abbruch
        /// </summary>
        public Int32 Retries;
    }
}
