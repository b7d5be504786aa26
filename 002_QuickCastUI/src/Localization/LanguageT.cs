/*
 * Each lookup reads the language code from Setting afresh and builds a CultureInfo from it, so
 * SetCurrentLanguageResource only has to store the new code and raise a change for every indexer
 * binding to re-read its string.
 */
using System.Globalization;
using System.Resources;
using Prism.Mvvm;
using ZenleZo.Model;
using ZenleZo.Tools.Models;

namespace QuickCastUI.Localization
{
    /// <summary>
    /// 界面语言：当前语言保存在设置中，字符串取自该语言的资源（LanguageT.resx 为中文，LanguageT.en-US.resx 为英文），
    /// 资源中没有的键原样返回；界面以索引器 [键] 绑定，切换语言时随之更新
    /// </summary>
    public class LanguageT : BindableBase
    {
        public static LanguageT Instance { get; } = new LanguageT();

        readonly ResourceManager mResourceManager = new ResourceManager(typeof(LanguageT));

        /// <summary>
        /// 当前语言代码，如 "zh-CN"、"en-US"
        /// </summary>
        public string CurrentLanguage
        {
            get
            {
                string language = Setting.Instance.GetString(Constant.CURRENTLANGUAGE);
                return string.IsNullOrEmpty(language) ? Constant.DEFAULTLANGUARE : language;
            }
        }

        public void SetCurrentLanguageResource(LanguageEnum language)
        {
            // Every value other than zh_cn is stored as "en-US".
            Setting.Instance.SetValue(Constant.CURRENTLANGUAGE, language == LanguageEnum.zh_cn ? "zh-CN" : "en-US");
            // "Item[]" is the name WPF watches for indexer bindings; without it, strings already
            // on screen would keep the old language.
            RaisePropertyChanged("Item[]");
        }

        public string this[string key] => GetString(key);

        public string GetString(string key)
        {
            return mResourceManager.GetString(key, new CultureInfo(CurrentLanguage)) ?? key;
        }
    }
}
