using BeToScreen;
using BeToService.Mqtt;
using GZipNetClient;
using Xunit;

namespace Tests.BeToScreen
{
    public class LanguageTests
    {
        private static void ExecEntrust(MainWindow w, string entrustType)
        {
            w.OnCommand("exec_entrust", GZipHelper.Compress(new BeToExecEntrustMsg { entrustType = entrustType }.ToJson()));
        }

        [Fact]
        public void ReloadLanguageTakesTheStoredLanguageElseTheDefault()
        {
            var w = BusTests.Window();

            MainWindow.CurrentLangure = "zh-CN";
            ExecEntrust(w, "ReloadLanguage");
            Assert.Equal("取消", MainWindow.GetString("Cancel"));

            // No string resources for this language: the default language's are used.
            MainWindow.CurrentLangure = "fr-FR";
            ExecEntrust(w, "ReloadLanguage");
            Assert.Equal("The screen is already being cast. Cast it again?", MainWindow.GetString("ReCastMsg"));
        }
    }
}
