/*
 * Setting is a process-wide singleton: getInstance builds it once, runs Init, and every static
 * helper goes through that one instance. Values come from three places. Folder paths come from
 * environment variables, which the native library expands, with fixed fallbacks. Typed getters
 * read the in-memory _listProps dictionary, or go through GetProperty when fromFile is true. A
 * separate _cachedProps dictionary stores values the caller computes once and looks up again by
 * key.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

namespace BeToService.Def
{
    public partial class Setting
    {
        public const string APP_EXE_NAME = "BeToService";

        public const string COMPANY = "Evritra";
        public const string PRODUCT = "BeTo";
        public const string SUB_PRODUCT = "BeTo Service";
        public const string EXE_GUID = "2AEE8CBA-7B15-4225-A3DA-25D17BA0623A";
        public const string DB_NAME = "beto.db";

        /// <summary>
        /// Imported from the native library next to the assembly. CharSet.Unicode makes the
        /// StringBuilder a wide-char buffer, and len gives its capacity. A false return means the
        /// expansion failed, and both folder getters then use their fixed fallback.
        /// </summary>
        [DllImport("SharedData.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, EntryPoint = "ExpandSysEnvsByName")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
        public static extern bool ExpandSysEnvsByName(string envsName, System.Text.StringBuilder envsPath, int len);

        /// <summary>
        /// Reads "ServerUrl" through the config-file path on every access rather than from
        /// _listProps. If no instance exists yet, it also creates the singleton with an empty cfg.
        /// </summary>
        public static string UrlPatch => getInstance().GetStringFromConfigFile("ServerUrl");

        /// <summary>
        /// AppFolder is evaluated on each access, so the native expansion runs every time. For
        /// example, an AppFolder of C:\x\ gives C:\x\etc\ followed by DB_NAME.
        /// </summary>
        public static string LocalDB => Path.Combine(AppFolder, "etc", DB_NAME);
        /// <summary>
        /// Asks the native library to expand %BETO_HOME% into a 256-char buffer; falls back to a
        /// fixed path when expansion fails or the library can't be called.
        /// </summary>
        public static string AppFolder
        {
            get
            {
                try
                {
                    var sb = new System.Text.StringBuilder(256);
                    if (!ExpandSysEnvsByName(@"%BETO_HOME%", sb, 256))
                    {
                        return @"C:\appdata\local\BeTo\Service\";
                    }

                    return sb.ToString();
                }
                catch (Exception ex)
                {
                    return @"C:\appdata\local\BeTo\Service\";
                }
            }
        }

        /// <summary>
        /// Uses the same scheme as AppFolder, but with the temp variable and its own fallback
        /// directory.
        /// </summary>
        public static string AppTempFolder
        {
            get
            {
                try
                {
                    var sb = new System.Text.StringBuilder(256);
                    if (!ExpandSysEnvsByName(@"%BETO_TEMP%", sb, 256))
                    {
                        return @"C:\appdata\local\BeTo\Temp\";
                    }
                    return sb.ToString();
                }
                catch (Exception ex)
                {
                    return @"C:\appdata\local\BeTo\Temp\";
                }
            }
        }

        #region cache-properties
        /// <summary>
        /// Add is insert-only and goes through the dictionary's Add on a duplicate key. UpdateCache
        /// is the path that overwrites.
        /// </summary>
        public static void Add(string key, object value)
        {
            Setting.getInstance()._cachedProps.Add(key, value);
        }

        /// <summary>
        /// A missing key returns default(T), which is 0 for int and null for reference types. The
        /// unboxing cast needs the exact stored type: a boxed int read as long throws
        /// InvalidCastException.
        /// </summary>
        public static T Get<T>(string key)
        {
            if (Setting.getInstance()._cachedProps.TryGetValue(key, out var cached))
            {
                return (T)cached;
            }

            return default;
        }

        /// <summary>
        /// func runs only on a cache miss, and its result is stored under key. Every later call
        /// returns that stored value, even if func would now produce something else.
        /// </summary>
        public static T GetCache<T>(string key, Func<T> func)
        {
            if (Setting.getInstance()._cachedProps.TryGetValue(key, out var cached))
            {
                return (T)cached;
            }

            var val = func();
            Setting.getInstance()._cachedProps.Add(key, val);

            return val;
        }

        /// <summary>
        /// The indexer inserts when key is absent and replaces the value when it is present.
        /// </summary>
        public static void UpdateCache(string key, object value)
        {
            Setting.getInstance()._cachedProps[key] = value;
        }
        #endregion

        #region getInstance
        /// <summary>
        /// cfg is used only by the call that creates the instance, and Init runs once right after
        /// construction. Later calls ignore their cfg argument.
        /// </summary>
        public static Setting getInstance(string cfg = "")
        {
            if (_instance == null)
            {
                _instance = new Setting(cfg);
                _instance.Init();
            }

            return _instance;
        }


        public void LoadConfig(string cfg)
        {
            this.ReadFromConfigFile(cfg);
        }

        public void SaveConfig()
        {
            this.WriteToConfigFile();
        }
        #endregion

        #region get-props
        /// <summary>
        /// With fromFile false, a key missing from _listProps returns null. With fromFile true, the
        /// lookup is delegated entirely to GetProperty.
        /// </summary>
        public object GetValue(string prop, bool fromFile = false)
        {
            if (fromFile == false)
            {
                return this._listProps.TryGetValue(prop, out var val) ? val : null;
            }

            return this.GetProperty(prop);
        }

        /// <summary>
        /// A direct cast: null passes through, and any non-string value throws
        /// InvalidCastException.
        /// </summary>
        public string GetString(string prop)
        {
            return (string)this.GetValue(prop);
        }

        public string GetStringFromConfigFile(string prop)
        {
            return (string)this.GetValue(prop, true);
        }

        /// <summary>
        /// A missing key returns defaultValue. Otherwise Convert.ToInt32 is used, so "42" gives 42
        /// and a double 3.6 rounds to 4.
        /// </summary>
        public int GetInt(string prop, int defaultValue = 0)
        {
            var val = this.GetValue(prop);
            if (val == null)
            {
                return defaultValue;
            }

            return Convert.ToInt32(val);
        }

        public int GetIntFromConfigFile(string prop, int defaultValue = 0)
        {
            var val = this.GetValue(prop, true);
            if (val == null)
            {
                return defaultValue;
            }

            return Convert.ToInt32(val);
        }

        /// <summary>
        /// Unlike the other getters there is no default: a missing key yields null, and unboxing
        /// null throws NullReferenceException.
        /// </summary>
        public bool GetBoolean(string prop)
        {
            return (bool)this.GetValue(prop);
        }

        /// <summary>
        /// Convert.ToBoolean accepts "true"/"False" strings and numbers, where any nonzero number
        /// gives true.
        /// </summary>
        public bool GetBooleanFromConfigFile(string prop, bool defaultValue = false)
        {
            var val = this.GetValue(prop, true);
            if (val == null)
            {
                return defaultValue;
            }

            return Convert.ToBoolean(val);
        }
        #endregion

        #region set-props
        /// <summary>
        /// Adds or overwrites the in-memory value that GetValue reads when fromFile is false.
        /// </summary>
        public void SetValue(string prop, object val)
        {
            this._listProps[prop] = val;
        }
        #endregion
    }
}
