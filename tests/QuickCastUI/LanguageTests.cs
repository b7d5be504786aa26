/*
 * Switches LanguageT's singleton between two languages and checks the culture name and one
 * resource string for each. The two switches raise two PropertyChanged events in all, both for
 * "Item[]", which is the name WPF bindings watch to refresh indexer lookups.
 */
using System.Collections.Generic;
using QuickCastUI.Localization;
using Xunit;

namespace Tests.QuickCastUI
{
    public class LanguageTests
    {
        [Fact]
        public void SwitchingTheLanguageChangesTheViewsTexts()
        {
            var changed = new List<string>();
            LanguageT.Instance.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            LanguageT.Instance.SetCurrentLanguageResource(LanguageEnum.zh_cn);
            Assert.Equal("zh-CN", LanguageT.Instance.CurrentLanguage);
            Assert.Equal("查找大屏", LanguageT.Instance["FindScreen"]);

            LanguageT.Instance.SetCurrentLanguageResource(LanguageEnum.en_us);
            Assert.Equal("en-US", LanguageT.Instance.CurrentLanguage);
            Assert.Equal("Find a display", LanguageT.Instance["FindScreen"]);
            Assert.Equal(new[] { "Item[]", "Item[]" }, changed);
        }
    }
}
