/*
 * Adds helpers to a device item for programming-parameter blocks, special engineering and
 * programmer items, formula-based measured values and per-item function hooks.
 * ReadWriteProgParaToOPC maps key/value pairs to OPC item names and either writes them or reads
 * them back into m_value as an object[]; ReadProgrammerItem checks for exactly that object[]
 * shape. Formulas pass through RemoveSpacesInFormular and ChangeFormelString, which replace "#."
 * with the item's own value and "#'id'" with cached values of other items. Only then can
 * TordeVel.FormelParser evaluate the text. ChangeValue normalises values to a requested type,
 * turning date strings and DateTime values into ticks. CheckPELRAVELFunction uses these helpers to
 * recompute the m_Limit_* fields, substitute another item's value, or forward this value to
 * another item.
 */
using System;
using System.Collections;

namespace SytaLin
{
	public partial class DeviceItem
	{
		/// <summary>
		/// Expects value laid out as five header entries (write flag, prog flag, two class shorts,
		/// class name string) followed by (key index, value) pairs. Only an MSIOPCClientDLL
		/// interface is handled; for any other interface the result is returned unchanged after the
		/// length check. The low nibble of the write flag selects the action: 4 writes the pairs, 3
		/// reads them back into m_value, and any other value does nothing.
		/// </summary>
		private Opc.IdentifiedResult ReadWriteProgParaToOPC(object[] value, Parameters parameters, ref Opc.Da.Quality retQuality, Opc.IdentifiedResult result)
		{
			// Counts entries after the header; for example, value.Length 9 leaves 4 entries, which
			// is two pairs.
			int arrayLength = value.Length - 5;	// 5 = std parameters

			short writeFlag = 0;
			short progFlag = 0;
			Opc.IdentifiedResult lResult;
			// A caller-supplied result is reused, so its ResultID carries through unless a later
			// step overwrites it.
			if (result != null)
				lResult = result;
			else
				lResult = new Opc.IdentifiedResult(m_itemID, Opc.ResultID.S_OK, "StartReadWriteProgParaOPC");
			m_cache.AddMessageToLogFile((short)DEBUGLEVEL.LL_MINIMUM, "ReadWriteProgParaOPC");
			// Fewer than two trailing entries cannot hold even one key/value pair.
			if (arrayLength < 2)
			{
				// we need more than 2 entries
				retQuality = Opc.Da.Quality.Bad;
				retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
				lResult.ResultID = Opc.ResultID.E_INVALIDARG;
				return lResult;
			}
			Opc.Da.ItemValueResult itemvalRes = new Opc.Da.ItemValueResult();
			if (parameters.ifcParam.ComClass.GetType() == typeof(MSIOPCClientDLL))
			{
				arrayLength = value.Length - 5;	// 5 = std parameters
				// Turns the entry count into a whole number of pairs and drops an odd trailing
				// entry; for example, 5 entries gives (5 - 1) / 2 = 2 pairs.
				arrayLength = (arrayLength - arrayLength % 2) / 2;
				string sProgClass;
				MSIOPCClientDLL opcClassDll = (MSIOPCClientDLL)parameters.ifcParam.ComClass;
				object[] values = new object[arrayLength];
				String[] itemIds = new String[arrayLength];
				Opc.Da.Quality[] quality = new Opc.Da.Quality[arrayLength];
				// Unboxing with (short) requires each header entry to be a boxed short; any other
				// type throws InvalidCastException, which this method does not catch.
				writeFlag = (short)value[0];
				progFlag = (short)value[1];
				short progClass1 = (short)value[2];
				short progClass2 = (short)value[3];
				Object progClassObj = value[4]; // programming class
				if (progClassObj == null || progClassObj.GetType() != typeof(string)) 
				{
					retQuality = Opc.Da.Quality.Bad;
					retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
					lResult.ResultID = Opc.ResultID.E_INVALIDARG;
					return lResult;
				}
				sProgClass = (string)progClassObj;
				if (string.IsNullOrEmpty(sProgClass))
				{
					retQuality = Opc.Da.Quality.Bad;
					retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
					lResult.ResultID = Opc.ResultID.E_INVALIDARG;
					return lResult;
				}
				int i = 0;
				String OpcName;
				ArrayList listOpcNames = new ArrayList();
				ArrayList listOpcValues = new ArrayList();
				// Stops before a trailing key that has no value. Pairs whose key yields no OPC
				// name are only logged and dropped, and names and values are added together so
				// both lists stay aligned by index.
				for (int ii = 5; ii + 1 < value.Length; ii += 2)
				{
					m_cache.AddMessageToLogFile((short)DEBUGLEVEL.LL_MINIMUM, "ii = " + ii.ToString());
					i = (short)value[ii];   // get the key index
					OpcName = GetProgParaOpcName(sProgClass, progClass1, i);
                    if (!string.IsNullOrEmpty(OpcName))
					{
						listOpcNames.Add(OpcName);
						listOpcValues.Add(value[ii + 1]);
					}
					else
					{
						String strTrace = String.Format("OpcName = {0} = {1}", OpcName, value[ii + 1]);
						m_cache.AddMessageToLogFile((short)DEBUGLEVEL.LL_MINIMUM, strTrace);
					}
				}

				// If no key resolved to an OPC name, nothing is sent and S_FALSE is returned with
				// a configuration-error quality.
				if (listOpcNames.Count < 1 || listOpcValues.Count < 1)
				{
					retQuality = Opc.Da.Quality.Bad;
					retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
					lResult.ResultID = Opc.ResultID.S_FALSE;
					return lResult;
				}
				if (((writeFlag & 0x0F) == 3) ||
					((writeFlag & 0x0F) == 4))

				{
					// The typed arrays are rebuilt from the lists, so they hold only the resolved
					// pairs, not the pair count computed earlier.
					itemIds = new String[listOpcNames.Count];
					values = new object[listOpcValues.Count];

					for (int j = 0; j < itemIds.Length && j < listOpcNames.Count; j++)
						itemIds[j] = (String)listOpcNames[j];
					for (int j = 0; j < values.Length && j < listOpcValues.Count; j++)
						values[j] = listOpcValues[j];

					arrayLength = Math.Min(itemIds.Length, values.Length);
					if ((writeFlag & 0x0F) == 4)
					{
						// In write mode the per-item qualities come back through quality but are
						// not inspected, so lResult keeps its earlier value.
						opcClassDll.SyncWriteMeasValues(itemIds, values, arrayLength, ref quality);
					}
					else
					{
						// In read mode a new array the size of the input is built: the header is
						// copied, and each pair slot is filled from the read results.
						Opc.Da.ItemValueResult[] results = opcClassDll.SyncReadMeasValue(itemIds, values, arrayLength);
						object[] lastValue = new object[value.Length];
						lastValue[0] = value[0];	// Write Flag
						lastValue[1] = value[1];	// Number of Values
						lastValue[2] = value[2];	// Programming Class
						lastValue[3] = value[3];	// unused
						lastValue[4] = value[4];	// Name of Programming Class

						for (int j = 0; j < results.Length; j++)
						{
							// A non-good quality for any item is passed to the caller through
							// retQuality, and the last one found wins. A good quality with a
							// failed ResultID instead sets lResult.ResultID.
							if (((Opc.Da.ItemValue)results[j]).Quality != Opc.Da.Quality.Good)
							{
								// send its Quality to the CLIENT
								retQuality = ((Opc.Da.ItemValue)results[j]).Quality;
								String traceStr = String.Format("Quality for {0} is {1}", ((Opc.ItemIdentifier)results[j]).ItemName, retQuality.ToString());
								m_cache.AddMessageToLogFile((short)DEBUGLEVEL.LL_MINIMUM, traceStr);
							}
							else
							{
								// good quality, but a failed result is returned to the Client
								Opc.ResultID resultID = results[j].ResultID ;
								if(!resultID.Succeeded())
								{
									lResult.ResultID = results[j].ResultID ;
									String traceStr = String.Format("Result for {0} is {1}", ((Opc.ItemIdentifier)results[j]).ItemName, lResult.ResultID.ToString());
									m_cache.AddMessageToLogFile((short)DEBUGLEVEL.LL_MINIMUM, traceStr);
								}
							}
							// Maps each read result back to its key index and stores the key and
							// read value in the first pair with that key. Pairs with no matching
							// result stay null in lastValue.
							i = GetOffsetIndexFromResultValue(results[j]);
							for (int jj = 5; jj < value.Length; jj += 2)
							{
								int liTst = (short)value[jj];   // get the key index
								if (i == liTst)
								{
									// found the key write the values back
									lastValue[jj] = value[jj];
									lastValue[jj + 1] = ((Opc.Da.ItemValue)results[j]).Value;
									break;
								}
							}
						}
						// m_value becomes an object[], the type ReadProgrammerItem requires before
						// it hands the value out.
						m_value = lastValue;
					}
				}
			}
			return lResult;
		}

		/// <summary>
		/// Returns the decimal digits of lVal as ASCII bytes; for example, -42 gives the bytes of
		/// "-42".
		/// </summary>
		private byte[] GetBytesFromValue(long lVal)
		{
			System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
			string str = lVal.ToString("0");
			byte[] buffer = ascii.GetBytes(str);

			return buffer;
		}

		/// <summary>
		/// Reading special DIA items
		/// Check that depending on the device the DIA item have the value object type and the itemname
		/// exactly contain the specific scheme
		/// </summary>
		/// <param name="retValues"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		private Opc.Da.Quality ReadingSpecialEngToolItem(ref ArrayList retValues, Parameters[] parameters)
		{
			// The item ID must contain one of these fragments, depending on the device family, to
			// be accepted as an engineering-tool item.
			string isoString = "PELRAVEL_Internals/ISO1745EngTool";
			string kromString = "PELRAVEL_Internals/KS108EngTool";

			// we need an other type of quality the Bad mark the ERROR, UnknownQuality is off
			Opc.Da.Quality retQuality;
			retQuality = Opc.Da.Quality.Bad;
			// VendorBits 255 stays set only when the retValues count check below fails.
			retQuality.VendorBits = 255;
			try
			{
				int nIndex;
				// Exactly one return slot is accepted.
				if (retValues.Count > 0 && retValues.Count <= 1)
				{
					retQuality.VendorBits = 0;	// all OK
					retQuality = Opc.Da.Quality.Bad;
					// Device families other than these two leave the switch and return the Bad
					// quality at the end.
					switch (parameters[0].DeviceFamily)
					{
						case (short)DEVICEFAMILY.ISO1745:
						{
							nIndex = m_itemID.IndexOf(isoString);
							if (nIndex == -1)
							{	// wrong item data type for DIA function
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}
							// m_value must be a byte array; a null m_value throws here and ends in
							// the catch with the current Bad quality.
							if (m_value.GetType() != typeof(byte[]))
							{	// wrong item data type
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}

							if (parameters[0].ifcParam.ComClass.GetType() != typeof(ISO1745))
							{
								retQuality = Opc.Da.Quality.Bad;
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}
							// On success the cached value and its stored quality are handed out
							// unchanged.
							retValues[0] = m_value; // write basic value
							retQuality = m_quality;
							return retQuality;
						}
						case (short)DEVICEFAMILY.KSUPER108:
						{
							nIndex = m_itemID.IndexOf(kromString);
							if (nIndex == -1)
							{	// wrong item data type for DIA function
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}
							if (m_value.GetType() != typeof(byte[]))
							{	// wrong item data type
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}

							if (parameters[0].ifcParam.ComClass.GetType() != typeof(Modbus))
							{
								retQuality = Opc.Da.Quality.Bad;
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}
							retValues[0] = m_value; // write basic value
							retQuality = m_quality;
							return retQuality;
						}
					}
				}
				return retQuality;
			}
			catch (Exception e)
			{
				// Any exception is logged, and the quality built so far is returned.
				m_cache.AddMessageToLogFile((short)DEBUGLEVEL.LL_ERRORS, "(DI7) Exception: " + e.Message);
				return retQuality;
			}
		}

		/// <summary>
		/// Reading special DIA items
		/// Check that depending on the device the DIA item have the value object type and the itemname
		/// exactly contain the specific scheme
		/// </summary>
		/// <param name="retValues"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		private Opc.Da.Quality ReadProgrammerItem(ref ArrayList retValues, Parameters[] parameters)
		{
			// The item ID must contain this fragment to be treated as a programmer item.
			string modbusString = "PELRAVEL_Internals/ProgrammerET";
			// we need an other type of quality the Bad mark the ERROR, UnknownQuality is off
			Opc.Da.Quality retQuality;
			retQuality = Opc.Da.Quality.Bad;
			retQuality.VendorBits = 255;
			try
			{
				int nIndex;
				// Exactly one return slot is accepted, and only the KSUPER108 family is handled;
				// any other family returns Bad.
				if (retValues.Count > 0 && retValues.Count <= 1)
				{
					retQuality.VendorBits = 0;	// all OK
					retQuality = Opc.Da.Quality.Bad;
					switch (parameters[0].DeviceFamily)
					{
						case (short)DEVICEFAMILY.KSUPER108:
						{
							nIndex = m_itemID.IndexOf(modbusString);
							if (nIndex == -1)
							{	// wrong item data type for DIA function
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}
							//Check whether the value is an array
							if (m_value.GetType() != typeof(object[]))
							{	// wrong item data type
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}

							if (parameters[0].ifcParam.ComClass.GetType() != typeof(Modbus))
							{
								retQuality = Opc.Da.Quality.Bad;
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return retQuality;
							}
							// On success the stored object[] (as built by the read path of
							// ReadWriteProgParaToOPC) and its quality are handed out.
							retValues[0] = m_value; // write basic value
							retQuality = m_quality;
							return retQuality;
						}
					}
				}
				return retQuality;
			}
			catch (Exception e)
			{
				m_cache.AddMessageToLogFile((short)DEBUGLEVEL.LL_ERRORS, "(DI37) Exception: " + e.Message);
				return retQuality;
			}
		}

		/// <summary>
		/// Returns the rate of change per second as a boxed double; for example, 10 rising to 25
		/// over 5 seconds gives (25 - 10) / 5 = 3.0.
		/// </summary>
		private object CalculateGradient(object OldValue, object NewValue, DateTime OldTime, DateTime NewTime)
		{
			// Calculate the difference per second
			double Old = 0, New = 0;
			// A missing value or an unset time on either side gives 0, not an error.
			if (OldValue == null || OldTime == DateTime.MinValue)
				return 0d;
			else if (NewValue == null || NewTime == DateTime.MinValue)
				return 0d;
			else
			{
				TimeSpan Diff = (NewTime - OldTime);
				// A zero or negative interval gives PositiveInfinity rather than dividing by zero.
				if (Diff.TotalSeconds <= 0)
					return  Double.PositiveInfinity;

				if (OldValue.GetType() == typeof(System.Single) ||
					OldValue.GetType() == typeof(System.Double) ||
					OldValue.GetType() == typeof(System.Int32) ||
					OldValue.GetType() == typeof(System.UInt32) ||
					OldValue.GetType() == typeof(System.Int64) ||
					OldValue.GetType() == typeof(System.UInt64) ||
					OldValue.GetType() == typeof(System.Int16) ||
					OldValue.GetType() == typeof(System.UInt16))
				{
					Old = System.Convert.ToDouble(OldValue);
					New = System.Convert.ToDouble(NewValue);
					return (New - Old) / Diff.TotalSeconds;
				}
				else return 0d;
			}
		}

		/// <summary>
		/// Applies the item's function text to the raw value. Depending on the parsed function
		/// number, it returns a substitute value, updates orgQuality and timestamp, updates the
		/// m_Limit_* fields, or writes orgValue to another item. Empty, unparsed or unrecognised
		/// functions and any exception return orgValue unchanged.
		/// </summary>
		private object CheckPELRAVELFunction(Parameters parameters, object orgValue, ref Opc.Da.Quality orgQuality, ref DateTime timestamp)
		{
			try
			{
				if (string.IsNullOrEmpty(m_PELRAVELFunction.Trim()))
				{
					return orgValue;
				}
				string strFormel;
				// Create Instance of PELRAVELFunction with Cache reference
				PELRAVELFunction read = new PELRAVELFunction(m_cache);
				object ParaList = null;
				ushort FctNr = 0;
				// First convert syntax to number
				FctNr = read.ParseExpression(m_PELRAVELFunction, ref ParaList);
				if (FctNr == 0 || ParaList == null ||
					(ParaList.GetType() != typeof(SytaLin.DYNAMICLIMITSTRUCT) && 
					ParaList.GetType() != typeof(SytaLin.GOODOF2VALUESSTRUCT) && 
					ParaList.GetType() != typeof(SytaLin.WRITEVALUESTRUCT)))
				{
					return orgValue;
				}
				else
				{
					TordeVel.FormelParser parser = new TordeVel.FormelParser();
					Opc.Da.Quality quality = Opc.Da.Quality.Good;
					UInt64 Error = 0;
					short sPos = 0;
					double retvalue = 0;

					// Reads the first item's last cached value and falls back to the second item
					// when the first fails QualityIsGood for nMode. The good value is returned as
					// a double with that item's quality and, when present, its timestamp.
					if (FctNr == 6)	// last good value of two items
					{
						GOODOF2VALUESSTRUCT getgoodof2 = (GOODOF2VALUESSTRUCT)ParaList;
						if (String.IsNullOrEmpty(getgoodof2.szItemName1) || String.IsNullOrEmpty(getgoodof2.szItemName2))
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Itemparameter are missing in PELRAVELFunction: " + m_PELRAVELFunction);
							orgQuality = new Opc.Da.Quality(Opc.Da.qualityBits.badConfigurationError); // Error in Formular
							return m_defValue;
						}
						Opc.Da.ItemValueResult retret = m_cache.ReadLastvalue(getgoodof2.szItemName1, false);
						if(!QualityIsGood(retret, getgoodof2.nMode))
						{
							quality = new Opc.Da.Quality(Opc.Da.qualityBits.good);
							retret = m_cache.ReadLastvalue(getgoodof2.szItemName2, false);
						}
						if(QualityIsGood(retret, getgoodof2.nMode))
						{
							retvalue = (double)ChangeValue(retret.Value,typeof(double));
							if(retret.TimestampSpecified)
								timestamp = retret.Timestamp;
							orgQuality = retret.Quality;
							return retvalue;
						}
						else
						{
							// Neither item is good, so the default value is returned with
							// uncertain quality.
							orgQuality = new Opc.Da.Quality(Opc.Da.qualityBits.uncertain); // Cache error
							return m_defValue;
						}
					}
					else if (FctNr == 4)	// dynamic Hi and Lo limits
					{
						DYNAMICLIMITSTRUCT dynlimit = (DYNAMICLIMITSTRUCT)ParaList;
						if (!String.IsNullOrEmpty(dynlimit.FormularHiHi) || !String.IsNullOrEmpty(dynlimit.FormularLoLo))
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Only Hi and Lo-level is allowed in PELRAVELFunction: " + m_PELRAVELFunction);
							return orgValue;
						}
						// The current alarm value is substituted for "#." in the limit formula.
						// The limit field changes only when substitution keeps good quality and
						// the parser reports Error 0, so otherwise the previous limit stays.
						strFormel = ChangeFormelString(dynlimit.FormularHi, HiAlarm, parameters, ref quality);
						if (quality.QualityBits == Opc.Da.qualityBits.good && !String.IsNullOrEmpty(strFormel))
						{
							Error = 0;
							sPos = 0;
							retvalue = parser.EvaluateFormel(strFormel, ref Error, ref sPos);
							if (Error == 0)
							{
								m_Limit_Hi = retvalue;
							}
						}
						else if (String.IsNullOrEmpty(strFormel))	// kein Format
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Error for HiLimit in PELRAVELFunction: " + dynlimit.FormularHi);
						}
						strFormel = ChangeFormelString(dynlimit.FormularLo, LoAlarm, parameters, ref quality);
						if (quality.QualityBits == Opc.Da.qualityBits.good && !String.IsNullOrEmpty(strFormel))
						{
							Error = 0;
							sPos = 0;
							retvalue = parser.EvaluateFormel(strFormel, ref Error, ref sPos);
							if (Error == 0)
							{
								m_Limit_Lo = retvalue;
							}
						}
						else if (String.IsNullOrEmpty(strFormel))	// kein Format
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Error for LoLimit in PELRAVELFunction: " + dynlimit.FormularLo);
						}
					}
					else if (FctNr == 5)	// dynamic HiHi, Hi, Lo and LoLo limits
					{
						DYNAMICLIMITSTRUCT dynlimit = (DYNAMICLIMITSTRUCT)ParaList;
						if (String.IsNullOrEmpty(dynlimit.FormularHiHi) || String.IsNullOrEmpty(dynlimit.FormularHi) || String.IsNullOrEmpty(dynlimit.FormularLo) || String.IsNullOrEmpty(dynlimit.FormularLoLo))
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Not all or more then 4 levels are in PELRAVELFunction: " + m_PELRAVELFunction);
							return orgValue;
						}
						strFormel = ChangeFormelString(dynlimit.FormularHiHi, HiHiAlarm, parameters, ref quality);
						if (quality.QualityBits == Opc.Da.qualityBits.good && !String.IsNullOrEmpty(strFormel))
						{
							Error = 0;
							sPos = 0;
							retvalue = parser.EvaluateFormel(strFormel, ref Error, ref sPos);
							if (Error == 0)
							{
								m_Limit_HiHi = retvalue;
							}
						}
						else if (String.IsNullOrEmpty(strFormel))	// kein Format
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Error for HiHiLimit in PELRAVELFunction: " + dynlimit.FormularHiHi);
						}
						strFormel = ChangeFormelString(dynlimit.FormularHi, HiAlarm, parameters, ref quality);
						if (quality.QualityBits == Opc.Da.qualityBits.good && !String.IsNullOrEmpty(strFormel))
						{
							Error = 0;
							sPos = 0;
							retvalue = parser.EvaluateFormel(strFormel, ref Error, ref sPos);
							if (Error == 0)
							{
								m_Limit_Hi = retvalue;
							}
						}
						else if (String.IsNullOrEmpty(strFormel))	// kein Format
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Error for HiLimit in PELRAVELFunction: " + dynlimit.FormularHi);
						}
						strFormel = ChangeFormelString(dynlimit.FormularLo, LoAlarm, parameters, ref quality);
						if (quality.QualityBits == Opc.Da.qualityBits.good && !String.IsNullOrEmpty(strFormel))
						{
							Error = 0;
							sPos = 0;
							retvalue = parser.EvaluateFormel(strFormel, ref Error, ref sPos);
							if (Error == 0)
							{
								m_Limit_Lo = retvalue;
							}
						}
						else if (String.IsNullOrEmpty(strFormel))	// kein Format
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Error for LoLimit in PELRAVELFunction: " + dynlimit.FormularLo);
						}
						strFormel = ChangeFormelString(dynlimit.FormularLoLo, LoLoAlarm, parameters, ref quality);
						if (quality.QualityBits == Opc.Da.qualityBits.good && !String.IsNullOrEmpty(strFormel))
						{
							Error = 0;
							sPos = 0;
							retvalue = parser.EvaluateFormel(strFormel, ref Error, ref sPos);
							if (Error == 0)
							{
								m_Limit_LoLo = retvalue;
							}
						}
						else if (String.IsNullOrEmpty(strFormel))	// kein Format
						{
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Error for LoLoLimit in PELRAVELFunction: " + dynlimit.FormularLoLo);
						}
					}
					else if (FctNr == 1)	// write the value to an other item
					{
						WRITEVALUESTRUCT wrtvalue = (WRITEVALUESTRUCT)ParaList;
						// The new instance is only a placeholder; GetDeviceItem replaces it
						// through ref with the cached item.
						DeviceItem conn = new DeviceItem(wrtvalue.szItemName);
						Opc.ResultID szRetID = m_cache.GetDeviceItem(wrtvalue.szItemName, ref conn);
						if(szRetID.Succeeded())
						{
							// Writes only when the target's value differs, and then optionally
							// adopts the target's timestamp and quality.
							if(!Opc.Convert.Compare(conn.Value,orgValue))
							{
								Opc.Da.ItemValue itemValue = new Opc.Da.ItemValue(conn.ItemID);
								itemValue.ClientHandle = conn.ItemID.GetHashCode();
								itemValue.ItemPath = null;
								itemValue.Value = orgValue;
								conn.Write(Opc.Da.Property.VALUE, itemValue);
								if(wrtvalue.bWithTimestamp)
									timestamp = conn.TimeStamp;
								if(wrtvalue.bWithQuality)
									orgQuality = conn.Quality;
							}
						}
						else
							TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Writevalue error. Result=" + szRetID.ToString());
					}
				}
			}
			catch (Exception exc)
			{
				TordeVel.DebugInfo.AddMessageToLogFile((short)TordeVel.DebugInfo.MessageType.ERRORS, "Exception for PELRAVELFunction: " + m_PELRAVELFunction + " ; " + exc.Message);
			}
			return orgValue;
		}

		/// <summary>
		/// Returns false when there is no formula, so the caller keeps the raw value. Otherwise
		/// returns true with retValue and retQuality set. Incoming non-good quality is passed
		/// through untouched, and Testmode 1 switches to CalculateTestMeasValue.
		/// </summary>
		private bool CalculateMeasValue(ref object retValue, ref Opc.Da.Quality retQuality, Parameters parameters)
		{
			UInt64 Error=0;
			Int16 sPos = 0;
			byte Testmode = m_cache.ConfigServer.Testmode;
			if (Testmode == 1)
				return CalculateTestMeasValue(ref retValue, ref retQuality, parameters);
			if (String.IsNullOrEmpty(parameters.Formel))
				return false;
			if(retQuality.QualityBits != Opc.Da.qualityBits.good)
				return true;
			TordeVel.FormelParser parser = new TordeVel.FormelParser();
			Opc.Da.Quality quality = Opc.Da.Quality.Good;
			double Result = (double)System.Convert.ToDouble(retValue);
			// The raw value becomes "#." in the formula; a non-good quality from substitution is
			// returned without evaluating.
			string szFormel = ChangeFormelString(parameters.Formel, Result, parameters, ref quality);
			if(quality.QualityBits != Opc.Da.qualityBits.good)
			{
				retQuality = quality;
				return true;
			}
			double retvalue = parser.EvaluateFormel(szFormel, ref Error, ref sPos);
			// A parser error replaces the result with the configured default value and marks it
			// badDeviceFailure.
			if (Error != 0)
			{
				retvalue = (double)ChangeValue(parameters.DefValue, typeof(Double)); // if an error then use default value
				retQuality = Opc.Da.Quality.Bad;
				retQuality.QualityBits = Opc.Da.qualityBits.badDeviceFailure;
			}
			else
				retQuality = Opc.Da.Quality.Good;

			// m_BitNr 1 to 31 selects bit m_BitNr - 1 of the integer part; for example, m_BitNr 3
			// and result 12 (binary 1100) gives 12 & 4 = 4, which becomes 1.
			if (m_BitNr > 0 && m_BitNr < 32)
			{
				Int64 lMask = 0x01 << (m_BitNr - 1); // bring the value down to 0/1
				retvalue = (double)((Int64)retvalue & lMask);
				if (retvalue > 0.5)
					retvalue = 1;
				else
					retvalue = 0;
			}
			retValue = retvalue;
			return true;
		}
		/// <summary>
		/// Same flow as CalculateMeasValue, except that only a null formula returns false (an empty
		/// one is still evaluated) and no Testmode check is made.
		/// </summary>
		private bool CalculateTestMeasValue(ref object retValue, ref Opc.Da.Quality retQuality, Parameters parameters)
		{
			UInt64 Error=0;
			Int16 sPos = 0;
			if (parameters.Formel == null)
				return false;
			if (retQuality.QualityBits != Opc.Da.qualityBits.good)
				return true;

			TordeVel.FormelParser parser = new TordeVel.FormelParser();
			Opc.Da.Quality quality = Opc.Da.Quality.Good;
			double Result = (double)System.Convert.ToDouble(retValue);
			string szFormel = ChangeFormelString(parameters.Formel, Result, parameters, ref quality);
			if(quality.QualityBits != Opc.Da.qualityBits.good)
			{
				retQuality = quality;
				return true;
			}
			double retvalue = parser.EvaluateFormel(szFormel, ref Error, ref sPos);
			if (Error != 0)
			{
				retvalue = (double)ChangeValue(parameters.DefValue, typeof(Double)); // if an error then use default value
				retQuality = Opc.Da.Quality.Bad;
				retQuality.QualityBits = Opc.Da.qualityBits.badDeviceFailure;
			}
			else
				retQuality = Opc.Da.Quality.Good;

			// In test mode no bit is masked; the result is only thresholded, so 0.7 becomes 1 and
			// 0.3 becomes 0.
			if (m_BitNr > 0 && m_BitNr < 32)
			{
				if (retvalue > 0.5)
					retvalue = 1;
				else
					retvalue = 0;
			}
			retValue = retvalue;
			return true;
		}

		/// <summary>
		/// Turns a formula into parser-ready text by replacing "#." with orgValue and each "#'id'"
		/// or "#'id'[n]" with the cached value of that item. Failures set retQuality to a Bad
		/// quality and return the partly substituted text, or on an exception the original text.
		/// Callers therefore check retQuality before evaluating.
		/// </summary>
		private string ChangeFormelString(string szFormelString, object orgValue, Parameters parameters, ref Opc.Da.Quality retQuality)
		{
			try
			{
				string Formular = RemoveSpacesInFormular(szFormelString);
				double dWert = (double)ChangeValue(orgValue,typeof(double));
				// Formats with 17 fixed decimals and then swaps any comma for a dot, so the parser
				// always sees a dot as the decimal separator; for example, 1.5 becomes
				// "1.50000000000000000".
				string lszWert = dWert.ToString("0.00000000000000000");	// nach VB muss man immer mit "," arbeiten und nicht mit "." darum den Wert immer umdrehen
				string szWert = lszWert.Replace(",", ".");	// darum immer "," durch "." ersetzen // NET verwendet wider an wenigsten im Mainteil nur noch "."
				// elapsedtime uses the item's own timestamp ticks, or the current high-resolution
				// clock ticks when no timestamp is set yet.
				string lszTimeStamp =(m_timestamp > DateTime.MinValue) ?  m_timestamp.Ticks.ToString() :  TordeVel.HighResClock.NowTicks.ToString();
				string szTimeStamp = lszTimeStamp;	
				szWert = szWert.ToUpper();
				szWert = szWert.Replace("FALSE", "0");
				szWert = szWert.Replace("TRUE", "1");
				szWert = szWert.Replace("False", "0");
				szWert = szWert.Replace("True", "1");
				szWert = szWert.Replace("false", "0");
				szWert = szWert.Replace("true", "1");

				// add "#." to allow Click function on the own Item value
				// this will replace the string to Value that kommt from parameters.OrgValue--but with a consistent Format
				Formular = Formular.Replace("times(", "times(#.;");
				Formular = Formular.Replace("sawtooth(", "sawtooth(#.;");
				Formular = Formular.Replace("elapsedtime(", "elapsedtime(#.;" + szTimeStamp + ";");
				Formular = Formular.Replace("toggle(", "toggle(#.;");
				if (Formular.IndexOf("#.") != -1)
				{
					Formular = Formular.Replace("#.", szWert);
				}
				// Each pass handles the first remaining "#'" reference and searches again from the
				// start, which relies on the replacement removing that reference; every failure
				// path returns instead.
				int pos = Formular.IndexOf("#'");
				// Only the reference written directly after "gradient(" is read with the gradient
				// flag; that opening text is 9 characters long, hence the posGradient + 9 test
				// below.
				int posGradient = Formular.IndexOf("gradient(#'");
				bool bGradient = (posGradient == -1) ? false : true;
				while (pos != -1)
				{
					string formtmp = Formular.Substring(pos + 2);
					int posAnführungszeichen = formtmp.IndexOf("'");
					if (posAnführungszeichen != -1)
					{
						string strid = formtmp.Substring(0, posAnführungszeichen);
						Opc.Da.ItemValueResult retret = null;

						string FormularBracket = "[";
						string FormularBracketEnd = "]";
						// Only a "[" directly after the closing quote of this reference is used as
						// the array index, along with the next "]" after it.
						int posIndex = pos + 3 + posAnführungszeichen; // start position
						if (posIndex >= Formular.Length || Formular[posIndex] != FormularBracket[0])
							posIndex = -1;

						int nIndex = -1;
						string szFormu = "";
						if (posIndex != -1)
						{
							formtmp = Formular.Substring(posIndex+1);
							// Reads the leading digits after '[', giving 2 for "2]+1", or -1 when
							// no digit follows.
							nIndex = ExtractNumber(formtmp);
							int posIndexEnd = Formular.IndexOf(FormularBracketEnd, posIndex); // end position
							if ((posIndexEnd == -1) || (posIndexEnd <= posIndex))	// no end or not at the end
							{
								retQuality = Opc.Da.Quality.Bad;
								retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								return Formular;
							}
							// szFormu holds the bracket expression, such as "[2]", so the whole
							// "#'A.B'[2]" text can be replaced below.
							szFormu = Formular.Substring(posIndex, posIndexEnd - posIndex + 1); // get the Expression
			
						}
						if (!bGradient)
							retret = m_cache.ReadLastvalue(strid, false);
						else if (posGradient+9 == pos)			// pos = posistion of "#'" compare to begin of formular parameter.OrigValue
							retret = m_cache.ReadLastvalue(strid, true);
						else
							retret = m_cache.ReadLastvalue(strid, false);
						if (retret != null)
						{
							if (retret.ResultID.Succeeded())
							{
								object retorgValue = retret.Value;
								if (retret.Quality.QualityBits == Opc.Da.qualityBits.good)
								{
									// A bracket without leading digits leaves nIndex at -1, so
									// only "#'id'" is replaced and the bracket text stays in the
									// formula.
									if (nIndex >= 0 && !String.IsNullOrEmpty(szFormu))
									{
										if (retorgValue != null && retorgValue.GetType().IsArray)
										{
											Object valvalue;
											object oVal = ((Array)retorgValue).GetValue(nIndex);
											valvalue = ChangeValue(oVal,typeof(double));
											dWert = (double)valvalue;
											lszWert = dWert.ToString();
											szWert = lszWert.Replace(",", ".");

											Formular = Formular.Replace("#'" + strid + "'" + szFormu, szWert);
										}
										else
										{
											retQuality = Opc.Da.Quality.Bad;
											retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError; // indexed item is no array
											return Formular;
										}
									}
									else
									{
										// Doubles get 15 decimals and floats 7, and other types
										// use ToString; a comma separator is then swapped for a
										// dot.
										if (retorgValue.GetType() == typeof(double))
											lszWert = ((double)retorgValue).ToString("0.000000000000000");
										else if (retorgValue.GetType() == typeof(float))
											lszWert = ((float)retorgValue).ToString("0.0000000");
										else
											lszWert = retorgValue.ToString();
										szWert = lszWert.Replace(",", ".");	// nach VB muss man immer mit "," arbeiten und nicht mit "." darum beim Wert den Wert immer umdrehen
										Formular = Formular.Replace("#'" + strid + "'", szWert);
									}
								}
								else
								{
									// A referenced item with non-good quality passes that quality
									// on, and the formula is not evaluated.
									retQuality = retret.Quality;
									return Formular;
								}
							}
							else
							{
								// A failed or missing cache read is reported as
								// badWaitingForInitialData.
								retQuality = Opc.Da.Quality.Bad;
								retQuality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData; // Error on reading cache
								return Formular;
							}
						}
						else // kein Cache ??
						{
							retQuality = Opc.Da.Quality.Bad;
							retQuality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData; // Error on reading cache
							return Formular;
						}
					}
					else
					{
						// A reference without a closing quote is a configuration error.
						retQuality = Opc.Da.Quality.Bad;
						retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError; // wrong start rage
						return Formular;
					}
					pos = Formular.IndexOf("#'");
					posGradient = Formular.IndexOf("gradient(#'");			// pos = posistion of "#'" compare to the begin of formular

				}
				// Boolean words in the formula become 0 and 1 so the parser only sees numbers.
				Formular = Formular.Replace("FALSE", "0");
				Formular = Formular.Replace("TRUE", "1");
				Formular = Formular.Replace("False", "0");
				Formular = Formular.Replace("True", "1");
				Formular = Formular.Replace("false", "0");
				Formular = Formular.Replace("true", "1");
				return Formular;
			}
			catch
			{
				retQuality = Opc.Da.Quality.Bad;
				retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError; // Error in Formula
				return szFormelString;
			}
		}

		/// <summary>
		/// Removes spaces from the formula but copies the text of "#'...'" item references as it
		/// stands, so item names with blanks survive; for example, "a + #'X Y' * 2" becomes "a+#'X
		/// Y'*2". On any exception the original string is returned.
		/// </summary>
		private string RemoveSpacesInFormular(string szFormel)
		{
			// Leerzeichen innerhalb #'...' werden nicht entfernt (auswerten von Items)
			int pos = szFormel.IndexOf("#'");
			string szStr = "";
			int i = 0;
			try
			{
				for (i = 0; i < szFormel.Length; i++)
				{
					if (pos != -1)
					{
						string formtmp = szFormel.Substring(pos + 2);
						int posAnführungszeichen = formtmp.IndexOf("'");
						if ((i >= pos) && (posAnführungszeichen != -1))	// don't copy blanks in symbol for blanks in [] and integer after[]
						{
							// Jumps to the last character before the closing quote after copying
							// the reference up to that point; that character then goes through the
							// normal blank check below.
							i = pos + posAnführungszeichen+ 1; // overstep all [] arguments
							szStr += szFormel.Substring(pos, posAnführungszeichen+1);
						}
					}
					if (szFormel[i] != ' ')
						szStr += szFormel[i];

					// Recomputes the next reference start as an absolute index at or after i.
					pos = szFormel.Substring(i).IndexOf("#'");
					if (pos != -1)
						pos += i;
				}
			}
			catch
			{
				szStr = szFormel;
			}
			return szStr;
		}

		/// <summary>
		/// Returns the integer formed by the leading digits, for example 12 for "12]+3", or -1 when
		/// the string does not start with a digit.
		/// </summary>
		private int ExtractNumber(string szValStr)
		{
			string szDez = null;
			int nRet = -1;
			for (int i = 0; (i < szValStr.Length  && char.IsNumber(szValStr,i)); i++)
			{
				szDez += szValStr.Substring(i,1);
			}
			if (szDez != null && szDez.Trim().Length > 0)
			{
				nRet = System.Convert.ToInt32(szDez,10);
			}
			return nRet;
		}

		/// <summary>
		/// Converts a value to reqType through Opc.Convert.ChangeType. A string that does not parse
		/// as a number in the current culture is tried as a date and converted as its ticks; if
		/// that fails, the string is converted directly. DateTime values are always converted as
		/// ticks. A null OrgValue throws.
		/// </summary>
		private object ChangeValue(object OrgValue, Type reqType)
		{
			object Ret = null;
			double lNum;
			if(OrgValue.GetType() == typeof(System.String) && !double.TryParse((string)OrgValue, System.Globalization.NumberStyles.Float, null, out lNum))
			{
				string ssrc = (string)OrgValue;
				try
				{
					// Strings that parse as a date, and not as a decimal number, become ticks, so
					// they can be compared as numbers. All other strings are converted directly.
					DateTime lDT = System.Convert.ToDateTime(ssrc);
					Ret = Opc.Convert.ChangeType(lDT.Ticks, reqType);	// ticks for better compare
					return Ret;
				}
				catch {}	// nothing then not a datet time
				Ret = Opc.Convert.ChangeType(OrgValue, reqType);
			}
			else if(OrgValue.GetType() == typeof(System.DateTime))
			{
				DateTime srclocal = (DateTime)OrgValue;
				Ret = Opc.Convert.ChangeType(srclocal.Ticks,reqType);
			}
			else
				Ret = Opc.Convert.ChangeType(OrgValue, reqType);
			return Ret;
		}
		
		/// <summary>
		/// Removes the item's OPC item ID from the subscription with interval nIntv; interfaces
		/// other than MSIOPCClientDLL are left untouched.
		/// </summary>
		private void RemoveItemFromSubscription(IFCPARAMETER ifcParam,KANALOPC opc, int nIntv)
		{
			if (ifcParam.ComClass.GetType() == typeof(MSIOPCClientDLL))
			{
				MSIOPCClientDLL opcClassDll = (MSIOPCClientDLL)ifcParam.ComClass;
				String itemID;
				itemID = opc.OPCItem;
				opcClassDll.RemoveItemFromSubscription(nIntv, itemID);
			}
		}
	}
}
