using System.Text;
using System.IO;
using System;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;
using System.Security;
using System.Security.Cryptography;
using System.Collections;
using System.Runtime.InteropServices;

namespace TordeVel
{
    /// <summary>
    /// Builds a 64-bit hardware ID from MD5 slices of component strings. Field layout, low bit
    /// first: video 0-4, SCSI 5-8, IDE 9-12, MAC 13-19, memory 20-22, CPU 23-25, product ID 26-31,
    /// machine name 32-34, disk 35-38, media 39-45, CD-ROM 46-50, BIOS 51-54, UUID 55-59, version
    /// 60-62. Bit 63 is never set.
    /// </summary>
    [ComVisible(false)]
    public class HardwareInfo
    {
		/// <summary>
		/// Version-No. of Algorithm
		/// </summary>
        private const byte VERSION_NO = 1;
		/// <summary>
		/// Position of Video-Adapter in Bit-Array of the HwID
		/// </summary>
		private const int POS_VIDEO = 0;
		/// <summary>
		/// Number of Bits string of Video-Adapter in hardware-code (HwID)
		/// </summary>
		private const int BITS_FOR_VIDEO = 5;
		/// <summary>
		/// Position SCSI-Controller-Name in Bit-Array of the HwID
		/// </summary>
		private const int POS_SCSI = BITS_FOR_VIDEO;
		/// <summary>
		/// Number of Bits string of SCSI-Controller-Name in hardware-code (HwID)
		/// </summary>
        private const int BITS_FOR_SCSI = 4;
		/// <summary>
		/// Position IDE-Controller in Bit-Array of the HwID
		/// </summary>
		private const int POS_IDE = (POS_SCSI + BITS_FOR_SCSI);
		/// <summary>
		/// Number of Bits string of IDE-Controller in hardware-code (HwID)
		/// </summary>
        private const int BITS_FOR_IDE = 4;
		/// <summary>
		/// Position HwID in Bit-Array of MAC-Address
		/// </summary>
		private const int POS_MAC = (POS_IDE + BITS_FOR_IDE);
		/// <summary>
		/// Number of Bits string of MAC-Address in hardware-code (HwID)
		/// </summary>
		private const int BITS_FOR_MAC = 7;
		/// <summary>
		/// Position of Memory-Size in Bit-Array of the HwID
		/// </summary>
		private const int POS_MEM = (POS_MAC + BITS_FOR_MAC);
		/// <summary>
		/// Number of Bits string of Memory-Size in HwID
		/// </summary>
        private const int BITS_FOR_MEM = 3;
		/// <summary>
		/// Position in Bit-Array of the HwID CPU
		/// </summary>
		private const int POS_CPU = (POS_MEM + BITS_FOR_MEM);
		/// <summary>
		/// Number of Bits string of Processor-ID
		/// </summary>
		private const int BITS_FOR_CPU = 3;
		/// <summary>
		/// Position of Product-ID in Bit-Array der HwID
		/// </summary>
		private const int POS_P_ID = (POS_CPU + BITS_FOR_CPU);
		/// <summary>
		/// Number of Bits string of Product-ID in HwID
		/// </summary>
		private const int BITS_FOR_P_ID = 6;
		/// <summary>
		/// Position of Machinename in Bit-Array of the HwID
		/// </summary>
		private const int POS_MACHINE = (POS_P_ID + BITS_FOR_P_ID);
		/// <summary>
		/// Number of Bits string of Machinename string in HwID
		/// </summary>
        private const int BITS_FOR_MACHINE = 3;
		/// <summary>
		/// Position of Disk-Name in Bit-Array of the HwID
		/// </summary>
		private const int POS_DISK = (POS_MACHINE + BITS_FOR_MACHINE);
		/// <summary>
		/// Number of Bits string of Disk-Name in HwID
		/// </summary>
		private const int BITS_FOR_DISK = 4;
		/// <summary>
		/// Position of Physical Media in Bit-Array of the HwID
		/// </summary>
		private const int POS_MEDIA = (POS_DISK + BITS_FOR_DISK);
		/// <summary>
		/// Number of Bits string of Physical Media in HwID
		/// </summary>
        private const int BITS_FOR_MEDIA = 7;
		/// <summary>
		/// Position of First CDROM in Bit-Array of the HwID
		/// </summary>
		private const int POS_CDROM = (POS_MEDIA + BITS_FOR_MEDIA);
		/// <summary>
		/// Number of Bits string of first CDROM in HwID
		/// </summary>
		private const int BITS_FOR_CDROM = 5;
		/// <summary>
		/// Position of BIOS S/N in Bit-Array of the HwID
		/// </summary>
		private const int POS_BIOS = (POS_CDROM + BITS_FOR_CDROM);
		/// <summary>
		/// Number of Bits string of BIOS S/N in HwID
		/// </summary>
		private const int BITS_FOR_BIOS = 4;
		/// <summary>
		/// Position of UUID in Bit-Array of the HwID
		/// </summary>
		private const int POS_UUID = (POS_BIOS + BITS_FOR_BIOS);
		/// <summary>
		/// Number of Bits string of UUID in HwID
		/// </summary>
		private const int BITS_FOR_UUID = 5;
		/// <summary>
		/// Position of Version in Bit-Array of the HwID
		/// Here always the last three Bits (60,61,62), other Versions of the
		/// Algorithm can be realised with this Position up to Versions 7
        /// For next Version the Database-field of HwID must also be increased.
		/// </summary>
		private const int POS_VERSION = (POS_UUID + BITS_FOR_UUID);
		/// <summary>
		/// Number of Bits string of version-No in HwID
		/// </summary>
		private const int BITS_FOR_VERSION = 3;
		/// <summary>
		/// strings of all hashcodes
		/// </summary>
		System.Collections.ArrayList m_OutStr = null;

		/// <summary>
		/// Exception's during generate of hardwareID  (Exception-Debug)
		/// </summary>
		System.Collections.ArrayList szExceptions = null;


		public HardwareInfo()
        {
		}

		/// <summary>
		/// Generates an unique HardwareID from machine-hardware-components
		/// and Machinename and return the HardwareID
		/// </summary>
		/// <param name="listBox1">ListBox to show the hashcodes or null</param>
		/// <param name="szHashcodeFile">Filename to list ComponentName,
		/// and generated md5-hashcode</param>
		/// <returns>unique machine-hardware-ID</returns>
		public ulong GenerateHardwareID(System.Windows.Forms.ListBox listBox1, string szHashcodeFile)
		{
			//string für die verschiedenen Hardware-Werte
			string szToHash = null; 
			ulong ulHwID = 0;
			int nPos = 0;

			// This is reset per call, so Exceptions.txt lists only this run.
			szExceptions = new System.Collections.ArrayList();
			try
			{
				//Erzeuge StringArray wenn ListBox bzw Datei nicht null ist
				if(szHashcodeFile != null ||
					listBox1 != null)
				{
					// This is created only when output is requested. Otherwise MakeHashAndSetBits
					// skips collecting hex strings.
					m_OutStr = new System.Collections.ArrayList();
				}

                // The call order fixes each field's position through nPos. Each step must add the
                // same BITS_FOR value that the POS_ constants are built from, or generated IDs and
                // ComparePartOfHwID disagree.
                szToHash = GetVideoAdapter();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_VIDEO);
                nPos += BITS_FOR_VIDEO;

                szToHash = GetSCSIAdapter();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_SCSI);
                nPos += BITS_FOR_SCSI;

                szToHash = GetIDEController();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_IDE);
                nPos += BITS_FOR_IDE;

                szToHash = GetMACAddress();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_MAC);
                nPos += BITS_FOR_MAC;

                szToHash = GetMemory();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_MEM);
                nPos += BITS_FOR_MEM;

                szToHash = GetCpuID();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_CPU);
                nPos += BITS_FOR_CPU;

                szToHash = GetProductID();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_P_ID);
                nPos += BITS_FOR_P_ID;

                szToHash = GetMachineName();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_MACHINE);
                nPos += BITS_FOR_MACHINE;

				string szDiskName = null;
                // Must come before GetSNoPhysMedia, which matches the physical medium against
                // szDiskName.
                szToHash = GetHdDiskModel(ref szDiskName);
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_DISK);
                nPos += BITS_FOR_DISK;

				szToHash = GetSNoPhysMedia(szDiskName);
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_MEDIA);
                nPos += BITS_FOR_MEDIA;

                szToHash = GetFirstCDName();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_CDROM);
                nPos += BITS_FOR_CDROM;

                szToHash = GetBiosSNo();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_BIOS);
                nPos += BITS_FOR_BIOS;

                szToHash = GetUUID();
                ulHwID = MakeHashAndSetBits(ulHwID, szToHash, nPos, BITS_FOR_UUID);
                nPos += BITS_FOR_UUID;

				//Version(1) in HardwareID eintragen (letzte 3 Bits an Stelle 60-62)
				ulHwID = this.AddVersionToHwID(ulHwID,VERSION_NO,nPos,BITS_FOR_VERSION);


                // Write List in File...
                if (m_OutStr != null)
				{
					if (szHashcodeFile != null)
					{
						using (StreamWriter writer = new StreamWriter(szHashcodeFile))
						{
							for (int i = 0; i < (m_OutStr.Count); i++)
							{
								if (m_OutStr[i] != null)
								{
									writer.WriteLine(m_OutStr[i]);
								}
							}
							writer.Flush();
							writer.Close();
						}
					}

					if (listBox1 != null)
					{
						listBox1.Items.Clear();
						for (int i = 0; i < (m_OutStr.Count); i++)
						{
							if (m_OutStr[i] != null)
							{
								listBox1.Items.Add(m_OutStr[i]);
							}
						}
					}
				}


				// Write List in File...
				if (szExceptions.Count > 0)
				{
					// A relative path, so the file lands in the current working directory and is
					// overwritten. It is written only when some getter caught an exception.
					using (StreamWriter exceptWriter = new StreamWriter("Exceptions.txt"))
					{
						for (int i = 0; i < (szExceptions.Count); i++)
						{
							exceptWriter.WriteLine(szExceptions[i]);
						}
						exceptWriter.Flush();
						exceptWriter.Close();
					}
				}
				
            }
            catch (Exception serr)
            {
                // Any failure, including file writes or GetProductID, surfaces wrapped with the
                // cause as inner exception. No partial ID is returned.
                throw new Exception("GenerateHardwareID", serr);
            }

            return ulHwID;
        }


        /// <summary>
        /// Generates an unique HardwareID from machine-hardware-components
        /// and Machinename and returns the all results to a File
        /// </summary>
        /// <param name="szFileName">Filename for the results</param>
        /// <remarks>
		/// Not compatible with COM
        /// /// Documentation:
        /// Can be used if a Win32_<xy>   can't be accessed.
        /// The results can be examined.
        /// </remarks>
		public void WriteHardwareToFile(string szFileName)
		{
			using (StreamWriter file = new StreamWriter(szFileName))
            {
                try
				{
					file.WriteLine(" ");
					file.WriteLine("Video - Adapter:");

					// Each WMI class has its own try, so a class that cannot be queried writes its
					// message and the rest still run.
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_VideoController").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								// A null property value makes ToString throw. That is caught and
								// logged with the property name.
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}
							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				try
				{
					file.WriteLine(" ");
					file.WriteLine("SCSI - Controller:");
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_SCSIController").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}
							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				try
				{
					file.WriteLine(" ");
					file.WriteLine("IDE - Controller:");
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_IDEController").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}
							mo.Dispose();
						}
						file.WriteLine(" ");
					}
					
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				//Netzwerkkarten-Info holen
				try
				{
					file.WriteLine(" ");
					file.WriteLine("Netzwerk-Karten:");
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}

							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				try
				{
					file.WriteLine(" ");
					file.WriteLine("Memory:");

					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_PhysicalMemory").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}

							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}


				try
				{
					//Disk-Info holen
					file.WriteLine(" ");
					file.WriteLine("Disk-Drives:");
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_DiskDrive").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}

							mo.Dispose();
						}
						file.WriteLine(" ");
					}
					
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}


				try
				{
					//Disk-Info holen
					file.WriteLine(" ");
					file.WriteLine("Physical Media:");
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_PhysicalMedia").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}

							mo.Dispose();
						}
						file.WriteLine(" ");
					}
					
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				try
				{
					//CDROM-Info holen
					file.WriteLine(" ");
					file.WriteLine("CDROM-Drives:");

					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_CDROMDrive").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}

							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}


				try
				{
					//Logische Disk-Info holen
					file.WriteLine(" ");
					file.WriteLine("LogicalDisk:");

					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_LogicalDisk").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}

							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}


				try
				{
					//BIOS-Info holen
					file.WriteLine(" ");
					file.WriteLine("BIOS:");

					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_BIOS").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}

							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				try
				{
					//CPU-Info holen
					file.WriteLine(" ");
					file.WriteLine("CPU:");

					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_Processor").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}
							mo.Dispose();
						}
						file.WriteLine(" ");
					}
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				try
				{
					//System-Info holen
					file.WriteLine(" ");
					file.WriteLine("ComputerSystemProduct:");

					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_ComputerSystemProduct").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}
							mo.Dispose();
						}
						file.WriteLine(" ");
					}
					
				}
				catch(Exception err)
				{
					file.WriteLine(err.Message);
				}

				try
				{
					//Motherboard-Info holen
					file.WriteLine(" ");
					file.WriteLine("Motherboard:");
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_BaseBoard").GetInstances())
					{
						foreach (PropertyData pr in mo.Properties)
						{
							try
							{
								//Writing the Property Value.
								Object o = mo[pr.Name];
								file.WriteLine("Property = " + pr.Name + " = " + o.ToString());
							}
							catch (Exception err)
							{
								file.WriteLine(pr.Name + ":  " + err.Message);
							}
						}
						file.WriteLine(" ");
					}
				}
                catch (Exception err)
				{
					file.WriteLine(err.Message);
                }

				file.WriteLine(" ");
				file.WriteLine(" ");
				file.WriteLine("Registry - Info:");
				{
					// The registry section is outside any try, so a missing key throws out of the
					// method. The using block still closes the file.
					RegistryKey cpuKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
					file.WriteLine("CPU - Identifier: " + (string)cpuKey.GetValue("Identifier"));
					file.WriteLine("CPU-Name: " + (string)cpuKey.GetValue("ProcessorNameString"));

					RegistryKey os = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
					file.WriteLine("Product-ID: " + (string)os.GetValue("ProductId") );

					file.WriteLine(" ");
					file.WriteLine("Enviroment: ");
					file.WriteLine("Machinename: " + System.Environment.MachineName);
					file.WriteLine("OS-Version: " + System.Environment.OSVersion);
					file.WriteLine("System-Dir: " + System.Environment.SystemDirectory);

					file.Flush();
					file.Close();
				}
			}
		}



        /// <summary>
		/// Build an Activation code from License-numer und HardwareID
        /// </summary>
		public byte[] MakeActivationCode(ulong ulLizenz, ulong ulHwID)
		{
			byte[] bytesLic = BitConverter.GetBytes(ulLizenz);
			byte[] bytesHwID = BitConverter.GetBytes(ulHwID);

			BitArray bitLiz = new BitArray(bytesLic);
			BitArray bitHwID = new BitArray(bytesHwID);

			BitArray bitAct = new BitArray(128, false);
			int nBitIdxLiz = 0;
			int nBitIdxHwID = 0;
			int BitIdxAct = 0;


			//Anzahl Bits der Lizenznummer je Block
			int[] byBitsLicNo = new int[]{3, 5, 4, 10, 20, 10, 7, 5};
			//Anzahl Bits der HardwareID je Block
			int[] byBitsHwID = new int[]{3, 4, 10, 10, 20, 3, 10, 4};

			//bytes aus dem entsprechende Bitarrays holen
			for(int i=0;i<8 && (i<byBitsLicNo.Length && i<byBitsHwID.Length);i++)
			{
				// Blocks alternate. Activation bits 0-2 are license bits 0-2, bits 3-5 are
				// hardware bits 0-2, bits 6-10 are license bits 3-7, and so on. Bits are counted
				// from the lowest bit of the first little-endian byte.
				for(int ul=0;ul<byBitsLicNo[i];ul++)
				{
					bitAct.Set(BitIdxAct,bitLiz.Get(nBitIdxLiz));
					BitIdxAct++;
					nBitIdxLiz++;
				}
				for(int ui=0;ui<byBitsHwID[i];ui++)
				{
					bitAct.Set(BitIdxAct,bitHwID.Get(nBitIdxHwID));
					BitIdxAct++;
					nBitIdxHwID++;
				}

			}

			byte[] tempBytes = new byte[16];
			bitAct.CopyTo(tempBytes,0);
			return tempBytes;
		}



		/// <summary>
		/// Get license-no and hardwareID from act. code
		/// </summary>
		public void GetCodeFromActivationCode(byte[] bytesActivierung, ref ulong ulLizenz, ref ulong ulHwID)
		{
			BitArray bitLiz = new BitArray(64,false);
			BitArray bitHwID = new BitArray(64,false);
			// The array must hold at least 16 bytes, or Get throws. Bytes beyond 16 are ignored.
			BitArray bitAct = new BitArray(bytesActivierung);
			
			int nBitIdxLiz = 0;
			int nBitIdxHwID = 0;
			int BitIdxAct = 0;


			//Anzahl Bits der Lizenznummer je Block
			int[] byBitsLicNo = new int[]{3, 5, 4, 10, 20, 10, 7, 5};
			//Anzahl Bits der HardwareID je Block
			int[] byBitsHwID = new int[]{3, 4, 10, 10, 20, 3, 10, 4};


			//bytes aus dem entsprechende Bitarrays holen
			for(int i=0;i<8 && (i<byBitsLicNo.Length && i<byBitsHwID.Length);i++)
			{
				for(int ul=0;ul<byBitsLicNo[i];ul++)
				{
					bitLiz.Set(nBitIdxLiz,bitAct.Get(BitIdxAct));
					BitIdxAct++;
					nBitIdxLiz++;
				}
				for(int ui=0;ui<byBitsHwID[i];ui++)
				{
					bitHwID.Set(nBitIdxHwID,bitAct.Get(BitIdxAct));
					BitIdxAct++;
					nBitIdxHwID++;
				}

			}

			byte[] tempBytes = new byte[8];
			bitLiz.CopyTo(tempBytes,0);
			ulLizenz = BitConverter.ToUInt64(tempBytes,0);

			tempBytes = new byte[8];
			bitHwID.CopyTo(tempBytes,0);
			ulHwID = BitConverter.ToUInt64(tempBytes,0);
		}


		/// <summary>
		/// hex-string in bytes-array umwandeln
		/// </summary>
		public byte[] GetBytesFromHexString(string strVal)
		{
		
			byte[] return_val;
			byte digit;
			int idx=0;

			ASCIIEncoding ascii = new ASCIIEncoding();
			// Upper-casing lets lower-case hex digits through.
			string strNew = strVal.ToUpper();
			byte[] tempBytes = ascii.GetBytes(strNew);
			// With an odd length the last character is ignored.
			return_val = new byte[tempBytes.Length/2];

			for (int j=0; j < return_val.Length; j++)
			{
				for (int i=0; ((idx <= tempBytes.Length-1)&&(i<2)); i++, idx++)
				{
					if (tempBytes[idx] >= '0' && tempBytes[idx] <= '9')
					{
						digit = (byte)(tempBytes[idx] - '0');
					}
					else
					{
						if (tempBytes[idx] >= 'A' && tempBytes[idx] <= 'F')
						{
							// '7' is ASCII 55 and 'A' is 65, so 'A'-'7' gives 10 and 'F'-'7' gives
							// 15.
							digit = (byte)(tempBytes[idx] - '7');
						}
						else
						{
							// The break leaves idx on the bad character, so every later byte stops
							// there too and stays zero.
							break;
						}
					}
					
					// The high nibble comes first. For example "3F" gives 3*16+15 = 63.
					return_val[j] = (byte)((return_val[j]*16) + digit);
				}
			}
			
			return return_val;
		}

	
		#region private methods

		/// <summary>
		/// Clear-Text in Md5-hashcode umwandeln und die ersten nAnzBits Bits
		/// des Hashcodes ab Position nPos in die HardwareID übertragen;
		/// zusätzlich den Hashcode als Hex-String in m_OutStr ablegen,
		/// wenn m_OutStr != null
		/// </summary>
		/// <param name="ulHwID">bisherige HardwareID</param>
		/// <param name="szToHash">clear-text</param>
		/// <param name="nPos">Bit-Position in der HardwareID</param>
		/// <param name="nAnzBits">Anzahl der Bits</param>
		/// <returns>neue HardwareID</returns>
		private ulong MakeHashAndSetBits(ulong ulHwID, string szToHash, int nPos, int nAnzBits)
		{
			ulong ulHashValue = ulHwID;

			try
			{
				//Bitarray für Hw-Teil erstellen
				byte[] tempBytes = BitConverter.GetBytes(ulHwID);
				// Bits nPos to nPos+nAnzBits-1 are overwritten, not OR'd, with the first nAnzBits
				// of the MD5 digest, which are the low bits of its first byte. If nPos+nAnzBits
				// exceeds 64, Set throws.
				BitArray bitTemp = new BitArray(tempBytes);
				int nHwBitIdx = nPos;

				//Hashcode für zu codierenden String erstellen
				byte[] bytesToHash = null;
				// A null input is hashed as a single zero byte, so it still yields fixed bits.
				// Encoding.ASCII turns non-ASCII characters into '?', so names differing only
				// there hash alike.
				if(szToHash != null)
					bytesToHash = Encoding.ASCII.GetBytes(szToHash);
				else
				{
					bytesToHash = new byte[1];
					bytesToHash[0] = 0;
				}

                HashAlgorithm md5hash;
				//Erzeuge MD5-Objekt
                md5hash = HashAlgorithm.Create("MD5");
                //Berechne den MD5-Hash
                byte[] result = md5hash.ComputeHash(bytesToHash);

				//Bitarray für md5-result erstellen
				BitArray bitResult = new BitArray(result);

				//HashWert in hw bit-Array an entsprechender Stelle übertragen
				for(int i=0; i<nAnzBits; i++)
				{
					//HwTemp-Bitarray set bit
					bitTemp.Set(nHwBitIdx,bitResult.Get(i));
					nHwBitIdx++;
				}

				//Hardwere-id (64-Bit-Array) setzen
				tempBytes = new byte[8];
				bitTemp.CopyTo(tempBytes,0);
				ulHashValue = BitConverter.ToUInt64(tempBytes,0);

				//Wenn no exception: Write to hashcode-String
				if(m_OutStr != null)
				{
					StringBuilder builder = new StringBuilder();
					foreach (byte val in result)
					{
						builder.AppendFormat("{0:x2}", val);
					}

					// An entry is added only when hashing succeeded. Entries appear in the order
					// GenerateHardwareID calls the components.
					m_OutStr.Add(szToHash + "   ;HashCode: " + builder.ToString());
				}

		    }
			catch (Exception exc)
			{
			    throw(exc);
            }

			return ulHashValue;
		}


		/// <summary>
		/// Clear-Text in hashcode umwandeln 
		/// und in Bitarray die bits an nPos vergleichen
		/// 
		/// parameters:
		///     szToHash:    clear-text
		/// </summary>
		/// <param name="ulHwID">HardwareID</param>
		/// <param name="szToHash">clear-text</param>
		/// <param name="nPos">Bit-Position in der HardwareID</param>
		/// <param name="nAnzBits">Anzahl der Bits</param>
		/// <returns>true wenn die Bits übereinstimmen</returns>
		private bool ComparePartOfHwID(ulong ulHwID, string szToHash, int nPos, int nAnzBits)
		{
			ulong aulHwID = 0;

			try
			{
				//Bitarray für Hw-Teil erstellen
				byte[] tempBytes = BitConverter.GetBytes(ulHwID);
				BitArray OrgTemp = new BitArray(tempBytes);

				//Bitarray aus hashcode erstellen
				tempBytes = BitConverter.GetBytes(aulHwID);
				// Both arrays start all zero. One receives the hash bits and the other the stored
				// bits over the same range, so equality of the full 64 bits means exactly that
				// slice matches.
				BitArray bitTemp = new BitArray(tempBytes);
				BitArray aTemp = new BitArray(tempBytes);
				
				//Bitarray-Idx in Hw-ID auf nPos
				int nHwBitIdx = nPos;

				//Hashcode für zu codierenden String erstellen
				byte[] bytesToHash = null;
				if(szToHash != null)
					bytesToHash = Encoding.ASCII.GetBytes(szToHash);
				else
				{
					bytesToHash = new byte[1];
					bytesToHash[0] = 0;
				}

                HashAlgorithm md5hash;
				//Erzeuge MD5-Objekt
                md5hash = HashAlgorithm.Create("MD5");
                //Berechne den MD5-Hash
                byte[] result = md5hash.ComputeHash(bytesToHash);


				//Bitarray für md5-result erstellen
				BitArray bitResult = new BitArray(result);

				//HashWert in hw bit-Array an entsprechender Stelle übertragen
				for(int i=0; i<nAnzBits; i++)
				{
					//HwTemp-Bitarray set bit
					bitTemp.Set(nHwBitIdx,bitResult.Get(i));
					nHwBitIdx++;
				}

				//HW-Bits kopieren
				for(int i=nPos; i<(nPos+nAnzBits); i++)
				{
					aTemp.Set(i,OrgTemp.Get(i));
				}

				//Hardware-ids (64-Bit-Array) setzen
				tempBytes = new byte[8];
				bitTemp.CopyTo(tempBytes,0);
				aulHwID = BitConverter.ToUInt64(tempBytes,0);

				aTemp.CopyTo(tempBytes,0);
				ulong ultemp = BitConverter.ToUInt64(tempBytes,0);

				if(aulHwID == ultemp) return true;
				return false;
		    }
			catch (Exception exc)
			{
			    throw(exc);
            }
		}



		/// <summary>
		/// Setzt Version-Bits od. version-number in ulHwID bitarray
		/// </summary>
		/// <param name="ulHwID">bisherige HardwareID</param>
		/// <param name="byteVers">Versionsnummer</param>
		/// <param name="nPos">Bit-Position in der HardwareID</param>
		/// <param name="nAnzBits">Anzahl der Bits</param>
		/// <returns>neue HardwareID</returns>
		private ulong AddVersionToHwID(ulong ulHwID, byte byteVers, int nPos, int nAnzBits)
		{
			ulong ulHashValue = ulHwID;

			try
			{
				//Bitarray für Hw-Teil erstellen
				byte[] tempBytes = BitConverter.GetBytes(ulHwID);
				BitArray bitTemp = new BitArray(tempBytes);
				int nHwBitIdx = nPos;

				//Byte for version-number erstellen
				byte[] bytesVers = new byte[1];
				// Only the low nAnzBits of byteVers are used. VERSION_NO 1 with 3 bits sets bit 60
				// and clears bits 61 and 62. A version above 7 loses its high bits.
				bytesVers[0] = byteVers;

				//Bitarray für Versionsnummer erstellen
				BitArray bitResult = new BitArray(bytesVers);

				//Versionsnummer in hw bit-Array an entsprechender Stelle übertragen
				for(int i=0; i<nAnzBits; i++)
				{
					//HwTemp-Bitarray set bit
					bitTemp.Set(nHwBitIdx,bitResult.Get(i));
					nHwBitIdx++;
				}

				//Hardwere-id (64-Bit-Array) setzen
				tempBytes = new byte[8];
				bitTemp.CopyTo(tempBytes,0);
				ulHashValue = BitConverter.ToUInt64(tempBytes,0);

		    }
			catch (Exception exc)
			{
			    throw(exc);
            }

			return ulHashValue;
		}


        public byte GetChecksum(byte[] bytesBuffer)
        {
            int iChecksum = 0;

            foreach (byte b in bytesBuffer)
            {
                // XOR of all bytes stays within 0-255, so Convert.ToByte cannot overflow. An empty
                // buffer gives 0. For example {0x12, 0x34} gives 0x26 = 38.
                iChecksum = iChecksum ^ b;
            }

            return Convert.ToByte(iChecksum);
        }

		/// <summary>
		/// prüft checksum des buffers
		/// </summary>
		/// <param name="bytesBuffer">buffer</param>
		/// <param name="crc">erwartete checksum</param>
		/// <returns>true or false</returns>
        public bool IsValid(byte[] bytesBuffer, byte crc)
        {
            return (crc == this.GetChecksum(bytesBuffer));
        }

		/// <summary>
		/// Validates a string hardware code
		/// </summary>
		/// <param name="sHwID">the hardware-id-code</param>
		/// <param name="ulLicNo">the lic.No. to validate</param>
		/// <param name="bAll">compare the complete HardwareID</param>
		/// <param name="iMin">minimum number of matching components</param>
		/// <param name="orgHwID">the 64-Bit org. HardwareID</param>
		/// <param name="actHwID">the 64-Bit actual HardwareID</param>
		/// <returns>true if the code is valid for this machine</returns>
		public bool ValidateHwID(string sHwID, ulong ulLicNo, bool bAll, int iMin, ref ulong orgHwID, ref ulong actHwID)
		{
			ulong ulCode64 = 0;
			ulong ulLicNo2 = 0;

			if(sHwID == null || sHwID.Trim().Length <= 0)
				return false;

			// The last three characters are the decimal checksum and the rest is the hex code. A
			// string shorter than three characters makes Substring throw. Only the first checksum
			// character is tested here; Convert.ToByte throws on other non-digits and on values
			// above 255.
			string szChecksum = sHwID.Substring(sHwID.Length-3);
			string szCode256 = sHwID.Substring(0,sHwID.Length-3);
			if(!char.IsNumber(szChecksum,0))
			{
				return false;
			}

			// The checksum is the XOR of the decoded bytes, compared in decimal.
			byte bytChkSum = System.Convert.ToByte(szChecksum,10);
			// Thirty-two hex characters give the 16 bytes that GetCodeFromActivationCode reads.
			byte[] bytesActivierung = GetBytesFromHexString(szCode256);


			//--- checksumme prüfen beginn
			if(!this.IsValid(bytesActivierung,bytChkSum))
				return false;
			//--- checksumme prüfen ende

			//Lizenznumer und hardwareid aus act.code holen
			GetCodeFromActivationCode(bytesActivierung, ref ulLicNo2 , ref ulCode64);
			// orgHwID is set once the checksum passes, even if the license number then fails.
			orgHwID = ulCode64;

			//--- license prüfen beginn
			if(ulLicNo2 != ulLicNo) 
				return false;
			//--- license prüfen ende

			//Zuerst den eigenen HW-Code generieren:
			if(bAll)
			{
				// Full comparison needs all 63 bits, version included, to match exactly.
				ulong ul = GenerateHardwareID(null,null);
				actHwID = ul;
				if(ul != ulCode64)
					return false;
				return true;
			}

			string szToHash = null;
			int nCorrect = 0;
			string szDiskName = null;

			//szExceptions wieder initialisieren
			szExceptions = new ArrayList();

			// The bound POS_MAC is 13, which is also the number of cases below. Moving the MAC
			// field would change how many components get compared.
			for(int i=0;i<POS_MAC;i++)
			{
				// This is tested before each comparison, so hardware is read only until iMin
				// matches are found. An iMin of zero or less returns true without reading
				// anything. On this early return actHwID is left unchanged.
				if(nCorrect >= iMin)
					return true;

				switch(i)
				{
					case 0:
					{
						szToHash = GetProductID();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_P_ID,BITS_FOR_P_ID)) 
							nCorrect++;
					}
						break;
					case 1:
					{
						szToHash = GetMachineName();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_MACHINE,BITS_FOR_MACHINE)) 
							nCorrect++;
					}
						break;
					case 2:
					{
						szToHash = GetBiosSNo();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_BIOS,BITS_FOR_BIOS)) 
							nCorrect++;
					}
						break;
					case 3:
					{
						szToHash = GetUUID();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_UUID,BITS_FOR_UUID)) 
							nCorrect++;
					}
						break;
					case 4:
					{
						szToHash = GetMACAddress();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_MAC,BITS_FOR_MAC) )
							nCorrect++;
					}
						break;
					case 5:
					{
						// Must run before case 6, because it fills szDiskName for GetSNoPhysMedia.
						szToHash = GetHdDiskModel(ref szDiskName);
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_DISK,BITS_FOR_DISK) )
							nCorrect++;
					}
						break;
					case 6:
					{
						szToHash = GetSNoPhysMedia(szDiskName);
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_MEDIA,BITS_FOR_MEDIA)) 
							nCorrect++;
					}
						break;
					case 7:
					{
						szToHash = GetSCSIAdapter();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_SCSI,BITS_FOR_SCSI) )
							nCorrect++;
					}
						break;
					case 8:
					{
						szToHash = GetIDEController();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_IDE,BITS_FOR_IDE) )
							nCorrect++;
					}
						break;
					case 9:
					{
						szToHash = GetMemory();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_MEM,BITS_FOR_MEM)) 
							nCorrect++;
					}
						break;
					case 10:
					{
						szToHash = GetFirstCDName();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_CDROM,BITS_FOR_CDROM)) 
							nCorrect++;
					}
						break;
					case 11:
					{
						szToHash = GetVideoAdapter();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_VIDEO,BITS_FOR_VIDEO))  
							nCorrect++;
					}
						break;

					case 12:
					{
						szToHash = GetCpuID();
						if(this.ComparePartOfHwID(ulCode64,szToHash,POS_CPU,BITS_FOR_CPU))  
							nCorrect++;
					}
						break;
				}
			}

			if(nCorrect >= iMin)
				return true;

			// The current ID is generated only when the partial comparison fails, so the caller
			// can inspect it.
			actHwID = GenerateHardwareID(null,null);
			return false;
		}


		/// <summary>
		/// Read Key in Registry
		/// </summary>
		/// <returns>true if the key exists</returns>
		public bool GetInfoFromRegistry(string subkey, ref string user,
			ref string company, ref string productID, ref string activcode)
		{

			try
			{
				RegistryKey rkey = Registry.LocalMachine.OpenSubKey(subkey);

				if(rkey != null)
				{
					// Missing values come back null. A non-string value throws
					// InvalidCastException, which is logged and returns false with earlier refs
					// already assigned.
					productID = (string)rkey.GetValue("ProductId");
					user = (string)rkey.GetValue("Username");
					company = (string)rkey.GetValue("Company");
					activcode = (string)rkey.GetValue("Key");
				
					return true;
				}
			}
			catch (Exception exc)
			{
				DebugInfo.AddMessageToLogFile((short)1,exc.Message);
			}

			return false;
		}

		/// <summary>
		/// Write Key in Registry
		/// </summary>
		/// <param name="subkey">registry subkey</param>
		/// <param name="user">user name</param>
		/// <param name="company">company</param>
		/// <returns>true if the key could be created</returns>
		public bool SetInfoToRegistry(string subkey, string user, string company, string productID, string activcode)
		{

			try
			{
				// CreateSubKey opens the key if it exists, else creates it. Writing under
				// LocalMachine usually needs administrator rights; failures are logged and shown.
				RegistryKey rkey = Registry.LocalMachine.CreateSubKey(subkey);

				if(rkey != null)
				{
					// Null arguments leave any existing value in place.
					if(productID != null)
						rkey.SetValue("ProductId",productID);
					if(user != null)
						rkey.SetValue("Username",user);
					if(company != null)
						rkey.SetValue("Company",company);
					if(activcode != null)
						rkey.SetValue("Key",activcode);

					return true;
				}
			}
			catch (Exception exc)
			{
				DebugInfo.AddMessageToLogFile((short)1,exc.Message);
				MESSAGE.Exception(exc.Message);
			}

			return false;
		}


		private static UInt16 checksum (UInt16[] buffer, int size)
		{
			int cksum=0;
			int counter=0;

			while(size > 0)
			{
				UInt16 val = buffer[counter];
				cksum += System.Convert.ToInt32(buffer[counter]);
				counter++;
				size --;
			}

			cksum = (cksum >> 16) + (cksum & 0xffff);
			cksum += (cksum >>16);

			return (UInt16)(~cksum);
		}


        /// <summary>
        /// Gets the name of the Video adapter device (name not model)
        /// </summary>
        /// <returns>String with name if found else Fail message</returns>
        private String GetVideoAdapter()
        {
			string name = null;
            try
            { 
                // Only the first instance is used, so WMI enumeration order decides which adapter
                // counts.
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_VideoController").GetInstances())
                {
					name = (string)mo["Name"];//Video-Adapter Name

					mo.Dispose();
					break;
                }
            }
            catch (Exception e)
            {
                //Name not found or exception
				szExceptions.Add("Video - Name: " + e.Message);
            }
            // When a component is absent its placeholder text is hashed instead. Editing any
            // placeholder changes the ID, and breaks existing codes, on machines lacking that
            // component.
            if (name == null)
                name = "Not found";
            return name;
		}


        private String GetSCSIAdapter()
        {
			string name = null;
            try
            {
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_SCSIController").GetInstances())
                {
					name = (string)mo["Name"];//SCSI-Adapter Name
					mo.Dispose();

					break;
                }
            }
            catch (Exception e)
            {
                //Name not found or exception
				szExceptions.Add("SCSI - Name: " + e.Message);
            }
			if(name == null)
				name = "SCSI-Controller not installed";
            return name;
		}

        private String GetIDEController()
        {
			string name = null;
            try
            {
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_IDEController").GetInstances())
                {
					name = (string)mo["Name"];
					mo.Dispose();

					break;
                }
            }
            catch (Exception e)
            {
                //Name not found or exception
				szExceptions.Add("IDE - Name: " + e.Message);
            }
			if(name == null)
				name = "IDE-Controller not available";
            return name;
		}


        /// <summary>
        /// Find the MAC-Address from Network-Controller
        /// </summary>
        private String GetMACAddress()
        {
			string name = null;
            try
            {
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration").GetInstances())
                {
					name = (string)mo["MACAddress"];

					// Configurations without a MAC address are skipped. The first one having an
					// address is used.
					if(name != null)
					{
						mo.Dispose();
						break;
					}
                }
            }
            catch (Exception e)
            {
                //MACAddress not found or exception
				szExceptions.Add("Net - MACAddress: " + e.Message);
            }
			if(name == null)
				name = "No MACAddress or network card found";
            return name;
		}



        private String GetMemory()
        {
            //Find memory
            string name = null;
            try
            {
				object capacity;
				ulong memcapacity=0;
                // There is no break here. Capacities of all modules are summed, so adding or
                // removing a module changes this field. Capacity is unboxed as ulong.
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_PhysicalMemory").GetInstances())
                {
					capacity = mo["Capacity"];
					int i = mo.GetHashCode();

					if (capacity != null)
					{
						memcapacity += (ulong)capacity;
					}
					
					name = memcapacity.ToString();

					mo.Dispose();
                }
            }
            catch (Exception e)
            {
                //Capacity not found or exception
				szExceptions.Add("Memory Capacity: " + e.Message);
            }
			// The fallback applies when no module is listed or the query failed.
			if(name == null)
				name = "256000000";//256MB 
            return name;
		}


        private String GetCpuID()
        {
            //Uses first CPU identifier available
            string name = null;
            try
            {
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_Processor").GetInstances())
                {
                    name = (string)mo["ProcessorId"];
					mo.Dispose();
					break;
                }
            }
            catch (Exception e)
            {
                //ProcessorId not found or exception
				szExceptions.Add("ProcessorId: " + e.Message);
            }
			if(name == null)
				name = "CPU not found";
            return name;
		}


        /// <summary>
        /// Finds the operating system Product Id from the registry
        /// </summary>
        private String GetProductID()
        {
			string name = null;
			//Find Registry-Key
			RegistryKey os = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
			// There is no try here. A missing key makes OpenSubKey return null and the read throw,
			// which GenerateHardwareID wraps and rethrows.
			name = (string)os.GetValue("ProductId");
            if (name == null)
                name = "ProductID not found";
            return name;
		}


        private String GetMachineName()
        {
			string name = null;
				//Find name of computer
                name = System.Environment.MachineName;
            if (name == null)
                name = "MachineName not found";
            return name;
		}


        /// <summary>
        /// Gets the model of the first disk drive
		/// and returns its device name in szDiskName
        /// </summary>
        private String GetHdDiskModel(ref string szDiskName)
        {
			string name = null;

            try
            {
				//Find Model and Name of the first disk drive
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_DiskDrive").GetInstances())
                {
					name = (string)mo["Model"];
					// The device name is not hashed. It only lets GetSNoPhysMedia pick the
					// matching medium.
					szDiskName = (string)mo["Name"];//Im String - Hashcode nicht mehr enthalten

					mo.Dispose();
					break;
                }
            }
            catch (Exception e)
            {
                //Model not found or exception
				szExceptions.Add("Diskdrive-Model: " + e.Message);
            }

            if (name == null)
                name = "No disk found";
            return name;
		}


		/// <summary>
		/// Gets the Serial Number of the physical media belonging to szDiskName
		/// </summary>
		/// <param name="szDiskName">device name of the disk drive or null</param>
		/// <returns>Serial Number if found else Fail message</returns>
		private string GetSNoPhysMedia(string szDiskName)
		{
			string name = null;
			try
            {
				//Find Serial Number of physical media if exists
                foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_PhysicalMedia").GetInstances())
                {
					name = (string)mo["SerialNumber"];

					// Eindeutige Diskid von Tag nehmen (Liegt so geringfügig näher bei DriveName != SerialNumber)
					// Dreht man nämlich die Festplatte um kann man den Label und den korrespondierenden Diskschnipsel
					// vertauschen!
					string szNamephysMedia = (string)mo["Tag"];
					// Media are matched by Tag against the disk name. Without a disk name, the
					// first non-null serial is taken. If no Tag matches, the loop ends holding the
					// last instance's serial.
					if(szDiskName != null && szNamephysMedia != null && 
						0 == szDiskName.CompareTo(szNamephysMedia))
					{
						mo.Dispose();
						break;
					}
					else if(szDiskName == null && name != null)
					{
						mo.Dispose();
						break;
					}
                }
            }
            catch (Exception e)
            {
                //Serial number not found or exception
				szExceptions.Add("Physik.Media S/N: " + e.Message);
				// The logical-disk fallback runs only after an exception, not when nothing
				// matched.
				try
				{
					name = null;
					//Logical-Disk holen
					foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_LogicalDisk").GetInstances())
					{
						String szID = (string)mo["DeviceID"];
						// A null DriveType or MediaType makes the uint unboxing throw. That is
						// caught by the surrounding handler and logged as LogicalDisk.
						if(((uint)mo["DriveType"]) == 3 && 		//3 fixed-disk
							((uint)mo["MediaType"]) == 12 &&  	//12 fixed hard disk media
							szID.IndexOf("C:") != -1)
						{
							name = (string)mo["VolumeSerialNumber"];
							mo.Dispose();
							break;
						}
					}
				}
				catch (Exception e1)
				{
					szExceptions.Add("LogicalDisk: " + e1.Message);
				}
            }
            if (name == null)
                name = "Physik. Media not found";
            return name;
		}


		/// <summary>
		/// Find first CDROM-Device
		/// </summary>
		private string GetFirstCDName()
		{
			string name = null;
			//Find cdrom info if any available
			try
			{
				foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_CDROMDrive").GetInstances())
				{
					name = (string)mo["Caption"];

					mo.Dispose();
					break;
				}
			}
			catch (Exception e)
			{
				//Caption not found or exception
				szExceptions.Add("CDROMDrive Caption: " + e.Message);
			}
			if (name == null)
				name = "No CDROM found";
			return name;
		}


		/// <summary>
		/// Find BIOS serialn.No
		/// </summary>
		private string GetBiosSNo()
		{
			string name = null;
			//Find BIOS Serial Number
			try
			{
				foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_BIOS").GetInstances())
				{
					name = (string)mo["SerialNumber"];

					mo.Dispose();
					break;
				}
			}
			catch (Exception e)
			{
				//Serial number not found or exception
				szExceptions.Add("BIOS S/N: " + e.Message);
			}
			if (name == null)
				name = "No BIOS S/N found";
			return name;
		}


		/// <summary>
		/// Find UUID of System
		/// </summary>
		private string GetUUID()
		{
			string name = null;
			try
			{
				foreach (ManagementObject mo in new System.Management.ManagementClass("Win32_ComputerSystemProduct").GetInstances())
				{
					name = (string)mo["UUID"];
					mo.Dispose();
					break;
				}
			}
			catch (Exception e)
			{
				//UUID not found or exception
				szExceptions.Add("ComputerSystem UUID: " + e.Message);
			}
			if (name == null)
				name = "System UUID not found";
			return name;
		}


		#endregion private methods

	}
}
