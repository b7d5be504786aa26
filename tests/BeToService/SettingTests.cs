/*
 * Checks the Setting singleton against a JSON config file written to a fresh temp folder for each
 * test: typed reads of keys, defaults for absent keys, SaveConfig writing values back, and the
 * FromConfigFile readers that reread the file instead of the values held in memory. The
 * constructor makes the folder and file for each test, and Dispose deletes the folder with its
 * contents.
 */
using System;
using System.IO;
using BeToService.Def;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.BeToService
{
    public class SettingTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "BeToServiceSetting_" + Guid.NewGuid().ToString("N"));
        readonly string cfg;
        readonly Setting setting;

        public SettingTests()
        {
            Directory.CreateDirectory(folder);
            cfg = Path.Combine(folder, "config.json");
            File.WriteAllText(cfg, "{\"ServiceMqttPort\":30123,\"CurrentLanguage\":\"zh-CN\",\"AutoStart\":true}");
            // LoadConfig is called with the same path after getInstance, so the values the asserts
            // expect are the ones in this test's file.
            setting = Setting.getInstance(cfg);
            setting.LoadConfig(cfg);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ReadsAndWritesItsConfigFile()
        {
            Assert.Equal(30123, setting.GetInt(Constant.BETO_SERVICE_MQTT_PORT));
            Assert.Equal("zh-CN", setting.GetString(Constant.CURRENTLANGUAGE));
            Assert.True(setting.GetBoolean(Constant.BETO_AUTO_START));

            // This key is not in the file; the CurrentLanguage check below shows that keys loaded
            // earlier are saved along with the new one.
            setting.SetValue(Constant.BETO_CFG_LOCAL_MQTT_PORT, 30456);
            setting.SaveConfig();

            var saved = JObject.Parse(File.ReadAllText(cfg));
            Assert.Equal(30456, (int)saved[Constant.BETO_CFG_LOCAL_MQTT_PORT]);
            Assert.Equal("zh-CN", (string)saved[Constant.CURRENTLANGUAGE]);
        }

        [Fact]
        public void MissingKeysGiveTheDefault()
        {
            Assert.Equal(7, setting.GetInt("NoSuchKey", 7));
            Assert.Null(setting.GetString("NoSuchKey"));
            Assert.Equal(8, setting.GetIntFromConfigFile("NoSuchKey", 8));
        }

        [Fact]
        public void FromConfigFileReadsTheFileNotTheValuesInMemory()
        {
            setting.SetValue(Constant.CURRENTLANGUAGE, "en-US");
            File.WriteAllText(cfg, "{\"CurrentLanguage\":\"de-DE\",\"ServerUrl\":\"http://127.0.0.1:8080/patch\"}");

            Assert.Equal("de-DE", setting.GetStringFromConfigFile(Constant.CURRENTLANGUAGE));
            Assert.Equal("en-US", setting.GetString(Constant.CURRENTLANGUAGE));
            // Reading the file also sets the static UrlPatch from its ServerUrl key, as this
            // assert requires.
            Assert.Equal("http://127.0.0.1:8080/patch", Setting.UrlPatch);
        }
    }
}
