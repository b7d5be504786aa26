/*
 * Stores application settings as a JSON dictionary in a file under the per-user app folder. The
 * singleton Instance loads config.json on first use, and typed getters read from the in-memory
 * dictionary. Every SetValue writes the whole dictionary back to disk. The static properties wrap
 * these calls for specific keys. Most failures, from a missing file to an unconvertible value, are
 * swallowed and turn into defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using ZenleZo.Tools.Utils;

namespace ZenleZo.Model
{
    public class SettingName
    {
        public const String IsNotFirstLaunch = "NotFirstLaunch";
    }

    public class Setting
    {
        public const string  APP_EXE_NAME = "QuickCastUI";
        public const string  COMPANY = "Evritra";
        public const string  PRODUCT = "QuickCast";
        public const string  SUB_PRODUCT = "Quick Cast UI";
        public const string  EXE_GUID = "B608FEA8-F0BE-4FA3-8E9A-A8509D510121";

        /// <summary>
        /// Resolves to LocalApplicationData\Evritra\QuickCast and creates the folder on first
        /// access, so later file reads and writes do not fail on a missing directory.
        /// </summary>
        public static string AppFolder
        {
            get
            {
                string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string dir = Path.Combine(appDataPath, Setting.COMPANY, Setting.PRODUCT);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                return dir;
            }
        }

        /// <summary>
        /// Created lazily by Instance; its construction reads the config file.
        /// </summary>
        static Setting mInstance;

        public static Setting Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new Setting();

                return mInstance;
            }
        }

        /// <summary>
        /// Stored as an int, and reads default to 0, including on any read failure.
        /// </summary>
        public static int IsNotFirstLaunch
        {
            get
            {
                try
                {
                    return Instance.GetInt(SettingName.IsNotFirstLaunch, 0);
                }
                catch
                {

                }

                return 0;
            }
            set
            {
                Instance.SetValue(SettingName.IsNotFirstLaunch, value);
            }
        }

        public static string ClientId
        {
            get
            {
                // Differs per process: the executable-name constant, an underscore and the process
                // id, so process 4120 gives a value ending in _4120.
                return $"{APP_EXE_NAME}_{Process.GetCurrentProcess().Id}";
            }
        }
        public static DateTime? FirstLunchTime
        {
            get
            {
                try
                {
                    // Stored as a yyyyMMddHHmmss string; an empty, missing or unparsable value
                    // reads as null.
                    var str = Instance.GetString("FirstLunchTime");
                    if (string.IsNullOrWhiteSpace(str))
                        return null;

                    return DateTime.ParseExact(str, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                }
                catch
                {

                }

                return null;
            }
            set
            {
                // Assigning null stores a null value, which reads back as null.
                Instance.SetValue("FirstLunchTime", value?.ToString("yyyyMMddHHmmss"));
            }
        }

        public static int Port
        {
            // Write-only: there is no getter, so the value is read back through GetInt with the
            // key local_mqtt_port.
            set
            {
                Instance.SetValue("local_mqtt_port", value);
            }
        }

        /// <summary>
        /// In-memory copy of the file. All getters read from here, and only LoadConfig replaces it.
        /// </summary>
        Dictionary<string, Object> Config = new Dictionary<string, object>();

        /// <summary>
        /// File name relative to AppFolder. LoadConfig sets it, and SaveConfig writes back to the
        /// same file.
        /// </summary>
        string mConfigFilePath = "";

        string DEFAULT_CONFIG = "config.json";
        private Setting()
        {
            //默认设置
            LoadConfig();

        }

        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="configFileName"></param>
        public void LoadConfig(string configFileName = null)
        {
            try
            {
                // A null or blank name falls back to config.json.
                if (string.IsNullOrWhiteSpace(configFileName))
                    mConfigFilePath = DEFAULT_CONFIG;
                else
                    mConfigFilePath = configFileName;

                var config = Path.Combine(AppFolder, this.mConfigFilePath);
                //跟踪日志

                Trace.WriteLine(Process.GetCurrentProcess().ProcessName + ": LoadConfig @ " + config);

                // A missing file leaves Config unchanged, so the first run starts from an empty
                // dictionary and SaveConfig later creates the file.
                if (!File.Exists(config))
                    return;

                var jsonStr = File.ReadAllText(config);
                // The parsed dictionary replaces the old one entirely. A read or parse failure is
                // swallowed and keeps the previous values.
                Config = JsonHelper.Json2ObjectDictionary(jsonStr);

            }
            catch (Exception)
            {
            }
        }

        public void SaveConfig()
        {
            try
            {
                string jsonStr = JsonHelper.ToJson(Config);
                var config = Path.Combine(AppFolder, this.mConfigFilePath);
                //跟踪日志
                Trace.WriteLine(Process.GetCurrentProcess().ProcessName +  ": SaveConfig @ " + config);
                // Overwrites the whole file. Write errors are swallowed, so the in-memory value
                // stays set even when saving fails.
                File.WriteAllText(config, jsonStr);
            }
            catch (Exception)
            {
            }
        }

        public Object GetValue(String prop, bool fromFile = false)
        {

            try
            {
                // With fromFile set, the same file is re-read first, so changes made to it outside
                // this instance are picked up.
                if (fromFile)
                    LoadConfig(mConfigFilePath);

                //跟踪日志
                Trace.WriteLine($"{Process.GetCurrentProcess().ProcessName}: Get {prop} @ {mConfigFilePath} @ Value= {Config[prop]}");

                if (Config.ContainsKey(prop))
                    return Config[prop];
            }
            catch
            {

            }

            return null;
        }

        public String GetString(String prop)
        {
            try
            {
                //跟踪日志
                Trace.WriteLine(Process.GetCurrentProcess().ProcessName + ": Get " + prop + " @ " + this.mConfigFilePath);

                // A missing key gives an empty string, but a present non-string value gives null
                // from the as cast.
                if (Config.ContainsKey(prop))
                    return Config[prop] as String;
            }
            catch
            {

            }

            return "";
        }

        public int GetInt(String prop, int defaultValue = 0)
        {

            try
            {
                //跟踪日志
                Trace.WriteLine(Process.GetCurrentProcess().ProcessName + ": Get " + prop + " @ " + this.mConfigFilePath);

                // Convert.ToInt32 accepts numeric values and numeric strings; anything it rejects
                // falls back to defaultValue.
                if (Config.ContainsKey(prop))
                    return Convert.ToInt32(Config[prop]);
            }
            catch
            {

            }

            return defaultValue;
        }

        public bool GetBoolean(String prop, bool defaultValue = false)
        {

            try
            {
                //跟踪日志
                Trace.WriteLine(Process.GetCurrentProcess().ProcessName + ": Get " + prop + " @ " + this.mConfigFilePath);

                // True only when the value converts to exactly 1: 1 or "1" give true, and 2 gives
                // false. Text like "true" fails conversion and returns defaultValue.
                if (Config.ContainsKey(prop))
                    return Convert.ToInt32(Config[prop]) == 1;
            }
            catch
            {

            }

            return defaultValue;
        }

        public void SetValue(string prop, Object val)
        {
            // With a null dictionary the value is neither stored nor saved.
            if (Config == null)
                return;
            Config[prop] = val;
            // Every set rewrites the file, so many sets in a row mean as many full writes.
            this.SaveConfig();
        }

    }


}
