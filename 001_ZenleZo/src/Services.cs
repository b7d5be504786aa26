/*
 * Builds a description of the local PC, keeps a device registry up to date from Bluetooth LE scan
 * events, and re-raises those changes as its own events. Init fills the static LocalDevice on a
 * background task, then subscribes to BleWatcher and BlePublisher and starts both. When Bluetooth
 * is reported off, both are stopped and a 10-second watchdog timer polls the radio state,
 * restarting them once it is on again. Uninit detaches the handlers and stops the timer, the
 * publisher and the watcher, in that order. Topics only holds topic path constants.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Windows.Devices.Radios;
using ZenleZo.Bluetooth;
using ZenleZo.Model;
using ZenleZo.Tools.Utils;
using ZenleZo.Utils;

namespace ZenleZo
{
    /// <summary>
    /// String constants naming message topics; the Services class below does not read any of them
    /// itself.
    /// </summary>
    public class Topics
    {
        /// <summary>
        /// 投屏管理topic
        /// </summary>
        public const string TOPIC_BETO = "/beto/1.0";
        /// <summary>
        /// 投屏管理topic返回值匹配
        /// </summary>
        public const string TOPIC_BETO_RES = "/beto/1.0/res";
        /// <summary>
        /// 投屏管理心跳topic
        /// </summary>
        public const string TOPIC_BETO_PULSE = "/beto/1.0/pause";
        /// <summary>
        /// 全体静音指令
        /// </summary>
        public const string TOPIC_BETO_CTRL_ALLMUTE = "/beto/1.0/ctrl/allmute";
        /// <summary>
        /// 发现设备（PC本地）
        /// </summary>
        public const string TOPIC_BETO_PHYSICAL_DEVICE_FOUND = "/beto/1.0/physical_device/scan/physical_device_found_PC";
        /// <summary>
        /// 设备掉线（PC本地）
        /// </summary>
        public const string TOPIC_BETO_PHYSICAL_DEVICE_LEAVE = "/beto/1.0/physical_device/scan/physical_device_lost_PC";
        /// <summary>
        /// 发布本地设备信息（PC本地）
        /// </summary>
        public const string TOPIC_BETO_PUBLISH_PHYSICAL_DEVICE_ALL = "/beto/1.0/physical_device/publish/physical_device_all";
        /// <summary>
        /// 本地设备信息请求
        /// </summary>
        public const string TOPIC_BETO_LOCAL_PHYSICAL_DEVICE_INFO = "/beto/1.0/physical_device/scan/local_device_info";
        /// <summary>
        /// 远程设备信息请求
        /// </summary>
        public const string TOPIC_BETO_REMOTE_PHYSICAL_DEVICE_INFO = "/beto/1.0/physical_device/scan/remote_device_info";
        /// <summary>
        /// 设备属性变化（PC本地）
        /// </summary>
        public const string TOPIC_BETO_PHYSICAL_DEVICE_PROP_CHANGED = "/beto/1.0/physical_device/prop_changed";
        /// <summary>
        /// BLE客户端注册
        /// </summary>
        public const string TOPIC_BETO_REGISTER_APP = "/beto/1.0/app/register";
        /// <summary>
        /// BLE客户端注销
        /// </summary>
        public const string TOPIC_BETO_UNREGISTER_APP = "/beto/1.0/app/unregister";
        /// <summary>
        /// 退出遥控程序
        /// </summary>
        public const string TOPIC_BETO_EXIT_APP = "/beto/1.0/app/exit";
        /// <summary>
        /// （遥控）期望功能设备广播自身信息
        /// 
        /// </summary>
        public const string TOPIC_BETO_REGISTER_FUNCTION_DEVICE = "/beto/1.0/function_device/streaming/register";
        /// <summary>
        /// （遥控）期望功能设备停止广播自身信息
        /// 
        /// </summary>
        public const string TOPIC_BETO_UNREGISTER_FUNCTION_DEVICE = "/beto/1.0/function_device/streaming/unregister";
        /// <summary>
        /// 遥控客户端请求本地所有物理设备
        /// </summary>
        public const string TOPIC_BETO_REQUEST_PHYSICAL_DEVICE_ALL = "/beto/1.0/physical_device/request/physical_device_all";
        /// <summary>
        /// 设备属性变化（遥控）
        /// </summary>
        public const string TOPIC_BETO_FUNCTION_DEVICE_PROP_CHANGED = "/beto/1.0/function_device/prop_changed";
        /// <summary>
        /// （同步）功能设备业务处理状态
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_STATUS = "/beto/1.0/function_device/status/announce";
        /// <summary>
        /// （异步）功能设备业务处理状态
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_STATUS_CHANGE = "/beto/1.0/function_device/status_change/announce";
        /// <summary>
        /// （事件）环绕组件可用事件
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_AVAILABLE_SURROUND = "/beto/1.0/function_device/streaming/available_surround";
        /// <summary>
        /// 核心服务请求功能设备扫码信息
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_FUNCTION_SCAN_REQUEST_INFO = "/beto/1.0/function_device/scan/request_info";
        /// <summary>
        /// 初始化(开始)投屏任务
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_INIT_TASK = "/beto/1.0/function_device/streaming/init_task";
        /// <summary>
        /// 初始化(开始)投屏任务执行结果返回
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_INIT_TASK_RES = "/beto/1.0/function_device/streaming/res/init_task";
        /// <summary>
        /// （通知）环绕组件准备资源
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_TASK_READY = "/beto/1.0/function_device/streaming/task_ready";
        /// <summary>
        /// 开始投屏请求
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_START = "/beto/1.0/function_device/streaming/start";
        /// <summary>
        /// 结束投屏请求
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_STOP = "/beto/1.0/function_device/streaming/stop";
        /// <summary>
        /// 反初始化（结束）投屏任务
        /// </summary>
        public const string TOPIC_BETO_FUNDEV_UNINIT_TASK = "/beto/1.0/function_device/streaming/uninit_task";
        /// <summary>
        /// 托盘气泡提示
        /// </summary>
        public const string TOPIC_BETO_TRAY_TOAST = "/beto/1.0/tray/toast";
        /// <summary>
        /// 设置BeTo开机自启动
        /// </summary>
        public const string TOPIC_BETO_AUTOSTARTBETO = "/beto/1.0/service/auto_start";
        /// <summary>
        /// 以命令行方式执行委托
        /// </summary>
        public const string TOPIC_BETO_EXEC_ENTRUST = "/beto/1.0/service/exec_entrust";
        /// <summary>
        /// 遥控设备状态
        /// </summary>
        public const string TOPIC_BETO_ROOM_STATUS = "/beto/1.0/physical_device/room_status";
    }

    public class Services
    {
        /// <summary>
        /// Shared by all instances and filled in by Init's background task, so code reading it
        /// before ServicesInited fires sees default field values.
        /// </summary>
        public static BeToPhysicalDevice LocalDevice = new BeToPhysicalDevice();
        public event EventHandler<DevicePropChangedMsg> PhysicalDeviceUpdated;
        public event EventHandler<PhysicalDeviceFoundMsg> PhysicalDeviceDiscovered;
        public event EventHandler<PhysicalDeviceFoundMsg> PhysicalDeviceRefreshed;
        public event EventHandler<PhysicalDeviceLeaveMsg> PhysicalDeviceLeaved;
        public event EventHandler<bool> ServicesInited;
        /// <summary>
        /// Created on the first read of Instance; the constructor is public, so other instances can
        /// still be made directly.
        /// </summary>
        private static Services instance;
        public static Services Instance
        {
            get
            {
                if (instance == null)
                    instance = new Services();
                return instance;
            }
        }
        /// <summary>
        /// Interval of 10000 ms. The timer is not started here or in Start; only
        /// Instance_BluetoothOff starts it, and its own Elapsed handler restarts it.
        /// </summary>
        private Timer tmSignalWatchDog = new Timer(10000);

        public Services()
        {
        }

        /// <summary>
        /// An async void method, so callers cannot await it or catch its exceptions; completion is
        /// signalled only through ServicesInited.
        /// </summary>
        public async void Init()
        {
            LogHelper.Init("Evritra", "QuickCast", "Quick Cast UI");

            LogHelper.Info("BeToService 程序启动");

            // Written only when no value is stored yet, so it keeps the time of the first launch.
            if (!Setting.FirstLunchTime.HasValue)
                Setting.FirstLunchTime = System.DateTime.Now;

            await Task.Factory.StartNew(() =>
            {
                // The MAC address also serves as uid and as current_room, so all three identifiers
                // are equal for the local device.
                LocalDevice.hardware_id = Computer.GetMacAddress(); 

                LocalDevice.uid = LocalDevice.hardware_id;
                // Falls back to 3 when the config has no physical_device_type entry.
                LocalDevice.type = Utility.GetConfigInt("physical_device_type", 3);
                
                // Picks the first free port between 30000 and 32000 and also saves it to
                // Setting.Port.
                LocalDevice.port = Utility.GetFirstAvailablePort(30000, 32000);
                Setting.Port = LocalDevice.port;

                LogHelper.Debug($"BeToService run with port: {LocalDevice.port}");

                // The config entry overrides the machine name. room_name starts as the same value
                // and is replaced below when a RoomName setting exists.
                LocalDevice.name = Utility.GetConfigString("local_device_name", System.Environment.MachineName);
                LocalDevice.room_name = LocalDevice.name;
                LocalDevice.current_room = LocalDevice.hardware_id;

                // These calls fill the CurrentConnected* properties that the next two lines read.
                WifiHelper.Instance.GetConnectedWifiIpV4();
                WifiHelper.Instance.GetConnectedHotspotIp();
                // Both this line and the next read the key local_device_ip. If it is set, ip and
                // hotspot_ip get the same value; otherwise each falls back to its own WifiHelper
                // address.
                LocalDevice.ip = Utility.GetConfigString("local_device_ip", WifiHelper.Instance.CurrentConnectedWifiIpV4);
                LocalDevice.hotspot_ip = Utility.GetConfigString("local_device_ip", WifiHelper.Instance.CurrentConnectedHotspotIp);

                LocalDevice.is_connected = 1;
                LocalDevice.os = 1;
                Computer.GetOsInfo();
                // The cast and the indexer throw if OsInfo is not a string-keyed dictionary or has
                // no Version key. This would end the task before the BLE setup below runs.
                LocalDevice.os_version = ((Dictionary<string, object>)Computer.OsInfo)["Version"] as string;
                // A failure here is only logged. Init carries on and room_name keeps the device
                // name.
                try
                {
                    var name = Setting.Instance.GetString("RoomName");
                    if(!string.IsNullOrWhiteSpace(name))
                        LocalDevice.room_name = name;
                }
                catch(System.Exception ex)
                {
                    LogHelper.Error("GetRoomNameErr：" + ex.Message + "|" + ex.Source);
                }

                //启动扫描设备代码
                BleWatcher.Instance.PhysicalDeviceDiscovered += BeToService_PhysicalDeviceDiscovered;
                // Handlers are attached before Start so that events from the first scan are not
                // missed.
                BleWatcher.Instance.PhysicalDeviceLeaved += BeToService_PhysicalDeviceLeaved;
                BleWatcher.Instance.PhysicalDeviceRefreshed += BeToService_PhysicalDeviceRefreshed;
                BleWatcher.Instance.Start();

                // This handler stops BLE and arms the watchdog that waits for the radio to come
                // back.
                BlePublisher.Instance.BluetoothOff += Instance_BluetoothOff;
                BlePublisher.Instance.Start();

                // This only attaches the watchdog's Elapsed handler; it does not start the timer.
                Start();

                // Raised on the task's thread-pool thread, not on the caller's thread.
                ServicesInited?.Invoke(this, true);
            });            
        }

        /// <summary>
        /// Reverses Init: detaches the handlers first so no events arrive during shutdown, then
        /// stops the timer, the publisher and the watcher.
        /// </summary>
        public void Uninit()
        {
            BleWatcher.Instance.PhysicalDeviceDiscovered -= BeToService_PhysicalDeviceDiscovered;
            BleWatcher.Instance.PhysicalDeviceLeaved -= BeToService_PhysicalDeviceLeaved;
            BleWatcher.Instance.PhysicalDeviceRefreshed -= BeToService_PhysicalDeviceRefreshed;

            BlePublisher.Instance.BluetoothOff -= Instance_BluetoothOff;

            Stop();

            BlePublisher.Instance.Stop();
            BleWatcher.Instance.Stop();

            LogHelper.Info("BeToService 正常退出");
        }
               

        /// <summary>
        /// The watcher's discovery event feeds this class's PhysicalDeviceRefreshed. With no
        /// subscriber, the event is dropped and the registry is not updated.
        /// </summary>
        private void BeToService_PhysicalDeviceDiscovered(object sender, PhysicalDeviceFoundMsg e)
        {
            if (PhysicalDeviceRefreshed == null)
                return;
            // Checked before AddOrUpdateDevice so that only a device already in the registry
            // counts as a refresh. The first sighting of an id adds it silently; the second raises
            // PhysicalDeviceRefreshed.
            var isRefresh = DeviceHelper.HasDevice(e.physicalDevice.hardware_id);
            DeviceHelper.AddOrUpdateDevice(e.physicalDevice);
            if (isRefresh)
            {
                PhysicalDeviceRefreshed?.Invoke(this, e);
            }
        }
        

        /// <summary>
        /// The device is removed from the registry before subscribers are told, so handlers no
        /// longer find it there.
        /// </summary>
        private void BeToService_PhysicalDeviceLeaved(object sender, PhysicalDeviceLeaveMsg e)
        {
            DeviceHelper.RemoveDevice(e.deviceId);
            PhysicalDeviceLeaved?.Invoke(this, e);
        }


        /// <summary>
        /// Handles the watcher's property-change event. It applies the change to the registry and
        /// raises PhysicalDeviceUpdated. If the device is known, it also raises
        /// PhysicalDeviceDiscovered with the registry's updated copy.
        /// </summary>
        private void BeToService_PhysicalDeviceRefreshed(object sender, DevicePropChangedMsg e)
        {
            var ddd = JsonHelper.ToJson(e);
            DeviceHelper.UpdateProp(e);
            PhysicalDeviceUpdated?.Invoke(this, e);
            var isRefresh = DeviceHelper.HasDevice(e.physical_device_id);
            if (isRefresh)
            {
                var msg = new PhysicalDeviceFoundMsg();
                // Sets foundBy to 2 for messages built here from a property change.
                msg.foundBy = 2;
                msg.physicalDevice = DeviceHelper.GetDevice(e.physical_device_id);
                PhysicalDeviceDiscovered?.Invoke(this, msg);
            }
        }
        
        /// <summary>
        /// Calling this more than once attaches the handler again, so each tick would run it
        /// several times.
        /// </summary>
        public void Start()
        {
            tmSignalWatchDog.Elapsed += TmSignalWatchDog_Elapsed;
        }
        /// <summary>
        /// Only halts the timer; the Elapsed handler stays attached.
        /// </summary>
        public void Stop()
        {
            if (tmSignalWatchDog.Enabled)
                tmSignalWatchDog.Stop();
        }

        /// <summary>
        /// Polls the radio. The timer is stopped first so that a slow async check cannot overlap
        /// the next tick. When the radio is on, BLE is restarted and the timer stays off.
        /// Otherwise, or if anything throws, continueWaiting stays true and finally re-arms the
        /// timer for another check 10 seconds later.
        /// </summary>
        private async void TmSignalWatchDog_Elapsed(object sender, ElapsedEventArgs e)
        {
            var continueWaiting = true;
            try
            {
                if (tmSignalWatchDog != null && tmSignalWatchDog.Enabled)
                    tmSignalWatchDog.Stop();

                var btState = await BluetoothHelper.Instance.GetBluetoothState();
                if (btState != RadioState.On)
                {
                    LogHelper.Debug("BlePublisher_StatusChanged,蓝牙关闭");
                    BlePublisher.Instance.Stop();
                    BleWatcher.Instance.Stop();
                }
                else
                {
                    BlePublisher.Instance.Start();
                    BleWatcher.Instance.Start();
                    continueWaiting = false;
                }

            }
            catch (Exception) { }
            finally
            {
                if (continueWaiting)
                    tmSignalWatchDog.Start();
            }
        }

        /// <summary>
        /// Stops advertising and scanning, then starts the watchdog unless it is already running,
        /// so repeated off events do not restart its countdown. Any exception is swallowed.
        /// </summary>
        private void Instance_BluetoothOff(object sender, EventArgs e)
        {
            try
            {
                BlePublisher.Instance.Stop();
                BleWatcher.Instance.Stop();

                if (tmSignalWatchDog != null && !tmSignalWatchDog.Enabled)
                {
                    tmSignalWatchDog.Start();
                }
            }
            catch (Exception) { }
        }
    }

}
