using BeToService;
using BeToService.Def;
using BeToService.Model;
using BeToService.Mqtt;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Resources;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using static BeToScreen.ScrSdkWrapper;
using static BeToService.Model.BeToMatchedStreamInfo;

namespace BeToScreen
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Screen SDK
        public Dictionary<string, BeToMatchedStreamInfo> allTask { get; set; }
        public Dictionary<string, TaskInfo> allTask2Action { get; set; }
        /// <summary>
        /// Reads and writes pass through to MqttDev.FuncDev. The getter returns null while there is
        /// no function device, and the setter then drops the value.
        /// </summary>
        public List<BeToMatchedStreamInfo> matchedStreams
        {
            get
            {
                if (MqttDev.FuncDev != null)
                {
                    return MqttDev.FuncDev.matchedStreams;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (MqttDev.FuncDev != null)
                {
                    MqttDev.FuncDev.matchedStreams = value;
                }
            }
        }
        public static MqttDevice MqttDev { get; }
        public static int MqttPort { get; }
        public static bool EnableDragWindow { get; }

        public static String ClientId { get; }

        /// <summary>
        /// A field holds the delegate passed to native code, so the garbage collector does not
        /// collect it while the SDK may still call it.
        /// </summary>
        public EVENT_CALLBACK evtCallback;

        public static System.Resources.ResourceManager resMgr;

        #endregion
    }
}
