/*
 * Two UI language codes; numbering starts at 1, so default 0 names neither.
 */
using Prism.Common;
using Prism.Mvvm;

namespace QuickCastUI.Localization
{
    public enum LanguageEnum
    {
        zh_cn = 1,
        en_us = 2

    }
}
