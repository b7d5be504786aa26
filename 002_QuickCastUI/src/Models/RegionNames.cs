/*
 * Static string fields naming the main region and the cast and transfer pages.
 */
namespace QuickCastUI.Models
{
    public class RegionNames
    {
        public static string MainRegion = "MainRegion";
    }

    public class PageUri
    {
        public static string CastPage = "CastPage";
        public static string TransferPage = "TransferPage";
    }
}
