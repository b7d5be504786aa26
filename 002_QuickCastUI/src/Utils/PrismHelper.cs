/*
 * Holds one static Prism container provider that any code can read or assign.
 */
namespace QuickCastUI.Utils
{
    /// <summary>
    /// 全局Prism管理
    /// </summary>
    public class PrismHelper
    {
        public static Prism.Ioc.IContainerProvider Container;

    }
}
