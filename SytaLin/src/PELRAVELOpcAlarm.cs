/*
 * Records software alarms for one item into a per-day alarm database whenever the OPC limit or
 * vendor bits of its quality change, and queues an alarm mail for each record. The constructor
 * stores the starting quality and the Cache, and it resolves the alarm database location from the
 * executing assembly's CodeBase. CheckAlarmStatus compares each new quality with the previous one
 * held in m_Quality and maps the bits to an alarm status and text. It then hands the record to
 * AddAlarmsRow, which writes one row to the Alarms table and calls the cache's mail queue.
 */
using System;
using System.IO;
using System.Data;
using System.Reflection;
using Opc.Da;
using TordeVel;

namespace SytaLin
{
	internal class PELRAVELOpcAlarm
	{
		/// <summary>
		/// m_Quality holds the quality from the previous CheckAlarmStatus call and is the reference
		/// for change detection.
		/// </summary>
		private Cache m_Cache = null;
		private Opc.Da.Quality m_Quality = Opc.Da.Quality.Good;
		private DBFILE m_DbFile = new DBFILE();


		public PELRAVELOpcAlarm(Opc.Da.Quality quality, Cache cache)
		{
			// Constructor
			m_Quality = quality;
			m_Cache = cache;
			m_DbFile = UTILS.GetAlrPath(m_Cache, Assembly.GetExecutingAssembly().CodeBase );
			m_DbFile.ExecutingAssembly = Assembly.GetExecutingAssembly().CodeBase;
		}

		public void CheckAlarmStatus(DeviceItem item, Opc.Da.Quality quality, double value, DateTime dt)
		{

			if (item.SoftwareAlarme) 
			{
				// A row is written only when the limit bits or the vendor bits differ from the
				// last quality. A repeated alarm state produces no new row.
				if ((m_Quality.LimitBits != quality.LimitBits) || (m_Quality.VendorBits != quality.VendorBits))
				{
					DatabaseAccess accessalr = null;
					DateTime absTimeUtc;
					ALARMCHANNEL alrCh = new ALARMCHANNEL();
					TimeSpan rest;
					int iticks;
					DBFILE tmpdb = m_DbFile;

					short AlarmStatus=0;
					// While the previous quality is still badWaitingForInitialData, only a high or
					// low limit is recorded. Returning here skips the m_Quality update at the end,
					// so the waiting state stays as the reference.
					if (m_Quality.QualityBits == Opc.Da.qualityBits.badWaitingForInitialData)
					{
						if ((quality.LimitBits != Opc.Da.limitBits.high) && (quality.LimitBits != Opc.Da.limitBits.low))
						{
							return; // Quality nicht veraendert !!!
						}
					}

					// The daily file name has the form Alarm_ddMMyyyy and is taken from
					// HighResClock.Now, not from dt.
					tmpdb.FileName = "Alarm_" + HighResClock.Now.ToString("ddMMyyyy");
					tmpdb.Path = m_DbFile.Path;
					accessalr = new DatabaseAccess(tmpdb, "", false, (short)1, (short)-1, (short)5, (short)0, m_Cache.ConfigServer.DefaultLocale, m_Cache.ConfigServer);
					if (accessalr != null)
					{
						alrCh = new ALARMCHANNEL();
						// The timestamp is cut to whole seconds, and the remainder is kept
						// separately in 100-ns ticks. For example, a time of 12:00:00.25 gives a
						// rest of 2,500,000 ticks. The remainder is always under 10,000,000, so
						// the 32-bit mask never drops bits.
						absTimeUtc = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0);
						rest = dt.Subtract(absTimeUtc);
						iticks = (int)(rest.Ticks & 0xFFFFFFFF);

						alrCh.DateAndTime = absTimeUtc;
						alrCh.dwNanoSec = iticks;

						alrCh.Itemname = item.ItemID;
						alrCh.MeasValue = value;
						alrCh.PID = item.PID;
						alrCh.Quality = quality.GetCode();
						// LoLo must be tested before plain low, and HiHi before plain high,
						// because the plain checks also match those cases. Low with vendor bits 32
						// gives status 1, low alone gives 2, high alone gives 3, and high with
						// vendor bits 16 gives 4. Anything else gives status 0 with empty text.
						if ((quality.LimitBits == Opc.Da.limitBits.low) && (quality.VendorBits == 32))
						{
							alrCh.AlarmText = item.LoLoAlarmtext;
							AlarmStatus = 1;
						}
						else if (quality.LimitBits == Opc.Da.limitBits.low)
						{
							alrCh.AlarmText = item.LoAlarmtext;
							AlarmStatus = 2;
						}
						else if ((quality.LimitBits == Opc.Da.limitBits.high) && (quality.VendorBits == 16))
						{
							alrCh.AlarmText = item.HiHiAlarmtext;
							AlarmStatus = 4;
						}
						else if (quality.LimitBits == Opc.Da.limitBits.high)
						{
							alrCh.AlarmText = item.HiAlarmtext;
							AlarmStatus = 3;
						}
						else 
						{
							alrCh.AlarmText = "";
							AlarmStatus = 0;
						}
						alrCh.Comment = "";
						alrCh.AlarmStatus = AlarmStatus;
						AddAlarmsRow(alrCh, accessalr, quality);
					}
				}
			}
			m_Quality = quality;
		}


		private void AddAlarmsRow(ALARMCHANNEL AlrCh, DatabaseAccess db, Opc.Da.Quality quality)
		{
			// The Alarms table is opened and closed for each alarm row, so every call is a
			// complete write.
			db.OpenForWriting("Alarms");
			DataRow neueZeile = db.NewDataRow();

			// When the new row has more than eight columns, the first value created by NewDataRow
			// is kept and the eight alarm fields fill the rest. Otherwise the eight fields fill
			// the row from the start.
			if (neueZeile.ItemArray.Length > 8)
			{
				neueZeile.ItemArray = new object[]{neueZeile.ItemArray[0],AlrCh.DateAndTime,AlrCh.dwNanoSec,AlrCh.Itemname,AlrCh.PID,AlrCh.MeasValue,AlrCh.Quality,AlrCh.AlarmText,AlrCh.Comment};
			}
			else
			{
				neueZeile.ItemArray = new object[]{AlrCh.DateAndTime,AlrCh.dwNanoSec,AlrCh.Itemname,AlrCh.PID,AlrCh.MeasValue,AlrCh.Quality,AlrCh.AlarmText,AlrCh.Comment};
			}
			db.AddRow(neueZeile, "Alarms");

			db.CloseForWriting("Alarms");

			m_Cache.AddAlarmToMailQueue(AlrCh, quality); // Alarmmail versenden
		}


	}
}
