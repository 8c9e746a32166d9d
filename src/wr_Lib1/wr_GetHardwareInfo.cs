/*
 * Reads machine identifiers through WMI: a logical disk's volume serial, the MAC addresses of
 * IP-enabled network adapters and the processor IDs. The single-value methods keep the first
 * match, and the All methods join every match with commas.
 */
using System;
using System.Management;   // WMI Class
using System.Security.Cryptography;
using wr_Lib1.Zip;


namespace wr_Lib1
{
	public class wr_GetHardwareInfo
	{
		public string GetVolumeSerial()
		{
			return GetVolumeSerial("C");
		}
		public string GetVolumeSerial(string strDriveLetter)
		{
			// Null or empty falls back to drive C; the WMI lookup has no catch here, so its
			// exceptions reach the caller.
			if(strDriveLetter == "" || strDriveLetter == null) strDriveLetter = "C";
			ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + strDriveLetter + ":\"");
			disk.Get();
			return disk["VolumeSerialNumber"].ToString();
		}

		public string GetMACAddress()
		{     
			string macAddresses = string.Empty;
			try
			{
				ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{     
					// Only the first IP-enabled adapter is kept, with colons removed. No such
					// adapter gives an empty string, while any WMI exception gives twelve zeros.
					if(macAddresses == string.Empty)
					{
                        if ((bool)mo["IPEnabled"])
							macAddresses = mo["MacAddress"].ToString();
					}
					mo.Dispose();
				}
				macAddresses = macAddresses.Replace(":","");
			}
			catch
			{
				macAddresses = "000000000000"; 
			}
			return macAddresses;
		}

		public string GetMACAddressAll()
		{     
			string macAddresses = string.Empty;

			try
			{
				ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{     
					if((bool)mo["IPEnabled"])
					{
						if(macAddresses != string.Empty) macAddresses += ",";
						macAddresses += mo["MacAddress"].ToString();
					}
				}
				macAddresses = macAddresses.Replace(":","");
			}
			catch
			{
				macAddresses = "000000000000"; 
			}
			return macAddresses;
		}

		public string GetCPUId()
		{     
			string cpuId = string.Empty;
			try
			{
				ManagementClass mc = new ManagementClass("Win32_Processor");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{     
					if(cpuId == string.Empty)
					{
						// A null ProcessorId makes ToString throw, which the catch turns into the
						// fixed sixteen-letter string.
						cpuId = mo.Properties["ProcessorId"].Value.ToString();
					}
				}
			}
			catch
			{
				cpuId = "ABCDEFGHIJKLMNOP";
			}
			return cpuId;
		}

		public string GetCPUIdAll()
		{     
			string cpuId = string.Empty;
			try
			{
				ManagementClass mc = new ManagementClass("Win32_Processor");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{     
					// One ID per Win32_Processor instance, so a multi-socket machine gives a
					// comma-separated list.
					if(cpuId != string.Empty) cpuId += ",";
					cpuId += mo.Properties["ProcessorId"].Value.ToString();
				}
			}
			catch
			{
				cpuId = "ABCDEFGHIJKLMNOP";
			}
			return cpuId;
		}
	}
}
