/*
 * Checks that Setting values go to config.json in the app folder and come back through LoadConfig,
 * that a truncated or deleted file leaves the values in memory, and that a FirstLunchTime in
 * another format reads as null. The tests share static Setting state, so finally blocks put back
 * the port, the file or FirstLunchTime.
 */
using System;
using System.IO;
using global::ZenleZo.Model;
using Xunit;

namespace Tests.ZenleZo
{
    [Collection("ZenleZo")]
    public class SettingTests
    {
        private static string ConfigFile => Path.Combine(Setting.AppFolder, "config.json");

        [Fact]
        public void SettingsAreKeptInConfigJson()
        {
            try
            {
                Setting.IsNotFirstLaunch = 1;
                Setting.FirstLunchTime = new DateTime(2024, 1, 31, 23, 59, 59);
                Setting.Port = 31234;
                Setting.Instance.SetValue("RoomName", "Room 7");

                Setting.Instance.LoadConfig();
                Assert.Equal(1, Setting.IsNotFirstLaunch);
                Assert.Equal(new DateTime(2024, 1, 31, 23, 59, 59), Setting.FirstLunchTime);
                // The Port property is read back here under the local_mqtt_port key.
                Assert.Equal(31234, Setting.Instance.GetInt("local_mqtt_port"));
                Assert.Equal("Room 7", Setting.Instance.GetString("RoomName"));
                // The time is stored as plain digits with no separators: 2024-01-31 23:59:59
                // becomes 20240131235959.
                Assert.Contains("\"FirstLunchTime\":\"20240131235959\"", File.ReadAllText(ConfigFile));
            }
            finally
            {
                // InitedPort is the port that Services had at start-up in ZenleZoOnLinux.
                Setting.Port = ZenleZoOnLinux.InitedPort;
            }
        }

        [Fact]
        public void BrokenOrMissingFileKeepsTheSettingsInMemory()
        {
            Setting.IsNotFirstLaunch = 1;
            try
            {
                // The JSON ends after a colon with no value, so it cannot be parsed.
                File.WriteAllText(ConfigFile, "{ \"NotFirstLaunch\": ");
                Setting.Instance.LoadConfig();
                Assert.Equal(1, Setting.IsNotFirstLaunch);

                File.Delete(ConfigFile);
                Setting.Instance.LoadConfig();
                Assert.Equal(1, Setting.IsNotFirstLaunch);
            }
            finally
            {
                // Writes the settings in memory back out, so the file exists again after the
                // deletion above.
                Setting.Instance.SaveConfig();
            }
        }

        [Fact]
        public void FirstLaunchTimeInAnotherFormatReadsAsUnset()
        {
            var saved = Setting.FirstLunchTime;
            try
            {
                Setting.Instance.SetValue("FirstLunchTime", "2024-01-31 23:59:59");
                // Only the plain-digit form shown in the first test reads back, so this dashed
                // form gives null.
                Assert.Null(Setting.FirstLunchTime);
            }
            finally
            {
                Setting.FirstLunchTime = saved;
            }
        }
    }
}
