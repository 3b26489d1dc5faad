/*
 * Builds a 64-bit hardware fingerprint of the local machine from WMI, registry and environment
 * values, and packs it with a 64-bit license number into 128-bit activation codes and unpacks it
 * again. Each hardware value is reduced to an MD5 hash, and a few low bits of that hash are
 * written into a fixed bit field of the fingerprint, with a version number in the top field.
 * GenerateHardwareID fills every field in order, while ValidateHwID decodes a hex activation
 * string with a trailing decimal checksum. ValidateHwID then compares either the whole fingerprint
 * or counts matching fields against a minimum. Two ArrayList fields are shared between the public
 * entry points and the private component getters: one collects hash log lines and one collects
 * error messages.
 */
#region Using directives

using System;
using System.Collections;
using System.Runtime.InteropServices;

// Extra Using
using System.Data;
using System.IO;
using System.Text;
using System.Management;

using System.Security.Cryptography;

using Microsoft.Win32; // For Registry

using C1.C1Excel;

#endregion

namespace SytaLin
{
	/// <summary>
	/// Ermittelt eine Hardware-ID des Rechners und verarbeitet Aktivierungscodes.
	/// </summary>
	[ComVisible(false)]
	public class HardwareInfo
	{
		/// <summary>
		/// Written into the 3-bit version field by AddVersionToHwID, so only values 0 to 7 fit;
		/// higher bits of the byte are dropped.
		/// </summary>
		private const byte VERSION_NO	= 1;

		/// <summary>
		/// Field layout of the fingerprint: each POS_ constant is the previous position plus the
		/// previous width. This gives video 0-4, SCSI 5-8, IDE 9-12, MAC 13-19, memory 20-22, CPU
		/// 23-25, product ID 26-31, machine name 32-34, disk 35-38, media 39-45, CD-ROM 46-50, BIOS
		/// 51-54, UUID 55-59 and version 60-62.
		/// </summary>
		private const int POS_VIDEO		= 0;
		private const int BITS_FOR_VIDEO = 5;
						
		private const int POS_SCSI		= POS_VIDEO + BITS_FOR_VIDEO;
		private const int BITS_FOR_SCSI = 4;
						
		private const int POS_IDE		= POS_SCSI + BITS_FOR_SCSI;
		private const int BITS_FOR_IDE	= 4;

		private const int POS_MAC		= POS_IDE + BITS_FOR_IDE;
		private const int BITS_FOR_MAC	= 7;
			
		private const int POS_MEM		= POS_MAC + BITS_FOR_MAC;
		private const int BITS_FOR_MEM	= 3;

		private const int POS_CPU		= POS_MEM + BITS_FOR_MEM;
		private const int BITS_FOR_CPU	= 3;

		private const int POS_P_ID		= POS_CPU + BITS_FOR_CPU;
		private const int BITS_FOR_P_ID = 6;
						
		private const int POS_MACHINE	= POS_P_ID + BITS_FOR_P_ID;
		private const int BITS_FOR_MACHINE = 3;

		private const int POS_DISK		= POS_MACHINE + BITS_FOR_MACHINE;
		private const int BITS_FOR_DISK = 4;

		private const int POS_MEDIA		= POS_DISK + BITS_FOR_DISK;
		private const int BITS_FOR_MEDIA = 7;

		private const int POS_CDROM		= POS_MEDIA + BITS_FOR_MEDIA;
		private const int BITS_FOR_CDROM = 5;
						
		private const int POS_BIOS		= POS_CDROM + BITS_FOR_CDROM;
		private const int BITS_FOR_BIOS = 4;

		private const int POS_UUID		= POS_BIOS + BITS_FOR_BIOS;
		private const int BITS_FOR_UUID = 5;

		/// <summary>
		/// POS_VERSION works out to 60, so the version occupies bits 60-62 and bit 63 is never set
		/// by GenerateHardwareID, which starts from zero.
		/// </summary>
		private const int POS_VERSION	= POS_UUID + BITS_FOR_UUID;
		private const int BITS_FOR_VERSION = 3;

		/// <summary>
		/// Collects one "value ;HashCode: hex" line per hashed component while it is non-null. It
		/// is only created when an output target is given and is never reset to null, so once
		/// created it keeps collecting on later calls.
		/// </summary>
		private ArrayList m_OutStr; 
		/// <summary>
		/// Error messages from the component getters; recreated at the start of GenerateHardwareID
		/// and ValidateHwID, and must exist before any getter runs because their catch blocks
		/// append to it.
		/// </summary>
		private ArrayList szExceptions;

		/// Constructor
		public HardwareInfo()
		{
		}

		/// <summary>
		/// Queries thirteen hardware values, hashes each into its bit field, adds the version, and
		/// optionally writes the hash log to a file and a list box; returns the finished
		/// fingerprint.
		/// </summary>
		public ulong GenerateHardwareID(System.Windows.Forms.ListBox listBox1, string szHashcodeFile)
		{
			string sToHash	= null;
			ulong ulHwID	= 0;
			int nPos		= 0;

			szExceptions	= new ArrayList();
			try
			{
				// The hash log is only gathered when there is somewhere to show it; with both
				// arguments null, MakeHashAndSetBits skips the logging unless an earlier call
				// already created the list.
				if ((szHashcodeFile != null)||(listBox1 != null))
					m_OutStr		= new ArrayList();

				// The running nPos must land on the same values as the POS_ constants, because
				// ComparePartOfHwID reads fields back by those constants; reordering these steps
				// or changing a width breaks partial validation.
				sToHash				= GetVideoAdapter();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_VIDEO);
				nPos				+= BITS_FOR_VIDEO;

				sToHash				= GetSCSIAdapter();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_SCSI);
				nPos				+= BITS_FOR_SCSI;

				sToHash				= GetIDEController();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_IDE);
				nPos				+= BITS_FOR_IDE;

				sToHash				= GetMACAddress();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_MAC);
				nPos				+= BITS_FOR_MAC;

				sToHash				= GetMemory();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_MEM);
				nPos				+= BITS_FOR_MEM;

				sToHash				= GetCpuID();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_CPU);
				nPos				+= BITS_FOR_CPU;
								
				sToHash				= GetProductID();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_P_ID);
				nPos				+= BITS_FOR_P_ID;

				sToHash				= GetMachineName();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_MACHINE);
				nPos				+= BITS_FOR_MACHINE;

				string szDiskName	= null;
				// The disk Name returned here is what GetSNoPhysMedia uses to pick the matching
				// physical medium, so this step has to run before the media step.
				sToHash				= GetHdDiskModel(out szDiskName);
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_DISK);
				nPos				+= BITS_FOR_DISK;

				sToHash				= GetSNoPhysMedia(szDiskName);   
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_MEDIA); 
				nPos				+= BITS_FOR_MEDIA;

				sToHash				= GetFirstCDName();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_CDROM);
				nPos				+= BITS_FOR_CDROM;

				sToHash				= GetBiosSNo();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_BIOS);
				nPos				+= BITS_FOR_BIOS;

				sToHash				= GetUUID();
				ulHwID				= MakeHashAndSetBits(ulHwID, sToHash, nPos, BITS_FOR_UUID);
				nPos				+= BITS_FOR_UUID;
								
				// nPos is 60 here, so VERSION_NO 1 sets bit 60 and adds 0x1000000000000000 to the
				// fingerprint.
				ulHwID				= AddVersionToHwID(ulHwID, VERSION_NO, nPos, BITS_FOR_VERSION);

				// The file and the list box receive the same lines in the same order; null entries
				// are skipped.
				if (m_OutStr != null)
				{
					if (szHashcodeFile != null)
					{
						using (StreamWriter writer = new StreamWriter(szHashcodeFile)) 
						{
							for (int i = 0; i < m_OutStr.Count; i++)
							{
								if (m_OutStr[i] != null)
									writer.WriteLine(m_OutStr[i]);
							}
								
							writer.Flush();
							writer.Close();
						}
					}
						
					if (listBox1 != null)
					{
						listBox1.Items.Clear();
						for (int i = 0; i < m_OutStr.Count; i++)
						{
							if (m_OutStr[i] != null)
								listBox1.Items.Add(m_OutStr[i]);
						}
					}
				}

				// Any getter that failed left a message; they are written to Exceptions.txt in the
				// current working directory, replacing an older file.
				if (szExceptions.Count > 0)
				{
					// Exception-Log-File schreiben
					using (StreamWriter writer = new StreamWriter("Exceptions.txt")) 
					{
						for (int i = 0; i < szExceptions.Count; i++)
						{
							writer.WriteLine(szExceptions[i]);
						}
								
						writer.Flush();
						writer.Close();
					}
				}
			}
			catch (Exception e) 
			{
				// On any exception the partly built fingerprint is still returned, holding only
				// the fields set before the failure.
				System.Windows.Forms.MessageBox.Show(e.Message, "GenerateHardwareID",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Stop);
			}
			return ulHwID;  
		}

		/// <summary>
		/// Dumps every WMI property of thirteen hardware classes, then selected registry and
		/// environment values, into a text file as a diagnostic report.
		/// </summary>
		public void WriteHardwareToFile(string szFileName)
		{
			using (StreamWriter writer = new StreamWriter(szFileName)) 
			{
				// Each WMI class has its own try block, so a class that cannot be queried writes
				// its error message and the report goes on with the next section.
				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("Video - Adapter:");
								
					ManagementClass mClass1 = new ManagementClass("Win32_VideoController");  
					ManagementObjectCollection moc1 = mClass1.GetInstances();  
					foreach (ManagementObject mo in moc1)  
					{  
						PropertyDataCollection pro1 = mo.Properties; 
						foreach (PropertyData item in pro1)  
						{  
							try
							{
								// A property whose value is null makes ToString throw; the inner
								// catch then writes the property name and the error instead of the
								// value.
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("SCSI - Controller:");
								
					ManagementClass mClass2 = new ManagementClass("Win32_SCSIController");  
					ManagementObjectCollection moc2 = mClass2.GetInstances();  
					foreach (ManagementObject mo in moc2)  
					{  
						PropertyDataCollection pro2 = mo.Properties; 
						foreach (PropertyData item in pro2)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("IDE - Controller:");

					ManagementClass mClass3 = new ManagementClass("Win32_IDEController");  
					ManagementObjectCollection moc3 = mClass3.GetInstances();  
					foreach (ManagementObject mo in moc3)  
					{  
						PropertyDataCollection pro3 = mo.Properties; 
						foreach (PropertyData item in pro3)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("Netzwerk-Karten:");
					
					ManagementClass mClass4 = new ManagementClass("Win32_NetworkAdapterConfiguration");  
					ManagementObjectCollection moc4 = mClass4.GetInstances();  
					foreach (ManagementObject mo in moc4)  
					{  
						PropertyDataCollection pro4 = mo.Properties; 
						foreach (PropertyData item in pro4)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}
				
				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("Memory:");

					ManagementClass mClass5 = new ManagementClass("Win32_PhysicalMemory");  
					ManagementObjectCollection moc5 = mClass5.GetInstances();  
					foreach (ManagementObject mo in moc5)  
					{  
						PropertyDataCollection pro5 = mo.Properties; 
						foreach (PropertyData item in pro5)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("Disk-Drives:");

					ManagementClass mClass6 = new ManagementClass("Win32_DiskDrive");  
					ManagementObjectCollection moc6 = mClass6.GetInstances();  
					foreach (ManagementObject mo in moc6)  
					{  
						PropertyDataCollection pro6 = mo.Properties; 
						foreach (PropertyData item in pro6)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("Physical Media:");
											
					ManagementClass mClass7 = new ManagementClass("Win32_PhysicalMedia");  
					ManagementObjectCollection moc7 = mClass7.GetInstances();  
					foreach (ManagementObject mo in moc7)  
					{  
						PropertyDataCollection pro7 = mo.Properties; 
						foreach (PropertyData item in pro7)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("CDROM-Drives:");
				
					ManagementClass mClass8 = new ManagementClass("Win32_CDROMDrive");  
					ManagementObjectCollection moc8 = mClass8.GetInstances();  
					foreach (ManagementObject mo in moc8)  
					{  
						PropertyDataCollection pro8 = mo.Properties; 
						foreach (PropertyData item in pro8)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());								
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("LogicalDisk:");
				
					ManagementClass mClass10 = new ManagementClass("Win32_LogicalDisk");  
					ManagementObjectCollection moc10 = mClass10.GetInstances();  
					foreach (ManagementObject mo in moc10)  
					{  
						PropertyDataCollection pro10 = mo.Properties; 
						foreach (PropertyData item in pro10)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("BIOS:");
					
					ManagementClass mClass9 = new ManagementClass("Win32_BIOS");  
					ManagementObjectCollection moc9 = mClass9.GetInstances();  
					foreach (ManagementObject mo in moc9)  
					{  
						PropertyDataCollection pro9 = mo.Properties; 
						foreach (PropertyData item in pro9)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}
						
				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("CPU:");
							
					ManagementClass mClass11 = new ManagementClass("Win32_Processor");  
					ManagementObjectCollection moc11 = mClass11.GetInstances();  
					foreach (ManagementObject mo in moc11)  
					{  
						PropertyDataCollection pro11 = mo.Properties; 
						foreach (PropertyData item in pro11)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
								
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}
						
				try
				{
					writer.WriteLine(" ");
					writer.WriteLine("ComputerSystemProduct:");
								
					ManagementClass mClass12 = new ManagementClass("Win32_ComputerSystemProduct");  
					ManagementObjectCollection moc12 = mClass12.GetInstances();  
					foreach (ManagementObject mo in moc12)  
					{  
						PropertyDataCollection pro12 = mo.Properties; 
						foreach (PropertyData item in pro12)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
							mo.Dispose();
						}
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}

				try 
				{
					writer.WriteLine(" ");
					writer.WriteLine("Motherboard:");
								
					ManagementClass mClass13 = new ManagementClass("Win32_BaseBoard");  
					ManagementObjectCollection moc13 = mClass13.GetInstances();  
					foreach (ManagementObject mo in moc13)  
					{  
						PropertyDataCollection pro13 = mo.Properties; 
						foreach (PropertyData item in pro13)  
						{  
							try
							{
								Object val = mo[item.Name];
										
								writer.WriteLine("Property = " + item.Name + " = " + val.ToString());
										
							}
							catch (Exception exp) 
							{
								writer.WriteLine(item.Name + ":  " + exp.Message);
							}
						}
						writer.WriteLine(" ");  
					}
				}
				catch (Exception e) 
				{
					writer.WriteLine(e.Message);
				}
						
				writer.WriteLine(" ");
				writer.WriteLine(" ");
				writer.WriteLine("Registry - Info:");

				// The registry and environment part runs outside any try block, so a missing key
				// or value here throws out of the method after the WMI sections are already
				// written.
				RegistryKey regKeyCpu = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
				writer.WriteLine("CPU - Identifier: " + ((string) regKeyCpu.GetValue("Identifier")));
				writer.WriteLine("CPU-Name: " + ((string) regKeyCpu.GetValue("ProcessorNameString")));

				RegistryKey regKeyProd = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
				writer.WriteLine("Product-ID: " + ((string) regKeyProd.GetValue("ProductId")));

				writer.WriteLine(" ");
				writer.WriteLine("Enviroment: ");
				writer.WriteLine("Machinename: " + Environment.MachineName);
				writer.WriteLine("OS-Version: " + Environment.OSVersion);
				writer.WriteLine("System-Dir: " + Environment.SystemDirectory);
				writer.Flush();
				writer.Close();
			}
		}

		/// <summary>
		/// Interleaves the 64 license bits and the 64 fingerprint bits into a 128-bit code using
		/// two fixed chunk tables and returns it as 16 bytes.
		/// </summary>
		public byte[] MakeActivationCode(ulong ulLizenz, ulong ulHwID)
		{
			byte[] bytesLizenz = BitConverter.GetBytes(ulLizenz);
			byte[] bytesHwID = BitConverter.GetBytes(ulHwID);

			BitArray bitsLizenz = new BitArray(bytesLizenz);
			BitArray bitsHwID = new BitArray(bytesHwID);
			BitArray bitsRes = new BitArray(128, false);

			int nPosHwID = 0;
			int nPosLizenz = 0;
			int nPosRes = 0;

			// Each table sums to 64, so all bits of both inputs are used exactly once;
			// GetCodeFromActivationCode holds the same two tables and both must be changed
			// together.
			int[] nBitsLic = new int[]{3, 5, 4, 10, 20, 10, 7, 5};
			int[] nBitsHwC = new int[]{3, 4, 10, 10, 20, 3, 10, 4};

			// Example of the first rounds: license bits 0-2 go to result bits 0-2, fingerprint
			// bits 0-2 to 3-5, license bits 3-7 to 6-10, fingerprint bits 3-6 to 11-14, and so on
			// until result bit 127.
			for (int i = 0; ((i < 8) && (i < nBitsLic.Length) && (i < nBitsHwC.Length)); i++)
			{
				for (int k = 0; k < nBitsLic[i]; k++)
				{
					bitsRes.Set(nPosRes, bitsLizenz.Get(nPosLizenz));
					nPosRes++;
					nPosLizenz++;
				}
				for (int k = 0; k < nBitsHwC[i]; k++)
				{
					bitsRes.Set(nPosRes, bitsHwID.Get(nPosHwID));
					nPosRes++;
					nPosHwID++;
				}
			}
			// BitArray.CopyTo packs bit i into byte i/8 at bit position i%8, so the 128 bits fill
			// exactly 16 bytes.
			byte[] ret = new byte[16];
			bitsRes.CopyTo(ret, 0);
			return ret;
		}

		/// <summary>
		/// Reverses MakeActivationCode: walks the code with the same chunk tables and splits the
		/// bits back into the license number and the fingerprint, which are returned through the
		/// ref arguments.
		/// </summary>
		public void GetCodeFromActivationCode(byte[] bytesActivierung, ref ulong ulLizenz, ref ulong ulHwID)
		{
			BitArray bitsHwID = new BitArray(64, false);
			BitArray bitsLic = new BitArray(64, false);

			// The input must hold at least 128 bits (16 bytes); a shorter array makes BitArray.Get
			// throw once nPosAct passes its length.
			BitArray bitsAct = new BitArray(bytesActivierung);

			int nPosLic = 0;
			int nPos = 0;
			int nPosAct = 0;

			int[] nBitsLic = new int[]{3, 5, 4, 10, 20, 10, 7, 5};
			int[] nBitsHwC = new int[]{3, 4, 10, 10, 20, 3, 10, 4};

			// Here nPos counts the license bits and nPosLic counts the fingerprint bits; each
			// advances only in its own inner loop, so both reach 64.
			for (int i = 0; ((i < 8) && (i < nBitsLic.Length) && (i < nBitsHwC.Length)); i++)
			{
				for (int k = 0; k < nBitsLic[i]; k++)
				{
					bitsLic.Set(nPos, bitsAct.Get(nPosAct));
					nPosAct++;
					nPos++;
				}
				for (int k = 0; k < nBitsHwC[i]; k++)
				{
					bitsHwID.Set(nPosLic, bitsAct.Get(nPosAct));
					nPosAct++;
					nPosLic++;
				}
			}
			// Bits are turned back into numbers through an 8-byte buffer, mirroring
			// BitConverter.GetBytes on the encoding side.
			byte[] bytes = new byte[8];
			bitsLic.CopyTo(bytes, 0);
			ulLizenz = BitConverter.ToUInt64(bytes, 0);
			bytes = new byte[8];
			bitsHwID.CopyTo(bytes, 0);
			ulHwID = BitConverter.ToUInt64(bytes, 0);
		}

		/// <summary>
		/// Converts a hex string, two characters per byte, into bytes; letters are upper-cased
		/// first so lower-case digits are accepted.
		/// </summary>
		public byte[] GetBytesFromHexString(string strVal)
		{
			ASCIIEncoding ascEncoder = new ASCIIEncoding();
			string strActivCode = strVal.ToUpper();

			byte[] bytes = ascEncoder.GetBytes(strActivCode);
			// An odd length drops the last character, for example five characters give two bytes.
			byte[] newByteArray = new byte[bytes.Length/2];
		
			byte curByte;                                        

			int j=0;                                             

			for (int i=0; i<newByteArray.Length; i++)            
			{                                                    
				// On a character outside 0-9 and A-F the inner loop breaks without advancing j, so
				// every later byte stops at the same character and stays zero.
				for ( int k=0; ((j<=bytes.Length-1)&&(k<2)); k++, j++ )                              
				{                                                
					// For A-F                                   
					if ((bytes[j] >=0x41)&&(bytes[j] <=0x46)) curByte = (byte)(bytes[j] - 0x37);  
					// For 0-9                                   
					else if ((bytes[j] >= 0x30) &&(bytes[j] <= 0x39) ) curByte = (byte)(bytes[j] - 0x30);   
					else break;

					// Example: "3F" gives 0*16+3 = 3, then 3*16+15 = 63, that is 0x3F.
					newByteArray[i] = (byte)(newByteArray[i] * 16 + curByte);
				}
			}
			return newByteArray;
		}

		#region --- interne Methoden

		/// <summary>
		/// Hashes one component string with MD5 and copies the lowest nAnzBits bits of the hash
		/// into the fingerprint starting at bit nPos; all other bits of the fingerprint are kept.
		/// </summary>
		private ulong MakeHashAndSetBits(ulong ulHwID, string szToHash, int nPos, int nAnzBits)
		{
			ulong ulRetHwID	= ulHwID;

			try
			{
				byte[] bytesHwID		= BitConverter.GetBytes(ulHwID);
				BitArray bitsHwID		= new BitArray(bytesHwID);
								
				int nCntupBits			= nPos;
							
				byte[] bytes			= null;
				// A null value hashes a single zero byte, so an absent value still produces fixed
				// bits.
				if (szToHash != null)
					bytes				= Encoding.ASCII.GetBytes(szToHash);
				else
				{
					bytes				= new byte[1];
					bytes[0]			= 0;
				}

				// MD5 yields 128 bits, far more than any field needs; nPos plus nAnzBits must stay
				// within 64, otherwise Set throws and the catch leaves the fingerprint unchanged.
				HashAlgorithm hash		= HashAlgorithm.Create("MD5"); 
				byte[] HashValue		= hash.ComputeHash(bytes);
								
				BitArray bitsHashValue	= new BitArray(HashValue);

				// Hash bit i is bit i%8 of hash byte i/8, so a 5-bit field takes the low five bits
				// of the first hash byte.
				for(int i=0; i<nAnzBits; i++) 
				{
					bitsHwID.Set(nCntupBits, bitsHashValue.Get(i));
					nCntupBits++;
				}
				// Turning the bits back into a ulong through 8 bytes gives the inverse of
				// GetBytes, so field bit k is bit k of the returned number.
				bytesHwID				= new byte[8];
				bitsHwID.CopyTo(bytesHwID, 0);

				ulRetHwID				= BitConverter.ToUInt64(bytesHwID,0);

				// The log line pairs the raw component string with the full hex hash, which lets a
				// maintainer see which value produced which bits.
				if (m_OutStr != null) 
				{
					System.Text.StringBuilder HashSB = new System.Text.StringBuilder(); 
					foreach (byte b in HashValue)
					{
						HashSB.AppendFormat("{0:x2}", b);
					}
					m_OutStr.Add(szToHash + "   ;HashCode: " + HashSB.ToString());
				}							
			}
			catch (Exception e) 
			{
				// On failure the message box is shown and the fingerprint comes back exactly as
				// passed in.
				System.Windows.Forms.MessageBox.Show(e.Message, "Fehler",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Stop);
			}
			return ulRetHwID;  
		}

		/// <summary>
		/// Returns true when the field at nPos in a stored fingerprint equals the bits this
		/// machine's current value would produce there.
		/// </summary>
		private bool ComparePartOfHwID(ulong ulHwID, string szToHash, int nPos, int nAnzBits)
		{
			ulong ulNull			= 0;
			
			try
			{
				byte[] bytesHwID		= BitConverter.GetBytes(ulHwID);
				BitArray bitsHwID		= new BitArray(bytesHwID);
								
				byte[] bytesNull		= BitConverter.GetBytes(ulNull); 

				// Both bit sets start at zero, so the comparison below looks only at the one
				// field: bits1 gets the freshly hashed bits, bits2 the bits copied from the stored
				// fingerprint.
				BitArray bits1			= new BitArray(bytesNull);
				BitArray bits2			= new BitArray(bytesNull);

				int nCntupBits			= nPos;

				byte[] bytes			= null;
				if (szToHash != null)
					bytes				= Encoding.ASCII.GetBytes(szToHash);
				else
				{
					bytes				= new byte[1];
					bytes[0]			= 0;
				}

				HashAlgorithm hash		= HashAlgorithm.Create("MD5");
				byte[] HashValue		= hash.ComputeHash(bytes);
								
				BitArray bitsHashValue	= new BitArray(HashValue);

				for(int i=0; i<nAnzBits; i++) 
				{
					bits1.Set(nCntupBits, bitsHashValue.Get(i));
					nCntupBits++;
				}
							
				// Copies the same bit range from the stored fingerprint that the loop above filled
				// from the hash.
				for(int i=nPos; i<nPos+nAnzBits; i++) 
				{
					bits2.Set(i, bitsHwID.Get(i));
				}
							
				bytesHwID				= new byte[8];
				bits1.CopyTo(bytesHwID, 0);
				ulong ulTest1			= BitConverter.ToUInt64(bytesHwID,0);
				bits2.CopyTo(bytesHwID, 0);
				ulong ulTest2			= BitConverter.ToUInt64(bytesHwID,0);

				// Everything outside the field is zero in both, so equal numbers mean the field
				// matches bit for bit.
				if (ulTest1 == ulTest2) 
					return true;
				else
					return false;
			}
			catch (Exception e) 
			{
				System.Windows.Forms.MessageBox.Show(e.Message, "Fehler",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Stop);
			}
			return false;  
		}

		/// <summary>
		/// Writes the low nAnzBits bits of the version byte into the fingerprint at nPos, following
		/// the same bit order as MakeHashAndSetBits.
		/// </summary>
		private ulong AddVersionToHwID(ulong ulHwID, byte byteVers, int nPos, int nAnzBits)
		{
			ulong ulNew			= ulHwID;

			try
			{
				byte[] bytesHwID		= BitConverter.GetBytes(ulHwID);
				BitArray bitsHwID		= new BitArray(bytesHwID);
								
				int nCntupBits			= nPos;

				byte[] bytes			= new byte[1];
				bytes[0]				= byteVers;

				BitArray bitsVersion	= new BitArray(bytes);

				for(int i=0; i<nAnzBits; i++) 
				{
					bitsHwID.Set(nCntupBits, bitsVersion.Get(i));
					nCntupBits++;
				}
								
				bytesHwID				= new byte[8];
				bitsHwID.CopyTo(bytesHwID, 0);

				ulNew					= BitConverter.ToUInt64(bytesHwID,0);
			}
			catch (Exception e) 
			{
				System.Windows.Forms.MessageBox.Show(e.Message, "Fehler",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Stop);
			}
			return ulNew;  
		}

		/// <summary>
		/// XORs all bytes together, so the result is always a byte; for example {0x12, 0x34} gives
		/// 0x26, that is 38, and an empty buffer gives 0.
		/// </summary>
		public byte GetChecksum(byte[] bytesBuffer) 
		{
			int iChecksum	= 0;
			foreach (byte data in bytesBuffer)
			{
				iChecksum	= iChecksum ^ data;
			}

			return Convert.ToByte(iChecksum);
		}

		/// <summary>
		/// Checks a buffer against a checksum made by GetChecksum.
		/// </summary>
		public bool IsValid(byte[] bytesBuffer, byte crc)
		{
			return (crc == GetChecksum(bytesBuffer));
		}

		/// <summary>
		/// Checks a hex activation string carrying a three-digit checksum suffix against a license
		/// number and this machine. With bAll the whole fingerprint must match; otherwise it is
		/// enough for at least iMin component fields to match.
		/// </summary>
		public bool ValidateHwID(string sHwID, ulong ulLicNo, bool bAll, int iMin)
		{
			ulong ulHwID			= 0;
			ulong ulLicenz			= 0;
						
			// Null, empty or blank input is rejected before any parsing.
			if ((sHwID == null) || (sHwID.Trim().Length <= 0))
				return false;

			// The last three characters are the decimal checksum and the rest is the hex code; a
			// string with fewer than three characters makes Substring throw.
			string sCRC				= sHwID.Substring(sHwID.Length - 3);
			string sKey				= sHwID.Substring(0, sHwID.Length - 3);

			// Only the first of the three characters is tested here; Convert.ToByte below throws
			// on other non-digits or on a value above 255.
			if (!Char.IsNumber(sCRC, 0))
				return false;

			// Example: a suffix "038" parses to 38, which must equal the XOR of the decoded bytes.
			byte cCRC				= Convert.ToByte(sCRC, 10);
			byte[] bytesHWCode		= GetBytesFromHexString(sKey);

			if (!IsValid(bytesHWCode, cCRC))
				return false;

			// The hex part must decode to at least 16 bytes for GetCodeFromActivationCode to read
			// all 128 bits.
			GetCodeFromActivationCode(bytesHWCode, ref ulLicenz, ref ulHwID);

			// The license number embedded in the code must match the one given, whatever the
			// hardware check says.
			if (ulLicenz != ulLicNo)
				return false;

			// The full check regenerates the fingerprint, including the version bits, so any
			// changed field or version fails it.
			if (bAll)
			{							
				ulong ulComp						= GenerateHardwareID(null, null);
						
				if (ulComp != ulHwID)
					return false;

				return true;
			}

			string sToHash			= null;
			string sDiskname		= null;
			int iMatch				= 0;

			// Must be recreated here because the getters below append to it and GenerateHardwareID
			// is not called on this path.
			szExceptions			= new ArrayList();

			for (int i=0; i<13; i++)
			{
				// The count is checked at the top of each pass, so an iMin of 0 or less returns
				// true before any hardware is queried, and later components are skipped once
				// enough have matched.
				if (iMatch >= iMin)
					return true;

				// Each case re-reads one component and compares it at its own POS_ and BITS_ pair;
				// these pairs must stay the same ones GenerateHardwareID used to build the fields.
				switch(i)
				{
					case 0: 
						sToHash			= GetProductID();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_P_ID, BITS_FOR_P_ID))
							iMatch++;
						break;
					case 1:
						sToHash			= GetMachineName();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_MACHINE, BITS_FOR_MACHINE))
							iMatch++;
						break;
					case 2:
						sToHash			= GetBiosSNo();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_BIOS, BITS_FOR_BIOS))
							iMatch++;
						break;
					case 3:
						sToHash			= GetUUID();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_UUID, BITS_FOR_UUID))
							iMatch++;
						break;
					case 4:
						sToHash			= GetMACAddress();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_MAC, BITS_FOR_MAC))
							iMatch++;
						break;
					case 5:
						// sDiskname set here is used by case 6, so case 5 must come first, as in
						// GenerateHardwareID.
						sToHash			= GetHdDiskModel(out sDiskname);
						if (ComparePartOfHwID(ulHwID, sToHash, POS_DISK, BITS_FOR_DISK))
							iMatch++;
						break;
					case 6:
						sToHash			= GetSNoPhysMedia(sDiskname);
						if (ComparePartOfHwID(ulHwID, sToHash, POS_MEDIA, BITS_FOR_MEDIA))
							iMatch++;
						break;
					case 7:
						sToHash			= GetSCSIAdapter();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_SCSI, BITS_FOR_SCSI))
							iMatch++;
						break;
					case 8:
						sToHash			= GetIDEController();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_IDE, BITS_FOR_IDE))
							iMatch++;
						break;
					case 9:
						sToHash			= GetMemory();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_MEM, BITS_FOR_MEM))
							iMatch++;
						break;
					case 10:
						sToHash			= GetFirstCDName();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_CDROM, BITS_FOR_CDROM))
							iMatch++;
						break;
					case 11:
						sToHash			= GetVideoAdapter();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_VIDEO, BITS_FOR_VIDEO))
							iMatch++;
						break;
					case 12:
						sToHash			= GetCpuID();
						if (ComparePartOfHwID(ulHwID, sToHash, POS_CPU, BITS_FOR_CPU))
							iMatch++;
						break;
				}
			}
			// Reached when the loop ends without the check at its top seeing iMin matches.
			return false;
		}
		#endregion

		#region Registry

		/// <summary>
		/// reads user, company, product id and key from HKLM\"subkey" 
		/// </summary>
		public bool GetInfoFromRegistry(string subkey, ref string user, ref string company, ref string productID, ref string activcode)
		{
			try
			{
				// OpenSubKey opens the key read-only and returns null when it is missing, which
				// leads to false; a missing value inside an existing key comes back as null while
				// the method still returns true.
				RegistryKey regKeyReg = Registry.LocalMachine.OpenSubKey(subkey);
                if (regKeyReg != null)
				{
					productID = ((string) regKeyReg.GetValue("ProductId"));
					user = ((string) regKeyReg.GetValue("Username"));
					company = ((string) regKeyReg.GetValue("Company"));
					activcode = ((string) regKeyReg.GetValue("Key"));
					return true;
				}
			}
			catch 
			{
			}
			return false;
		}

		/// <summary>
		/// Creates or opens a key under HKLM and writes only the values that are not null, so
		/// passing null leaves an existing value in place; any exception gives false.
		/// </summary>
		public bool SetInfoToRegistry(string subkey, string user, string company, string productID, string activcode)
		{
			try
			{
				RegistryKey regKeyReg = Registry.LocalMachine.CreateSubKey(subkey);
				if (regKeyReg != null)
				{
					if (productID != null)
						regKeyReg.SetValue("ProductId", productID);
					if (user != null)
						regKeyReg.SetValue("Username", user);
					if (company != null)
						regKeyReg.SetValue("Company", company);
					if (activcode != null)
						regKeyReg.SetValue("Key", activcode);
					// The key is closed only on the success path.
					regKeyReg.Close();
					return true;
				}
			}
			catch 
			{
			}
			return false;
		}

		#endregion

		#region Hardware Hashcode - Components

		/// <summary>
		/// Adds the first size 16-bit words, folds the carries back into the low 16 bits and
		/// returns the ones' complement.
		/// </summary>
		private static ushort checksum(ushort[] buffer, int size) 
		{
			int cksum = 0;
			int counter = 0;
			while (size > 0)
			{
				ushort val = buffer[counter];
				cksum += Convert.ToInt32(buffer[counter]);
				counter++;
				size--;
			}
                      
			// Example: {0xFFFF, 0x0002} sums to 0x10001; folding gives 1 + 1 = 2, the second fold
			// adds nothing, and ~2 cast to ushort is 0xFFFD.
			cksum = (cksum >> 16) + (cksum & 0xffff);
			cksum += (cksum >> 16);
										  
			return (ushort) (~cksum);
		}

		/// <summary>
		/// Identnummer des Video Adapters
		/// </summary>
		private string GetVideoAdapter()
		{
			// Takes the Name of the first video controller only; with none found or on error, a
			// fixed text is hashed instead, so the field still gets stable bits.
			string szRet		= null;
            try
            {
				ManagementClass mClass = new ManagementClass("Win32_VideoController");   
				ManagementObjectCollection moc =  mClass.GetInstances();    
				foreach (ManagementObject mo in moc)    
				{                                                    
					szRet				= (string)mo["Name"];   
					mo.Dispose();   
					break; 
					// only return the first 
				}
			}
			catch (Exception e) 
			{
				// Errors are collected rather than shown and end up in Exceptions.txt when called
				// from GenerateHardwareID.
				szExceptions.Add("Video - Name: " + e.Message);
			}
			if (szRet == null)
				szRet		= "Not found";
			return szRet;
		}

		/// <summary>
		/// Den Namen des SCSI-Adapters ermitteln.   
		/// </summary>
		private string GetSCSIAdapter()
		{
			// Name of the first SCSI controller, or a fixed fallback text when there is none.
			string szRet		= null;
			try
			{
				ManagementClass mnClass2 = new ManagementClass("Win32_SCSIController");    
				ManagementObjectCollection mnCol2 = mnClass2.GetInstances();    
				foreach (ManagementObject mo in mnCol2)    
				{                                                    
					szRet				= (string)mo["Name"];
					mo.Dispose();
					break;
					// only return the first one                    
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("SCSI - Name: " + e.Message);
			}
			if (szRet == null)
				szRet		= "SCSI-Controller not installed";
			return szRet;
		}

		/// <summary>
		/// Den Namen des IDE-Controller   
		/// </summary>
		private string GetIDEController() 
		{
			// Name of the first IDE controller, or a fixed fallback text when there is none.
			string szRet		= null;
			try 
			{
				ManagementClass mnClass2 = new ManagementClass("Win32_IDEController");    
				ManagementObjectCollection mnCol2 = mnClass2.GetInstances();    
				foreach (ManagementObject mo in mnCol2)    
				{                                                    
					szRet				= (string)mo["Name"];   
					mo.Dispose();   
					break;
					// only return the first one                    
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("IDE - Name: " + e.Message);
			}
			if (szRet == null)
				szRet		= "IDE-Controller not available";
			return szRet;
		}

		/// <summary>
		/// Ermitteln der MAC-Adresse   
		/// eth0 could return an empty string in some machines.  
		/// So We always use Win32_NetWorkAdapterConfiguration 
		/// by mnClass.
		/// You can find the detail at following URL http://www.microsoft.com/technet/scriptcenter/resources/wmifaq.mspx
		/// </summary> 
		private string GetMACAddress() 
		{ 
			// Walks the network adapter configurations and stops at the first one that reports a
			// MACAddress; adapters without one are skipped.
			string szRet					= null; 
			try 
			{
				ManagementClass mnClass		= new ManagementClass("Win32_NetworkAdapterConfiguration");   
				ManagementObjectCollection mnCol	= mnClass.GetInstances();    
				foreach (ManagementObject mo in mnCol)    
				{                                                    
					// When no adapter has an address, szRet ends null and the fallback text is
					// used.
					szRet						= (string)mo["MACAddress"]; 
					if (szRet != null)
					{
						mo.Dispose();   
						break;
					}
					// only return the first one                    
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("Net - MACAddress: " + e.Message);
			}
			if (szRet == null)
				szRet		= "No MACAddress or network card found";
			return szRet;
		}

		/// <summary>
		/// Eingebauten Spartspeicher ermitteln
		/// </summary>
		private string GetMemory() 
		{
			// Adds the Capacity of every memory module, so the value depends on the total memory
			// and not on a single module.
			string szRet	= null;
			try 
			{
				ManagementClass mc = new ManagementClass("Win32_PhysicalMemory"); 
				ManagementObjectCollection moc = mc.GetInstances();
											
				ulong ulCapacity	= 0;
				foreach (ManagementObject mo in moc) 
				{
					object val		= mo["Capacity"];
					int i			= mo.GetHashCode();
					if (val != null)
						ulCapacity	+= (ulong)val;
					szRet			= ulCapacity.ToString();
					mo.Dispose();
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("Memory Capacity: " + e.Message);
			}
			// With no modules or an error before the first one, a fixed number string is hashed
			// instead.
			if (szRet == null)
				szRet				= "256000000";
			return szRet;
		}

		/// <summary>
		/// Liefert die CPU-ID, die im BIOS abgelegt ist und kann somit zur 
		/// Identifikation eines Rechners dienen. 
		/// </summary>
		private string GetCpuID()
		{
			// ProcessorId of the first processor only, or a fallback text.
			string szRet				= null;
			try
			{
				ManagementClass mnClass	= new ManagementClass("Win32_Processor");    
				ManagementObjectCollection mnCol	= mnClass.GetInstances();    
				foreach (ManagementObject mo in mnCol)    
				{                                                    
					szRet				= (string)mo["ProcessorId"];   
					mo.Dispose();   
					break;
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("ProcessorId: " + e.Message);
			}
			if (szRet == null)
				szRet	= "CPU not found";
			return szRet;
		}

		/// <summary>
		/// Product ID aus Registry ermitteln
		/// </summary>
		private string GetProductID() 
		{
			// Has no try block: a missing CurrentVersion key makes GetValue throw, which reaches
			// the caller; only a missing ProductId value uses the fallback.
			string szRet		= null;

			RegistryKey regKey	= Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
			szRet				= ((string) regKey.GetValue("ProductId"));

			if (szRet == null)
				szRet			= "ProductID not found";
			return szRet; 
		}

		/// <summary>
		/// MachineName ermitteln
		/// </summary>
		private string GetMachineName() 
		{
			// Reads the NetBIOS name from Environment.MachineName.
			string szRet		= null;

			szRet				= Environment.MachineName;

			if (szRet == null)
				szRet			= "MachineName not found";
			return szRet; 
		}

		/// <summary>
		/// Disk Model, ermittelt den physikalischen Datenträger 
		/// </summary>
		private string GetHdDiskModel(out string szDiskName) 
		{
			// Model and Name of the first disk drive; the Name goes out for GetSNoPhysMedia and
			// stays null if no drive is found.
			string szRet		= null;
			szDiskName			= null;
			try
			{
				ManagementClass mnClass	= new ManagementClass("Win32_DiskDrive");   
				ManagementObjectCollection mnCol	= mnClass.GetInstances();   
				foreach (ManagementObject mo in mnCol)   
				{                                                    
					szRet				= (string)mo["Model"]; 
					szDiskName			= (string)mo["Name"];
					mo.Dispose();
					break;
					// only return the first 
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("Diskdrive-Model: " + e.Message);
			}
			if (szRet == null)
				szRet		= "No disk found";
			return szRet; 
		}

		/// <summary>
		/// Serial Number of Physical Media 
		/// </summary>
		private string GetSNoPhysMedia(string szDiskName) 
		{
			// Finds the serial number of the physical medium whose Tag equals the disk Name, or
			// the first non-null serial when no disk name is known.
			string szRet		= null; 

			try
			{
				ManagementClass mnClass	= new ManagementClass("Win32_PhysicalMedia");   
				ManagementObjectCollection mnCol	= mnClass.GetInstances();   
				foreach (ManagementObject mo in mnCol)   
				{                                                    
					szRet					=(string)mo["SerialNumber"];  
					string szTag			=(string)mo["Tag"];
					// Without a matching Tag the loop runs to the end and szRet keeps the serial
					// of the last medium seen.
					if ((szDiskName != null) && (szTag != null) && (szDiskName.CompareTo(szTag) == 0))
					{
						mo.Dispose();
						break;
					}
					else if ((szDiskName == null) && (szRet != null))
					{
						mo.Dispose();
						break;
					}
				}
			}
			catch (Exception e) 
			{
				// Only when the Win32_PhysicalMedia query throws does it fall back to the volume
				// serial number of a logical disk.
				szExceptions.Add("Physik.Media S/N: " + e.Message);
				try
				{
					szRet				= null;
					ManagementClass mnClass	= new ManagementClass("Win32_LogicalDisk");   
					ManagementObjectCollection mnCol	= mnClass.GetInstances();   
					foreach (ManagementObject mo in mnCol)  
					{                                                    
						string szDevice					=(string)mo["DeviceID"];
						// Looks for a local disk (DriveType 3) on fixed hard disk media (MediaType
						// 12) whose DeviceID contains "C:".
						if ((((uint)mo["DriveType"])==3)&&(((uint)mo["MediaType"])==12)&&(szDevice.IndexOf("C:")!=-1))
						{
							szRet						= (string)mo["VolumeSerialNumber"];
							mo.Dispose();
							break;
						}
					}
				}
				catch (Exception ex) 
				{
					szExceptions.Add("LogicalDisk: " + ex.Message);
				}
			}
			// The fallback text covers both an empty result and a failure in both queries.
			if (szRet == null)
				szRet				= "Physik. Media not found";
			return szRet; 
		}

		/// <summary>
		/// Den Namen des ersten CDROM-Laufwerks 
		/// </summary>
		private string GetFirstCDName() 
		{
			// Caption of the first CD-ROM drive, or a fallback text when there is none.
			string szRet		= null;
			try
			{
				ManagementClass mnClass	= new ManagementClass("Win32_CDROMDrive"); 
				ManagementObjectCollection mnCol	= mnClass.GetInstances(); 
				foreach (ManagementObject mo in mnCol)  
				{                                                    
					szRet				= (string)mo["Caption"]; 
					mo.Dispose();   
					break;
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("CDROMDrive Caption: " + e.Message);
			}
			if (szRet == null)
				szRet		= "No CDROM found";
			return szRet; 
		}

		/// <summary>
		/// Den Serienummer des BIOS 	
		/// </summary>
		private string GetBiosSNo() 
		{
			// SerialNumber of the first BIOS instance, or a fallback text.
			string szRet		= null;

			try
			{
				ManagementClass mnClass	= new ManagementClass("Win32_BIOS");      
				ManagementObjectCollection mnCol	= mnClass.GetInstances();      
				foreach (ManagementObject mo in mnCol)       
				{                                                       
					szRet				= (string)mo["SerialNumber"];      
					mo.Dispose();   
					break;
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("BIOS S/N: " + e.Message);
			}
			if (szRet == null)
				szRet		= "No BIOS S/N found";
			return szRet; 
		}

		///
		/// Den UUID 
		///
		private string GetUUID() 
		{
			// UUID of the first computer system product, or a fallback text.
			string szRet		= null;

			try 
			{
				ManagementClass mnClass	= new ManagementClass("Win32_ComputerSystemProduct");   
				ManagementObjectCollection mnCol	= mnClass.GetInstances();    
				foreach (ManagementObject mo in mnCol)    
				{                                                    
					szRet				= (string)mo["UUID"]; 
					mo.Dispose();   
					break;
				}
			}
			catch (Exception e) 
			{
				szExceptions.Add("ComputerSystem UUID: " + e.Message);
			}
			if (szRet == null)
				szRet		= "System UUID not found";

			return szRet; 
		}

		#endregion
	}
}
