using System.Windows;

namespace QuickCastUI.Views
{
    /// <summary>
    /// UpdateDlg.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateDlg : Window
    {
        /// <summary>
        /// 升级服务地址，每次从配置文件读取
        /// </summary>
        public static string UrlPatch => ZenleZo.Model.Setting.Instance.GetValue("ServerUrl", true) as string;

        public UpdateDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 升级服务的应答，code 为 0 表示没有新版本
        /// </summary>
        public class SvrHttpRes
        {
            public int code;
        }
    }
}
