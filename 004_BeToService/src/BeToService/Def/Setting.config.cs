using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace BeToService.Def
{
    public partial class Setting
    {
        private static Setting _instance;

        private Dictionary<string, object> _cachedProps = new Dictionary<string, object>();
        private Dictionary<string, object> _listProps = new Dictionary<string, object>();
        private string _cfgFile;

        /// <summary>
        /// An empty cfg means config.json in the folder of this library.
        /// </summary>
        private Setting(string cfg)
        {
            _cfgFile = string.IsNullOrEmpty(cfg) ? Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "config.json") : cfg;
        }

        private void Init()
        {
            this.ReadFromConfigFile(_cfgFile);
        }

        #region config-file
        /// <summary>
        /// The props in memory are replaced by those of cfg, and SaveConfig writes to cfg from now
        /// on. A missing file gives no props.
        /// </summary>
        private void ReadFromConfigFile(string cfg)
        {
            _cfgFile = cfg;
            _listProps = ReadProps(cfg);
        }

        private void WriteToConfigFile()
        {
            File.WriteAllText(_cfgFile, JsonConvert.SerializeObject(_listProps, Formatting.Indented));
        }

        /// <summary>
        /// Reads prop from the file, not from the props in memory; null when either is missing.
        /// </summary>
        private object GetProperty(string prop)
        {
            return ReadProps(_cfgFile).GetValueOrDefault(prop);
        }

        private static Dictionary<string, object> ReadProps(string cfg)
        {
            if (!File.Exists(cfg))
            {
                return new Dictionary<string, object>();
            }

            return JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(cfg));
        }
        #endregion
    }
}
