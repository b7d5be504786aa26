/*
 * Collects Windows hardware and system details through WMI queries and stores them in public
 * static dictionaries and lists that other code reads. Each collector builds a template dictionary
 * whose keys are WMI property names and whose default values choose, by their runtime type, how
 * each property is converted. GetInfo, GetInfos, SelectInfo and SelectInfos run the class or
 * query, then pass every result object to GetManagementObjectValue or
 * GetManagementObjectCollectionValue to fill it. Init runs all collectors in sequence on a
 * separate task. Totals such as GetDiskTotalSpace and GetTotalPhysicalMemory read the stored
 * DiskInfo and MemoryInfo, so they return 0 until GetDiskInfo and GetMemoryInfo have run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace ZenleZo.Tools.Utils
{
	/// <summary>
	/// Has only static members; every cached result lives in the public static fields below and is
	/// shared by all callers.
	/// </summary>
	public class Computer
	{

		/// <summary>
		/// SetupAPI call that writes the device setup class name for ClassGuid into ClassName, up
		/// to ClassNameSize characters, and reports the size it needs in RequiredSize;
		/// GetNameOfClassGuid calls it twice to size the buffer.
		/// </summary>
		[DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern Boolean SetupDiClassNameFromGuid(
		   Guid ClassGuid,
		   System.Text.StringBuilder ClassName,
		   UInt32 ClassNameSize,
		   out UInt32 RequiredSize);


		/// <summary>
		/// Runs every collector one after another inside a task started with Task.Factory.StartNew,
		/// so the caller can await it without blocking. An exception that escapes one collector
		/// stops the rest and faults the task. Several collectors add to their lists rather than
		/// replacing them, so a further Init call adds more entries to MemoryInfo, DiskInfo,
		/// VideoControllerInfo and MonitorInfo.
		/// </summary>
		public static async Task Init()
        {
			await Task.Factory.StartNew(() =>
			{
				GetBiosInfo();
				GetCpuInfo();
				GetMemoryInfo();
				GetOsInfo();
				GetDiskInfo();
				GetVideoControllerInfo();
				GetMonitorInfo();
				GetTemperatureInfo();
				GetMotherboardInfo();
				GetSoundDeviceInfo();
				GetNetowrkAdapterInfo();
				GetBatteryInfo();
				GetSystemInfo();
			});
			
        }

		/// <summary>
		/// Cached results: a single dictionary where one instance is read, and a list of
		/// dictionaries where a class has several instances. The keys are the WMI property names
		/// set in the matching collector.
		/// </summary>
		public static Dictionary<string, object> BiosInfo = new Dictionary<string, object>();
		public static Dictionary<string, object> CpuInfo = new Dictionary<string, object>();
		public static List<Dictionary<string, object>> MemoryInfo = new List<Dictionary<string, object>>();
		public static Dictionary<string, object> OsInfo = new Dictionary<string, object>();
		public static List<Dictionary<string, object>> DiskInfo = new List<Dictionary<string, object>>();
		public static Dictionary<string, object> MotherboardInfo = new Dictionary<string, object>();
		public static List<Dictionary<string, object>> VideoControllerInfo = new List<Dictionary<string, object>>();
		public static List<Dictionary<string, object>> MonitorInfo = new List<Dictionary<string, object>>();
		public static List<Dictionary<string, object>> SoundDeviceInfo = new List<Dictionary<string, object>>();
		public static List<Dictionary<string, object>> NetworkAdapterInfo = new List<Dictionary<string, object>>();
		public static Dictionary<string, object> BatteryInfo = new Dictionary<string, object>();
		public static Dictionary<string, object> SystemInfo = new Dictionary<string, object>();
		public static List<Dictionary<string, object>> TemperatureInfo = new List<Dictionary<string, object>>();
		public static List<Dictionary<string, object>> DriverInfo = new List<Dictionary<string, object>>();
		private static List<string> driverCategories = new List<string>()
		{ "AudioEndpoint", "Battery",  "Biometric",  "Bluetooth", 
			"Camera",  "Computer",  "DiskDrive",  "Display", 
			"DriverInterface",  "Firmware",  "HIDClass",  "Keyboard", 
			"libusb-win32 devices",  "MEDIA",  "Monitor",  "Mouse", 
			"MTD",  "Net",  "NvModuleTracker", "PrintQueue",  "Processor",
			"SCSIAdapter",  "SecurityDevices",  "Sensor",  "SoftwareComponent", 
			"SoftwareDevice",  "System,UCM,USB",  "Volume",  "VolumeSnapshot" };

		/// <summary>
		/// 获取指定指定WMI类的指定字符串类型属性
		/// </summary>
		/// <param name="category"></param>
		/// <param name="prop"></param>
		/// <returns></returns>
		public static string GetWmiStringValue(string category, string prop)
		{
			if (string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(prop)) return "";
			try
			{
				using (ManagementClass wmi = new ManagementClass(category))
				{
					using (var moc = wmi.GetInstances())
					{
						foreach (ManagementObject mo in moc)
						{
							// Only the first instance is read, because the loop returns on its
							// first pass. A null property value makes ToString throw, and the
							// catch turns that into an empty string. The catch does the same for
							// an unknown class or property name.
							return mo.Properties[prop].Value.ToString();
						}
					}
				}
			}
			catch (Exception ex) { }
			return "";
		}

		/// <summary>
		/// 获取指定指定WMI类的指定int类型属性
		/// </summary>
		/// <param name="category"></param>
		/// <param name="prop"></param>
		/// <returns></returns>
		public static int GetWmiIntValue(string category, string prop)
		{
			if (string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(prop)) return 0;
			try
			{
				using (ManagementClass wmi = new ManagementClass(category))
				{
					using (var moc = wmi.GetInstances())
					{
						foreach (ManagementObject mo in moc)
						{
							// Convert.ToInt32 maps a null property value to 0. A value outside the
							// int range throws, and the catch then also returns 0.
							return Convert.ToInt32(mo.Properties[prop].Value);
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
			return 0;
		}

		/// <summary>
		/// 获取指定指定WMI类的指定long类型属性
		/// </summary>
		/// <param name="category"></param>
		/// <param name="prop"></param>
		/// <returns></returns>
		public static long GetWmiInt64Value(string category, string prop)
		{
			if (string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(prop)) return 0;
            try
            {
				using (ManagementClass wmi = new ManagementClass(category))
				{
					using (var moc = wmi.GetInstances())
					{
						foreach (ManagementObject mo in moc)
						{
							// Same first-instance rule as GetWmiIntValue, with a 64-bit
							// conversion.
							return Convert.ToInt64(mo.Properties[prop].Value);
						}
					}
				}
			}
			catch (Exception ex)
            {
            }
			return 0;
		}

		/// <summary>
		/// 获取指定指定WMI类的指定double类型属性
		/// </summary>
		/// <param name="category"></param>
		/// <param name="prop"></param>
		/// <returns></returns>
		public static double GetWmiDoubleValue(string category, string prop)
		{
			if (string.IsNullOrWhiteSpace(category) || string.IsNullOrWhiteSpace(prop)) return 0;
			try
			{
				using (ManagementClass wmi = new ManagementClass(category))
				{
					using (var moc = wmi.GetInstances())
					{
						foreach (ManagementObject mo in moc)
						{
							return Convert.ToDouble(mo.Properties[prop].Value);
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
			return 0;
		}

		/// <summary>
		/// 根据映射获取管理对象的属性
		/// </summary>
		/// <param name="mo"></param>
		/// <param name="info"></param>
		public static void GetManagementObjectValue(ManagementObject mo, Dictionary<string, object> info)
		{
			// Fills info in place. The current value's type selects the conversion: a template
			// value of 0 (int) gets Convert.ToInt32 of the property, and "" gets its text. A key
			// whose conversion throws keeps its previous value and is logged. A value of any other
			// type, null included, is left unchanged.
			if (mo == null || info == null || info.Count <= 0) return;
			foreach (var key in info.Keys)
			{
				try
				{
					//获取默认值的类型
					var val = info[key];
					//根据类型获取值
					if (val is int || val is Int32)
					{
						info[key] = Convert.ToInt32(mo.Properties[key].Value);
					}
					else if (val is uint || val is UInt32)
					{
						info[key] = Convert.ToInt32(mo.Properties[key].Value);
					}
					else if (val is long || val is Int64)
					{
						info[key] = Convert.ToInt64(mo.Properties[key].Value);
					}
					else if (val is ulong || val is UInt64)
					{
						// Used by the 0UL templates, such as disk Size and FreeSpace and the
						// adapter speeds.
						info[key] = Convert.ToUInt64(mo.Properties[key].Value);
					}
					else if (val is float || val is double || val is Double)
					{
						info[key] = Convert.ToDouble(mo.Properties[key].Value);
					}
					else if (val is string)
					{
						// A null string property becomes "", so readers that cast the entry with
						// "as string" get a non-null value.
						if (mo.Properties[key].Value != null)
							info[key] = mo.Properties[key].Value.ToString();
						else
							info[key] = "";
					}
					else if (val is bool || val is Boolean)
					{
						info[key] = Convert.ToBoolean(mo.Properties[key].Value);
					}
					else if (val is string[])
					{
						// The raw property value is stored without conversion and may be null.
						info[key] = mo.Properties[key].Value;
					}
				}
				catch (Exception ex)
				{
					LogHelper.Error($"GetManagementObjectCollectionValue: {key}, {ex.Message}");
				}

			}
		}

		/// <summary>
		/// Uses the same conversion rules as GetManagementObjectValue, but infoTemplate is only
		/// read. Each object gets a fresh dictionary, so the result has one entry per object. A key
		/// whose conversion throws is absent from that object's dictionary rather than holding the
		/// default. A null collection or an empty template gives an empty list, not null.
		/// </summary>
		public static List<Dictionary<string, object>> GetManagementObjectCollectionValue(ManagementObjectCollection moc, Dictionary<string, object> infoTemplate)
		{
			var result = new List<Dictionary<string, object>>();
			if (moc == null || infoTemplate == null || infoTemplate.Count <= 0) return result;
			foreach (ManagementObject mo in moc)
			{
				Dictionary<string, object> info = new Dictionary<string, object>();
				foreach (var key in infoTemplate.Keys)
                {
					try
					{
						//获取默认值的类型
						var val = infoTemplate[key];
						//根据类型获取值
						if (val is int || val is Int32)
						{
							info[key] = Convert.ToInt32(mo.Properties[key].Value);
						}
						else if (val is uint || val is UInt32)
						{
							info[key] = Convert.ToInt32(mo.Properties[key].Value);
						}
						else if (val is long || val is Int64)
						{
							info[key] = Convert.ToInt64(mo.Properties[key].Value);
						}
						else if (val is ulong || val is UInt64)
						{
							info[key] = Convert.ToUInt64(mo.Properties[key].Value);
						}
						else if (val is float || val is double || val is Double)
						{
							info[key] = Convert.ToDouble(mo.Properties[key].Value);
						}
						else if (val is string)
						{
							if (mo.Properties[key].Value != null)
								info[key] = mo.Properties[key].Value.ToString();
							else
								info[key] = "";
						}
						else if (val is bool || val is Boolean)
						{
							info[key] = Convert.ToBoolean(mo.Properties[key].Value);
						}
						else if (val is string[])
						{
							info[key] = mo.Properties[key].Value;
						}
					}
					catch (Exception ex)
					{
						LogHelper.Error($"GetManagementObjectCollectionValue: {key}, {ex.Message}");
					}

				}
				result.Add(info);
			}
			return result;
		}

		/// <summary>
		/// 获取指定指定WMI类的所有字符串类型属性和值
		/// </summary>
		/// <param name="category"></param>
		/// <param name="props"></param>
		/// <returns></returns>
		public static void GetInfo(string category, Dictionary<string, object> info)
		{
			// Every instance of the class is written into the same dictionary, so with several
			// instances the last one's values win for each key it could read. No instances, or a
			// failing query, leave the values already in the dictionary.
			if (info == null || info.Count <= 0) return;
			try
			{
				using (ManagementClass wmi = new ManagementClass(category))
				{
					using (var moc = wmi.GetInstances())
					{
						foreach (ManagementObject mo in moc)
						{
							GetManagementObjectValue(mo, info);
						}
					}
				}
			}
			catch (Exception ex)
            {
				
            }
		}

		/// <summary>
		/// 获取指定指定WMI类的所有字符串类型属性和值
		/// </summary>
		/// <param name="category"></param>
		/// <param name="props"></param>
		/// <returns></returns>
		public static List<Dictionary<string, object>> GetInfos(string category, Dictionary<string, object> info)
		{
			// Returns null when the template is empty or the class cannot be queried, but an empty
			// list when the class has no instances. Callers check for null before they replace a
			// cached list.
			if (info == null || info.Count <= 0) return null;
			try
			{
				using (ManagementClass wmi = new ManagementClass(category))
				{
					using (var moc = wmi.GetInstances())
					{
						return GetManagementObjectCollectionValue(moc, info);
					}
				}
			}
			catch (Exception ex)
			{

			}
			return null;
		}

		/// <summary>
		/// 根据查询条件获取查询结果
		/// </summary>
		/// <param name="wql"></param>
		/// <param name="props"></param>
		/// <returns></returns>
		public static void SelectInfo(string wql, Dictionary<string, object> info)
		{
			// Runs the WQL text in the default namespace and, like GetInfo, merges every result
			// row into the same info dictionary.
			if (string.IsNullOrWhiteSpace(wql) || info == null || info.Count <= 0) return;
			try
			{
				using (ManagementObjectSearcher mos = new ManagementObjectSearcher(wql))
				{
					foreach (ManagementObject mo in mos.Get())
					{
						GetManagementObjectValue(mo, info);
					}
				}
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// 根据查询条件获取查询结果
		/// </summary>
		/// <param name="wql"></param>
		/// <param name="props"></param>
		/// <returns></returns>
		public static List<Dictionary<string, object>> SelectInfos(string wql, Dictionary<string, object> info)
		{
			// Returns one dictionary per result row, or null when the input is empty or the query
			// fails.
			if (string.IsNullOrWhiteSpace(wql) || info == null || info.Count <= 0) return null;
			try
			{
				using (ManagementObjectSearcher mos = new ManagementObjectSearcher(wql))
				{
					return GetManagementObjectCollectionValue(mos.Get(), info);
				}
			}
			catch (Exception ex)
			{
			}
			return null;
		}

		/// <summary>
		/// The scope argument names the WMI namespace to query, such as the StandardCimv2 path used
		/// for network adapters. It is not checked here, and a scope that cannot be used ends in
		/// the catch and returns null.
		/// </summary>
		public static List<Dictionary<string, object>> SelectInfos(string scope, string wql, Dictionary<string, object> info)
		{
			if (string.IsNullOrWhiteSpace(wql) || info == null || info.Count <= 0) return null;
			try
			{
				using (ManagementObjectSearcher mos = new ManagementObjectSearcher(scope, wql))
				{
					return GetManagementObjectCollectionValue(mos.Get(), info);
				}
			}
			catch (Exception ex)
			{
			}
			return null;
		}


		/// <summary>
		/// With useCache set, any earlier non-empty result is returned without a new scan; an empty
		/// earlier result leads to a scan. The caller blocks until the scan finishes.
		/// </summary>
		public static List<Dictionary<string, object>> GetDriverInfo(bool useCache = true)
        {
			if (DriverInfo.Count > 0 && useCache) return DriverInfo;
			// The scan runs on a pool thread and is waited for. It fills a list of its own, which
			// then replaces the cached one, so a list handed out is never changed and a rescan
			// does not add drivers twice.
			return Task.Factory.StartNew(() =>
			{
				var driverInfo = new List<Dictionary<string, object>>();
				var dicEnity = new Dictionary<string, object>();
				dicEnity["DeviceID"] = "";
				dicEnity["DeviceName"] = "";
				dicEnity["DriverVersion"] = "";
				dicEnity["HardWareID"] = "";
				dicEnity["ClassGuid"] = "";
				dicEnity["Manufacturer"] = "";
				// Signed-driver records supply the driver version, hardware id and manufacturer.
				// The Plug and Play entities read next supply the name, description and status.
				var entitys = Computer.GetInfos("Win32_PnPSignedDriver", dicEnity);
				var dicEnity2 = new Dictionary<string, object>();
				dicEnity2["DeviceID"] = "";
				dicEnity2["Caption"] = "";
				dicEnity2["Name"] = "";
				dicEnity2["Description"] = "";
				dicEnity2["Manufacturer"] = "";
				dicEnity2["ClassGuid"] = "";
				dicEnity2["Status"] = "";
				var entitys2 = Computer.GetInfos("Win32_PnPEntity", dicEnity2);
				var names = new List<string>();
				// GetInfos may return null for either class; no driver is then listed.
				foreach (var entity in entitys ?? new List<Dictionary<string, object>>())
				{
                    try
                    {
						var deviceId = entity["DeviceID"] as string;
						var classId = entity["ClassGuid"] as string;
						// A null or malformed ClassGuid makes Guid.Parse throw, and a null
						// entitys2 or a missing key throws on the next line; in each case the
						// catch skips only that driver.
						var className = GetNameOfClassGuid(classId);
						// A driver is kept only when some entity has both the same DeviceID and
						// the same ClassGuid; the first such entity is used.
						var xx = entitys2.Where(o => o["DeviceID"].Equals(deviceId) && o["ClassGuid"].Equals(classId)).FirstOrDefault();
						if (xx == null)
							continue;
						// The driver dictionary returned by GetInfos is extended in place with
						// ClassName and the matched entity's Name, Description and Status before
						// it is added.
						entity["ClassName"] = className;
						entity["Name"] = xx["Name"];
						entity["Description"] = xx["Description"];
						entity["Status"] = xx["Status"];
						driverInfo.Add(entity);
						if (names.Contains(className) == false)
							names.Add(className);
					}
                    catch
                    {

                    }
				}
				DriverInfo = driverInfo;
				return driverInfo;
			}).Result;
		}
		public static string GetNameOfClassGuid(string classGuid)
		{
			// Guid.Parse throws on null or malformed text, and the exception reaches the caller.
			// The first native call passes size 0 only to learn the required length; the second
			// passes a buffer of that capacity. Neither return value is checked, so a failed
			// lookup returns whatever was written, an empty string if nothing was.
			var guid = Guid.Parse(classGuid);
			var name = new StringBuilder();
			UInt32 size;
			SetupDiClassNameFromGuid(guid, name, 0, out size);
			name = new StringBuilder((int)size);
			SetupDiClassNameFromGuid(guid, name, size, out size);
			return name.ToString();
		}


		/// <summary>
		/// 获取BIOS信息
		/// </summary>
		/// <returns></returns>
		public static void GetBiosInfo()
		{
			// Each key is reset first, so a property that cannot be read this time shows its
			// default instead of a value from an earlier call.
			BiosInfo["Name"] = "";
			BiosInfo["Caption"] = "";
			BiosInfo["Description"] = "";
			BiosInfo["Manufacturer"] = "";
			BiosInfo["SerialNumber"] = "";
			GetInfo("Win32_BIOS", BiosInfo);
		}

		/// <summary>
		/// Numeric codes in the form Win32_Processor reports its Architecture property. GetCpuInfo
		/// keeps that property as text, so the text has to be parsed to an int before it is cast to
		/// this enum.
		/// </summary>
		public enum CPU_ARCH
		{
			x86 = 0,
			MIPS = 1,
			Alpha = 2,
			PowerPC = 3,
			ARM = 5,
			ia64 = 6,
			x64 = 9,
			ARM64 = 12
		}

		/// <summary>
		/// 获取CPU信息
		/// </summary>
		/// <returns></returns>
		public static void GetCpuInfo()
		{
			// The int templates make the core, thread and clock values ints. Architecture and
			// AddressWidth use string templates, so they are stored as the text of their numbers.
			CpuInfo["NumberOfCores"] = 0; //核心数量
			CpuInfo["NumberOfLogicalProcessors"] = 0; //逻辑处理器数量
			CpuInfo["MaxClockSpeed"] = 0;  //最大时钟频率（MHZ）
			CpuInfo["CurrentClockSpeed"] = 0;  //当前时钟频率（MHZ）
			CpuInfo["Name"] = "";
			CpuInfo["Caption"] = "";
			CpuInfo["Description"] = "";
			CpuInfo["Manufacturer"] = "";
			CpuInfo["SystemName"] = "";
			CpuInfo["Architecture"] = ""; //CPU的体系架构

			CpuInfo["ProcessorId"] = "";
			CpuInfo["SerialNumber"] = "";
			CpuInfo["AddressWidth"] = "";
			GetInfo("Win32_Processor", CpuInfo);
		}

		//获取温度
		public static void GetTemperatureInfo()
		{
			// CurrentReading and NominalReading come back as ints, with 0 for a null value. The
			// cached list is replaced only when the query succeeds, so a failure keeps the
			// previous readings.
			var dicProb = new Dictionary<string, object>();
			dicProb["Caption"] = "";
			dicProb["Name"] = "";
			dicProb["SystemName"] = "";
			dicProb["Description"] = "";
			dicProb["CurrentReading"] = 0;
			dicProb["NominalReading"] = 0;
			var tp = GetInfos("Win32_TemperatureProbe", dicProb);
			if (tp != null)
				TemperatureInfo = tp;
		}
		//获取CPU的温度
		public static int GetCpuTempreture()
		{
			return -1;
		}

		//获取内存温度
		public static int GetMemoryTempreture()
		{
			return -1;
		}
		//获取硬盘温度
		public static int GetDiskTempreture()
		{
			return -1;
		}

		/// <summary>
		/// 获取启动计算机时间
		/// </summary>
		/// <returns></returns>
		public static int GetOsLaunchTime()
		{
			try
			{
				// Returns the seconds from the estimated boot moment to the start of the first
				// process named winlogon. For example, a boot at 08:00:00 with winlogon started at
				// 08:00:25 gives 25. With no such process, or when its StartTime cannot be read,
				// the result is 0.
				Process[] processesByName = Process.GetProcessesByName("winlogon");
				if (processesByName.Length != 0)
				{
					// Boot time is estimated as now minus the 64-bit tick count, which does not wrap.
					DateTime t = DateTime.Now.AddMilliseconds((double)(-Environment.TickCount64));
					TimeSpan timeSpan = processesByName[0].StartTime - t;
					return (int)timeSpan.TotalSeconds;
				}
			}
			catch
			{
			}
			return 0;
		}



		/// <summary>
		/// 获取系统信息
		/// </summary>
		/// <returns></returns>
		public static void GetOsInfo()
		{
			OsInfo["Caption"] = "";
			OsInfo["Manufacturer"] = "";
			OsInfo["OSArchitecture"] = "";
			OsInfo["SerialNumber"] = "";
			OsInfo["Version"] = "";
			GetInfo("Win32_OperatingSystem", OsInfo);
		}

		public static string GetOsStartupTime()
		{
			// Estimates the boot moment the same way as GetOsLaunchTime, in local time with a
			// 24-hour clock, so five past two in the afternoon shows as 14:05:00 in the time part.
			DateTime t = DateTime.Now.AddMilliseconds((double)(-Environment.TickCount64));
			return t.ToString("yyyy-MM-dd HH:mm:ss");   //系统启动时间
		}

		//获取主板信息
		public static void GetMotherboardInfo()
		{
			// Reads the same Win32_ComputerSystem class as GetSystemInfo, into a separate
			// dictionary with its own keys.
			MotherboardInfo["Manufacturer"] = "";
			MotherboardInfo["Model"] = "";//(系统类型) 
			MotherboardInfo["Name"] = "";
			MotherboardInfo["SystemType"] = "";
			GetInfo("Win32_ComputerSystem", MotherboardInfo);
		}

		/// <summary>
		/// 获取网卡配置
		/// </summary>
		/// <returns></returns>
		public static void GetNetowrkAdapterInfo()
		{
			try
			{
				//ROOT\\StandardCimv2 Get-MsftNetAdapter
				var dicProb = new Dictionary<string, object>();
				dicProb["Name"] = "";
				dicProb["DriverProvider"] = "";
				dicProb["Status"] = "";
				dicProb["State"] = "";
				// Virtual is a bool template, and the speeds and InterfaceType are 0UL templates,
				// so they come back as bool and ulong. NetworkAddresses uses a string-array
				// template, so the raw array is stored.
				dicProb["Virtual"] = false;
				dicProb["InterfaceDescription"] = "";
				dicProb["PermanentAddress"] = ""; //MAC地址
				dicProb["MaxSpeed"] = 0UL;
				dicProb["RequestedSpeed"] = 0UL;
				dicProb["InterfaceDescription"] = "";
				dicProb["DriverDescription"] = "";
				dicProb["NetworkAddresses"] = new String[1];//ip地址
				dicProb["Speed"] = 0UL;
				dicProb["InterfaceType"] = 0UL;
				// Lists only adapters that are not virtual and whose State is 2. The cached list
				// is kept when the query fails.
				var ll = SelectInfos("\\\\.\\ROOT\\StandardCimv2", "SELECT * FROM MSFT_NetAdapter WHERE Virtual = False AND State=2", dicProb);
				if(ll != null)
					NetworkAdapterInfo = ll;
			}
			catch (Exception ex)
			{
				
			}
		}

		/// <summary>
		/// 获取网卡的mac地址
		/// </summary>
		/// <returns></returns>
		public static string GetMacAddress()
		{
			try
			{
                var dicProb = new Dictionary<string, object>();
                dicProb["PermanentAddress"] = ""; //MAC地址
				// This query has no State filter, unlike the one in GetNetowrkAdapterInfo, so
				// non-virtual adapters in any state count.
				var ll = SelectInfos("\\\\.\\ROOT\\StandardCimv2", "SELECT * FROM MSFT_NetAdapter WHERE Virtual = False", dicProb);
				if(ll != null && ll.Count>0)
                {
					// Picks the first adapter in query order with a non-blank PermanentAddress. If
					// adapters exist but every address is blank, FirstOrDefault yields null rather
					// than "".
					return ll.Where(o => string.IsNullOrWhiteSpace(o["PermanentAddress"] as string) == false).Select(o => o["PermanentAddress"] as string).FirstOrDefault();
				}
				
			}
			catch (Exception ex)
            {
				LogHelper.Error($"FAILED to get MAC/HWID: {ex.Message}");
            }
			return "";
		}

		/// <summary>
		/// 获取网卡的IP地址
		/// </summary>
		/// <returns></returns>
		public static string GetIPAddress()
		{
			try
			{
				// Returns element 0 of IpAddress for the first configuration, in enumeration
				// order, whose IPEnabled is true, and "" when none is enabled. A null IPEnabled or
				// IpAddress makes the cast or GetValue throw, and the catch then returns "".
				string result = "";
				using ManagementClass managementClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
				using ManagementObjectCollection instances = managementClass.GetInstances();
				foreach (ManagementObject managementObject in instances)
				{
					if ((bool)managementObject["IPEnabled"])
					{
						Array array = (Array)managementObject.Properties["IpAddress"].Value;
						result = array.GetValue(0).ToString();
						return result;
					}
				}
				return result;
			}
			catch
			{
			}
			return "";
		}

		//获取硬盘信息
		public static void GetDiskInfo()
		{
            try
            {

				// Builds a three-level tree: each physical disk dictionary gets a LogicalDisk
				// list, filled by following associator queries from the disk to its partitions and
				// from each partition to its logical disks. Index uses a string template, so the
				// disk index is stored as text.
				var dicProb = new Dictionary<string, object>();
				dicProb["Manufacturer"] = ""; //硬盘厂家
				dicProb["SerialNumber"] = ""; //硬盘序列号
				dicProb["Caption"] = ""; //硬盘Caption
				dicProb["Model"] = ""; //硬盘型号
				dicProb["Status"] = ""; //硬盘状态
				dicProb["DeviceID"] = ""; //盘符
				dicProb["Index"] = ""; //硬盘Index
				dicProb["InterfaceType"] = ""; //硬盘接口类型
				var result = GetInfos("Win32_DiskDrive", dicProb);
				if (result != null)
                {
					foreach (var item in result)
                    {
						var deviceId = item["DeviceID"] as string;
						var dicProb2 = new Dictionary<string, object>();
						dicProb2["DeviceID"] = "";
						dicProb2["Name"] = "";
						dicProb2["Caption"] = ""; //硬盘Caption
						dicProb2["Description"] = "";
						dicProb2["DiskIndex"] = ""; //硬盘Index
						dicProb2["Index"] = ""; //硬盘分区
						// Finds the partitions linked to this disk through
						// Win32_DiskDriveToDiskPartition. The doubled braces produce literal
						// braces in the interpolated string.
						var partitionWql = $"Associators of {{Win32_DiskDrive.DeviceID='{ deviceId }'}} where AssocClass=Win32_DiskDriveToDiskPartition";
						var partitions = SelectInfos(partitionWql, dicProb2);
						item["LogicalDisk"] = new List<Dictionary<string, object>>();
						// SelectInfos returns null on failure; that disk or partition is then kept
						// without the logical disks it could not read.
						foreach (var partition in partitions ?? new List<Dictionary<string, object>>())
						{
							var dicProb3 = new Dictionary<string, object>();
							dicProb3["Name"] = ""; //扇区名称
							dicProb3["VolumeName"] = ""; //卷标名称
							dicProb3["VolumeSerialNumber"] = ""; //卷序列号
							dicProb3["Size"] = 0UL; //磁盘区大小
							dicProb3["DriveType"] = 0UL;
							dicProb3["FreeSpace"] = 0UL;
							var logicalDiskWql = string.Format("Associators of {{Win32_DiskPartition.DeviceID='{0}'}} WHERE AssocClass=Win32_LogicalDiskToPartition", partition["DeviceID"]);
							var logicalDisks = SelectInfos(logicalDiskWql, dicProb3);
							if (logicalDisks == null || logicalDisks.Count == 0)
								continue;
							// A partition with no logical disks adds nothing to the list, and so
							// does a logical disk whose DriveType is not 3. The physical disk is
							// still added, with a list that may be empty.
							foreach (var disk in logicalDisks)
							{
								//本地磁盘
								if (Convert.ToInt32(disk["DriveType"]) != 3)
									continue;
								(item["LogicalDisk"] as List<Dictionary<string, object>>).Add(disk);
							}
						}
						DiskInfo.Add(item);
					}

				}
			}
			catch(Exception ex)
            {
            }

		}

		public static Dictionary<string, int> GetDisksUsedRate()
		{
			// %Dsik Time 偏大
			var result = new Dictionary<string, int>();
			try
            {
				// Reads the formatted PercentDiskTime counter of each physical disk, keyed by
				// instance name. The WHERE clause excludes the _Total instance. A failure on any
				// row, such as a repeated name in Add, stops the loop and returns the entries
				// gathered so far.
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select Name,PercentDiskTime from Win32_PerfFormattedData_PerfDisk_PhysicalDisk WHERE Name != \"_Total\"");
				var moItems = searcher.Get().Cast<ManagementObject>().ToList();
				foreach (ManagementObject item in moItems)
					result.Add(item["Name"].ToString(), Convert.ToInt32(item["PercentDiskTime"]));
			}
			catch
            {
            }
			return result;
		}

		/// <summary>
		/// 获取硬盘总空间单位Byte
		/// </summary>
		/// <returns></returns>
		public static long GetDiskTotalSpace()
		{
			try
			{
				// Sums Size over every logical disk that GetDiskInfo kept. For example, logical
				// disks of 100 GB and 400 GB give 500 GB, in bytes. A disk entry without a
				// LogicalDisk list throws, and the result is then 0.
				var result = DiskInfo.Sum(o =>
				(o["LogicalDisk"] as List<Dictionary<string, object>>).Sum(a => Convert.ToInt64(a["Size"]))
				);
				return result;
			}
			catch { }
			return 0;
		}

		/// <summary>
		/// 获取硬盘空闲空间单位Byte
		/// </summary>
		/// <returns></returns>
		public static long GetDiskTotalFreeSpace()
		{
			try
			{
				// Makes the same walk as GetDiskTotalSpace, summing FreeSpace instead of Size.
				var result = DiskInfo.Sum(o => 
				 (o["LogicalDisk"] as List<Dictionary<string, object>>).Sum(a => Convert.ToInt64(a["FreeSpace"]))
				);
				return result;
			}
			catch {}
			return 0;
		}

		/// <summary>
		/// 获取硬盘使用的总空间单位Byte
		/// </summary>
		/// <returns></returns>
		public static long GetDiskTotalUsedSpace()
		{
			// Each call walks DiskInfo twice, once for each total. A 500 GB total with 200 GB free
			// returns 300 GB, in bytes.
			var total = GetDiskTotalSpace();
			var free = GetDiskTotalFreeSpace();
			var result = total - free;
			return result;
		}

		/// <summary>
		/// 获取硬盘使用率
		/// </summary>
		/// <returns></returns>
		public static string GetDiskTotalUsage()
		{
            // P0 multiplies by 100 and rounds to a whole percentage in the current culture's
            // pattern, so 300 used of 500 gives 0.6, shown as 60 with a percent sign. With no
            // disks the division is 0/0, which is NaN, and the text is the culture's NaN symbol.
            var result = ((double)GetDiskTotalUsedSpace() / (double)GetDiskTotalSpace()).ToString("P0");
            return result ?? "";
		}


		/// <summary>
		/// 获取声卡信息
		/// </summary>
		/// <returns></returns>
		public static void GetSoundDeviceInfo()
		{
			var dicProb = new Dictionary<string, object>();
			dicProb["Caption"] = ""; //外观名称
			dicProb["Name"] = "";//名称
			dicProb["Manufacturer"] = ""; //制造商
			dicProb["ProductName"] = ""; //产品名称
			// All four properties use string templates. The cached list is replaced only when the
			// query succeeds.
			var ll = GetInfos("Win32_SoundDevice", dicProb);
			if (ll != null)
				SoundDeviceInfo = ll;
		}

		/// <summary>
		/// 获取显卡型号
		/// </summary>
		/// <returns></returns>
		public static void GetVideoControllerInfo()
		{
			var dicProb = new Dictionary<string, object>();
			dicProb["Description"] = ""; //描述
			dicProb["Name"] = "";//名称
			dicProb["DriverVersion"] = ""; //驱动程序版本
			dicProb["VideoProcessor"] = ""; //显示芯片
			// AdapterRAM uses a long template, and the resolution and refresh-rate fields use int
			// templates.
			dicProb["AdapterRAM"] = 0L; //显示内存
			dicProb["CurrentBitsPerPixel"] = 0; //显示色彩
			dicProb["CurrentHorizontalResolution"] = 0; //显示分辨率（横向）
			dicProb["CurrentVerticalResolution"] = 0; //显示分辨率（纵向）
			dicProb["CurrentRefreshRate"] = 0; //当前显示器刷新频率
			dicProb["MaxRefreshRate"] = 0; //显示器最大可使用刷新频率
			dicProb["MinRefreshRate"] = 0; //显示器最小可使用刷新频率
			dicProb["AdapterCompatibility"] = ""; //厂商芯片
			dicProb["VideoModeDescription"] = ""; //当前显示模式
			var ll = GetInfos("Win32_VideoController", dicProb);
            if (ll != null)
            {
				// A controller with a blank VideoProcessor, or a horizontal resolution of 0 or
				// less, is skipped. The rest are appended to VideoControllerInfo.
				foreach(var item in ll)
                {
					var videoProcessor = item["VideoProcessor"] as string;
					//没有显卡
					if (string.IsNullOrWhiteSpace(videoProcessor))
						continue;
					//分辨率为0
					int hResolution = Convert.ToInt32(item["CurrentHorizontalResolution"]);
					if (hResolution <=0)
						continue;
					VideoControllerInfo.Add(item);
				}
				
            }


		}

		/// <summary>
		/// 获取显示器信息
		/// </summary>
		/// <returns></returns>
		public static void GetMonitorInfo()
		{
			var dicProb = new Dictionary<string, object>();
			dicProb["Caption"] = ""; //外观名称
			dicProb["Name"] = "";//名称
			dicProb["Description"] = ""; //描述
			dicProb["PixelsPerXLogicalInch"] = 0;
			dicProb["PixelsPerYLogicalInch"] = 0;
			dicProb["ScreenWidth"] = 0; //屏幕宽度
			dicProb["ScreenHeight"] = 0; //屏幕高度
			dicProb["MonitorManufacturer"] = ""; //制造商
			dicProb["PNPDeviceID"] = ""; //硬件标识
			var lstMonitors = GetInfos("Win32_DesktopMonitor", dicProb);
			//获取每台显示器的详细参数
			if (lstMonitors != null)
			{
				foreach (var item in lstMonitors)
				{
					var pnpDeviceID = item["PNPDeviceID"] as string;
					//虚拟显示器或没有显示器
					if (string.IsNullOrWhiteSpace(pnpDeviceID))
						continue;
					// Every key/value pair returned by MonitorHelper.GetMonitorProp is copied into
					// the monitor's dictionary, replacing any WMI value under the same key, before
					// the monitor is appended to MonitorInfo.
					var monitorProp = MonitorHelper.GetMonitorProp(pnpDeviceID);
					foreach (var kv in monitorProp)
						item[kv.Key] = kv.Value;
					MonitorInfo.Add(item);
				}
			}
		}


		public static Dictionary<string, object> GetCurrentMonitorResolution()
		{
			var dicProb = new Dictionary<string, object>();
			dicProb["Caption"] = ""; //外观名称
			dicProb["Name"] = "";//名称
			dicProb["PNPDeviceID"] = ""; //硬件标识
			//获取基础信息
			var lstMonitors = GetInfos("Win32_DesktopMonitor", dicProb);
			// Each monitor with a PNPDeviceID overwrites the same two keys, so the result holds
			// the values from the last pass. It stays empty when the query fails or when no
			// monitor has a PNPDeviceID.
			Dictionary<string, object> curDic = new Dictionary<string, object>();
			if (lstMonitors != null)
			{
				foreach (var item in lstMonitors)
				{
					var pnpDeviceID = item["PNPDeviceID"] as string;
					//虚拟显示器或没有显示器
					if (string.IsNullOrWhiteSpace(pnpDeviceID))
						continue;
					//获取显示器分辨率
					var res = MonitorHelper.GetDesktopResolution();
					curDic["CurrentHorizontalResolution"] = res.Width;
					curDic["CurrentVerticalResolution"] = res.Height;
				}
			}
			return curDic;
		}


		/// <summary>
		/// 获取系统信息
		/// </summary>
		/// <returns></returns>
		public static void GetSystemInfo()
		{
			// NumberOfProcessors uses a string template, so it is stored as text.
			// TotalPhysicalMemory uses a long template.
			SystemInfo["Caption"] = ""; //名称
			SystemInfo["Manufacturer"] = ""; //制造商
			SystemInfo["Name"] = "";//系统名
			SystemInfo["Model"] = "";//系统型号 
			SystemInfo["NumberOfProcessors"] = "";//当前安装的处理器数目 
			SystemInfo["TotalPhysicalMemory"] = 0L;//当前内存
			SystemInfo["UserName"] = "";//用户名
			GetInfo("Win32_ComputerSystem", SystemInfo);
		}

		/// <summary>
		/// 获取当前用户名
		/// </summary>
		/// <returns></returns>
		public static string GetUserName()
		{
			try
			{
				string result = "";
				// Any exception from reading the environment yields "" instead of propagating.
				result = Environment.UserName;
				return result;
			}
			catch
			{
			}
			return "";
		}

		/// <summary>
		/// 获取当前计算机名
		/// </summary>
		/// <returns></returns>
		public static string GetComputerName()
		{
			try
			{
				return Environment.MachineName;
			}
			catch
			{
			}
			return "";
		}

		/// <summary>
		/// Display names for SMBIOSMemoryType codes, used by GetMemoryInfo. A code not listed here
		/// falls back to the entry for 0.
		/// </summary>
		private static Dictionary<int, string> dicMemoryType = new Dictionary<int, string> {
			{ 0 ,"未知"},
			{ 1 ,"其他"},
			{ 2 ,"DRAM"},
			{ 3 ,"同步 DRAM"},
			{ 4 ,"缓存 DRAM"},
			{ 5 ,"EDO"},
			{ 6 ,"EDRAM"},
			{ 7 ,"VRAM"},
			{ 8 ,"SRAM"},
			{ 9 ,"RAM"},
			{ 10 ,"ROM"},
			{ 11 ,"Flash"},
			{ 12 ,"EEPROM"},
			{ 13 ,"FEPROM"},
			{ 14 ,"EPROM"},
			{ 15 ,"CDRAM"},
			{ 16 ,"3DRAM"},
			{ 17 ,"SDRAM"},
			{ 18 ,"SGRAM"},
			{ 19 ,"RDRAM"},
			{ 20 ,"DDR"},
			{ 21 ,"DDR2"},
			{ 22 ,"DDR2 FB-DIMM"},
			{ 23 ,""},
			{ 24 ,"DDR3"},
			{ 25 ,"FBD2"},
			{ 26 ,"DDR4"},
		};

		/// <summary>
		/// 获取内存信息
		/// </summary>
		public static void GetMemoryInfo()
		{
			try
			{
				//字段 描述
				//Capacity 内存容量 bytes byte 转GB
				//ConfiguredClockSpeed 物理内存时钟频率 mhz
				//DeviceLocator 该对象内部 Bank 的 DeviceLocator 属性。 内存卡槽 比如:JEDEC
				//如果没有已知的 Bank 标签，则将 DeviceLocator 用于标记物理设备
				//Manufacturer 制造商 内存品牌 比如:HYNIX 有些是数字
				//Speed 速度 频率
				//SMBIOSMemoryType 内存的类型： DDR等。
				//较新的电脑都是DDR种类，DDR 分成 DDR I、II、III，新增 Form Factor 類別
				//（见DDR内存类型详细对应表，Capacity,MemoryType,MemoryTypeDetail）才代表实体内存元件
				SelectQuery sel = new SelectQuery("select Capacity,ConfiguredClockSpeed," +
				"DeviceLocator,Manufacturer,Speed,SMBIOSMemoryType" +
				" from Win32_PhysicalMemory");
				// The query returns one row per installed memory module, carrying only the six
				// selected properties, and each row gets its own dictionary.
				using (var moc = new ManagementObjectSearcher(sel))
				{
					foreach (ManagementObject mo in moc.Get())
					{
						var dicProb = new Dictionary<string, object>();
						dicProb["Capacity"] = 0L; //内存容量 bytes byte 转GB
						dicProb["ConfiguredClockSpeed"] = 0; //物理内存时钟频率
						dicProb["Manufacturer"] = ""; //制造商 比如:HYNIX 有些是数字
						dicProb["DeviceLocator"] = ""; //内存卡槽 比如:JEDEC
						dicProb["Speed"] = 0; //速度
						dicProb["SMBIOSMemoryType"] = 0; //内存的类型： DDR等 较新的电脑都是DDR种类，DDR
						//分成 DDR I、II、III，新增 Form Factor 類別（见DDR内存类型详细对应表，Capacity,MemoryType,MemoryTypeDetail）
						GetManagementObjectValue(mo, dicProb);
						// Replaces the numeric type code with its name, so code 26 becomes "DDR4",
						// and a code missing from the table, such as 30, becomes the name stored
						// under 0. A type that could not be read keeps its template value 0.
						dicProb["SMBIOSMemoryType"] = dicMemoryType.TryGetValue(Convert.ToInt32(dicProb["SMBIOSMemoryType"]), out var memoryType) ? memoryType : dicMemoryType[0];
						// Appends to the shared list rather than replacing it.
						MemoryInfo.Add(dicProb);
					}
				}
			}
			catch (Exception ex)
            {

            }
		}

		/// <summary>
		/// 获取系统使用的内存用量百分比
		/// </summary>
		/// <returns></returns>
		public static string GetMemoryUsage()
		{
			// Takes the installed capacity from MemoryInfo as the total and the counter's
			// AvailableBytes as free memory. For example, 17179869184 bytes installed with
			// 4294967296 available gives 12884901888 used, which is 75, shown as "75%". Math.Round
			// rounds halves to even, so 62.5 shows as 62.
			long total = GetTotalPhysicalMemory();
			long available = GetMemoryAvailable();

			long used = total - available;

			double usage = ((double)used / (double)total) * 100;
			string result = $"{Math.Round(usage, 0)}%";
			return result;
		}

		/// <summary>
		/// 获取总的物理内存 单位Byte
		/// </summary>
		/// <returns></returns>
		public static long GetTotalPhysicalMemory()
		{
			// Sums Capacity over every module that GetMemoryInfo recorded; the sum is 0 when it
			// has not run.
			var result = MemoryInfo.Sum(o => Convert.ToInt64(o["Capacity"]));
			return result;
		}

		/// <summary>
		/// 获取系统可使用的物理内存 单位Byte
		/// </summary>
		/// <returns></returns>
		public static long GetMemoryAvailable()
		{
			// Reads the first instance of the formatted memory counter class; any failure gives 0.
			return Computer.GetWmiInt64Value("Win32_PerfFormattedData_PerfOS_Memory", "AvailableBytes");
		}

		/// <summary>
		/// 获取系统已使用的物理内存 单位Byte
		/// </summary>
		/// <returns></returns>
		public static long GetMemoryUsed()
		{
			// Uses the same two sources as GetMemoryUsage, returning bytes instead of a
			// percentage.
			long total = GetTotalPhysicalMemory();
			long available = GetMemoryAvailable();

			long result = total - available;
			return result;
		}


		/// <summary>
		/// 有关内存模块的运行速度（MHz）的信息。
		/// 如果速度未知，则属性为0
		/// </summary>
		public static int GetMemoryClockSpeed()
		{
			// Reports the first recorded module only; the clock speeds of other modules are not
			// compared.
			if (MemoryInfo.Count > 0)
				return Convert.ToInt32(MemoryInfo[0]["ConfiguredClockSpeed"]);
			return 0;
		}

		public static void GetBatteryInfo()
		{
			BatteryInfo["Caption"] = ""; //名称
			BatteryInfo["Name"] = "";
			BatteryInfo["SystemName"] = "";
			BatteryInfo["Description"] = "";
			BatteryInfo["DesignCapacity"] = 0;
			BatteryInfo["DesignVoltage"] = 0;
			BatteryInfo["FullChargeCapacity"] = 0;
			BatteryInfo["MaxRechargeTime"] = 0;
			BatteryInfo["TimeOnBattery"] = 0;
			BatteryInfo["TimeToFullCharge"] = 0;
			// On a machine with no portable battery the class has no instances, so every key keeps
			// the default just set.
			GetInfo("Win32_PortableBattery", BatteryInfo);
		}
	}
}
