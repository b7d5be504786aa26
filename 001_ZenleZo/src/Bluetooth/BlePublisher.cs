/*
 * Publishes this device's address and room name as a Bluetooth LE manufacturer-data advertisement
 * through one shared publisher. The constructor builds the payload once from Services.LocalDevice.
 * Start checks the radio, then starts a polling timer and the publisher; Stop halts both. Each
 * timer tick either swaps which half of a long room name is sent, or calls ResetAdvertisement when
 * the live ip, port or room name differs from the last payload. A reset stops the publisher, and
 * the Stopped event then rebuilds the payload and calls Start, so every change goes through stop,
 * rebuild and start in that order.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Radios;
using Windows.Foundation;
using Windows.Storage.Streams;
using Buffer = System.Buffer;
using ZenleZo.Tools.Utils;
using System.Configuration;
using System.Linq;

namespace ZenleZo.Bluetooth
{
    public class BlePublisher
    {
        /// <summary>
        /// Snapshot of the values last written into the payload. NeedResetAdvertisement compares
        /// ip, port and room name against the live values to detect changes.
        /// </summary>
        private string ipInAdvertisement = "";
        private string hotspotIpInAdvertisement = "";
        private string roomNameInAdvertisement = "";
        private int portInAdvertisement = 0;
        /// <summary>
        /// Room names longer than this many UTF-8 bytes are not sent whole; they go out in two
        /// alternating 9-byte halves instead.
        /// </summary>
        private int bleRoomNameMaxLenth = 9;
        /// <summary>
        /// Limit passed to SplitWorld.SubString when the room name is stored, before it is encoded.
        /// </summary>
        private int roomNameMaxLenth = 15;

        /// <summary>
        /// Set from the ble_publisher app setting in the constructor, and Start publishes only when
        /// it is 1. A missing key converts to 0 and so disables publishing.
        /// </summary>
        private int ble_publisher = 1;


        private BluetoothLEAdvertisementPublisher blePublisher;
        private static BlePublisher instance;
        public event EventHandler BluetoothOff;

        public static BlePublisher Instance
        {
            get
            {
                if (instance == null)
                    instance = new BlePublisher();

                return instance;
            }
        }

        /// <summary>
        /// True only while the platform reports Started, so Created, Waiting, Stopping, Stopped and
        /// Aborted all count as not running. Stop and ResetAdvertisement return early on false.
        /// </summary>
        public bool IsRunning { get { return blePublisher.Status == BluetoothLEAdvertisementPublisherStatus.Started; } }


        //核心点
        private System.Timers.Timer tmBleDataRefreshCheck = new System.Timers.Timer(5000);

        /// <summary>
        /// Byte length of the encoded name, not its character count. A 4-character Chinese name is
        /// 12 UTF-8 bytes, which is over the 9-byte limit and already needs the carousel.
        /// </summary>
        private int roomNameInAdvertisementLenth = 0;//房间名长度
        //是否需要BleData轮询
        private bool needBleDataCarousel = false;
        //当前会议室名的显示顺序（0: 从第一个字显示;1: 从后8个字开始显示）
        private int currentBleRoomNameOrder = 0;
        //是否在进行广播数据刷新检查
        private bool bleDataRefreshCheck = false;
        //蓝牙会议室名字数据开关时间
        private DateTime bleSwitchTime = DateTime.Now;

        //是否在广播刷新过程中..
        private bool isInRefreshAdvertisement = false;

        private BlePublisher()
        {
            blePublisher = new BluetoothLEAdvertisementPublisher();

            //初始化本地广播数据
            this.bleDataRefreshCheck = false;
            // The payload is built before the ble_publisher setting is read, so it exists even
            // when publishing is disabled. The build sleeps one second, so the first Instance
            // access blocks for at least that long.
            this.RefreshAdvertisement();
            ble_publisher = Convert.ToInt32(ConfigurationManager.AppSettings["ble_publisher"]);
            // The timer is only wired up here; Start starts it and Stop stops it.
            tmBleDataRefreshCheck.Elapsed += TmBleDataRefreshCheck_Elapsed;
        }

        /// <summary>
        /// Uses the length recorded by the last RefreshAdvertisement, so it only means something
        /// after a build.
        /// </summary>
        private bool NeedBleDataCarousel()
        {
            return this.roomNameInAdvertisementLenth > bleRoomNameMaxLenth;
        }

        /// <summary>
        /// 广播内容变更检查
        /// 核心线程(FOR 蓝牙)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        private void TmBleDataRefreshCheck_Elapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {

            try
            {
                try
                {
                    // The timer is stopped while the tick runs, so a slow reset cannot overlap the
                    // next tick. The finally block starts it again.
                    if (tmBleDataRefreshCheck.Enabled)
                    {
                        tmBleDataRefreshCheck.Stop();
                    }

                    // While the carousel runs, content changes are not checked separately, because
                    // every swap rebuilds the payload from the live values.
                    if (this.needBleDataCarousel)
                    {
                        tmBleDataRefreshCheck.Interval = 5000;
                        // The check runs every 5 seconds and swaps only after more than 10 seconds
                        // since the last build. Each half is therefore shown for a little over 10
                        // seconds, up to about 15.
                        if ((DateTime.Now - this.bleSwitchTime).TotalSeconds > 10)
                        {
                            // Toggles between 0 (first 8 bytes) and 1 (last 8 bytes) before the
                            // reset rebuilds with the other half.
                            this.currentBleRoomNameOrder = (this.currentBleRoomNameOrder + 1) % 2;

                            Trace.WriteLine($"{DateTime.Now.ToString("hh:mm:ss fff")} 刷新蓝牙包 {this.currentBleRoomNameOrder}");
                            this.ResetAdvertisement();
                        }

                    }
                    else if (this.NeedResetAdvertisement())
                    {
                        tmBleDataRefreshCheck.Interval = 10000;
                        this.ResetAdvertisement();
                    }
                    else
                    {
                        tmBleDataRefreshCheck.Interval = 10000;
                    }


                }
                catch (Exception)
                {



                }
            }
            finally
            {
                // The timer restarts only while Stop has not cleared bleDataRefreshCheck, so a
                // tick that finishes after Stop does not revive it. Exceptions inside the tick are
                // swallowed above, so one failed check does not end polling.
                if (this.bleDataRefreshCheck)
                {
                    if (!this.tmBleDataRefreshCheck.Enabled)
                        this.tmBleDataRefreshCheck.Start();
                }
            }

        }

        /// <summary>
        /// 刷新广播内容
        /// </summary>
        private void RefreshAdvertisement()
        {
            try
            {
                try
                {
                    // A call made while another build is running returns without building.
                    if (isInRefreshAdvertisement)
                        return;

                    isInRefreshAdvertisement = true;

                    System.Threading.Thread.Sleep(1000);

                    LogHelper.Debug($"{nameof(BlePublisher)}.{nameof(RefreshAdvertisement)} begin");

                    var manufacturerData = new BluetoothLEManufacturerData();
                    manufacturerData.CompanyId = 709;
                    var writer = new DataWriter();
                    // The payload starts with four fixed marker bytes and the version byte 0x03.
                    // The fields that follow are written in the order of the comment block below.
                    writer.WriteByte(0x42);
                    writer.WriteByte(0x65);
                    writer.WriteByte(0x54);
                    writer.WriteByte(0x6F);
                    writer.WriteByte(0x03);


                    // BeTo标识 （4bytes）， 0x42,0x65,0x54, 0x6F
                    //写入广播版本号 （1byte）
                    //写入IP（4bytes）
                    //写入端口 (2bytes)

                    //写入设备号

                    //写入会议室名字符数 （1byte）

                    //写入会议室名 utf-8



                    var ip = Services.LocalDevice.ip;
                    var hotspot_ip = Services.LocalDevice.hotspot_ip;
                    var port = Services.LocalDevice.port;
                    var deviceId = Services.LocalDevice.hardware_id;
                    var roomName = Services.LocalDevice.room_name;

                    //记录相关内容
                    this.ipInAdvertisement = ip;
                    this.portInAdvertisement = port;
                    this.hotspotIpInAdvertisement = hotspot_ip;
                    // Only the room name is shortened before it is stored; ip, port and hotspot ip
                    // are kept as read.
                    this.roomNameInAdvertisement = SplitWorld.SubString(roomName, this.roomNameMaxLenth);



                    if (!string.IsNullOrWhiteSpace(ip))
                    {
                        var ips = ip.Split(".", StringSplitOptions.RemoveEmptyEntries).Select(o => Convert.ToByte(o)).ToList();
                        if (ips.Count == 4)
                        {
                            writer.WriteByte(ips[0]);
                            writer.WriteByte(ips[1]);
                            writer.WriteByte(ips[2]);
                            writer.WriteByte(ips[3]);

                        }
                    }
                    else
                    {
                        writer.WriteByte(0);
                        writer.WriteByte(0);
                        writer.WriteByte(0);
                        writer.WriteByte(0);
                    }

                    // DataWriter writes big-endian by default, and the cast keeps the low 16 bits,
                    // so port 50000 is written as C3 50.
                    writer.WriteInt16((short)port);

                    // The hardware id is read as hex pairs: A1B2C3 gives bytes A1 B2 C3. An odd
                    // length makes Substring throw on the last pair, and the build ends in the
                    // catch.
                    for (int i = 0; i < deviceId.Length; i += 2)
                    {
                        var tem = deviceId.Substring(i, 2);
                        var j = Convert.ToByte(tem, 16);
                        writer.WriteByte(j);
                    }

                    //广播房间名时，进行轮询广播房间名设置
                    var bleRoomNameBytes = Encoding.UTF8.GetBytes(this.roomNameInAdvertisement);
                    var bleRoomNameSize = bleRoomNameBytes.Length;

                    // The size is taken before the carousel cut, so the count byte written below
                    // holds the full name size, not the 9 bytes sent in carousel mode.
                    this.roomNameInAdvertisementLenth = bleRoomNameSize;
                    this.needBleDataCarousel = this.NeedBleDataCarousel();

                    writer.WriteByte((byte)bleRoomNameSize);

                    if (this.needBleDataCarousel)
                    {
                        // Order 0 sends the first 8 bytes plus a trailing $, and order 1 sends a
                        // leading $ plus the last 8 bytes. For a 12-byte name that is bytes 0-7
                        // then bytes 4-11, so the halves overlap. The cut is by bytes, so a
                        // multi-byte character can be split at the boundary.
                        if (this.currentBleRoomNameOrder == 0)
                        {
                            var resBytes = System.Text.Encoding.UTF8.GetBytes("$");
                            var tem = new byte[9];
                            Buffer.BlockCopy(bleRoomNameBytes, 0, tem, 0, 8);
                            Buffer.BlockCopy(resBytes, 0, tem, 8, resBytes.Length);
                            bleRoomNameBytes = tem;
                        }
                        else
                        {
                            var resBytes = System.Text.Encoding.UTF8.GetBytes("$");
                            var tem = new byte[9];
                            Buffer.BlockCopy(bleRoomNameBytes, bleRoomNameBytes.Length - 8, tem, 1, 8);
                            Buffer.BlockCopy(resBytes, 0, tem, 0, resBytes.Length);
                            bleRoomNameBytes = tem;
                        }
                    }

                    for (int i = 0; i < bleRoomNameBytes.Length; i++)
                    {
                        if (i < bleRoomNameBytes.Length)
                            writer.WriteByte(bleRoomNameBytes[i]);
                    }

                    // DetachBuffer hands the written bytes to the section and leaves the writer
                    // empty.
                    manufacturerData.Data = writer.DetachBuffer();

                    // The section is appended rather than swapped in. Reset and Stop clear
                    // ManufacturerData beforehand, and the constructor starts from a new
                    // publisher.
                    this.blePublisher.Advertisement?.ManufacturerData?.Add(manufacturerData);
                    // Stamps the build time that the carousel's 10-second check measures from.
                    this.bleSwitchTime = DateTime.Now;

                    LogHelper.Debug($"{nameof(BlePublisher)}.{nameof(RefreshAdvertisement)}:{ip}:{port}, hotspot_ip={hotspot_ip}, mac={deviceId}, room_name={roomName}");
                }
                catch (Exception ex)
                {
                    LogHelper.Debug($"{nameof(BlePublisher)}.{nameof(RefreshAdvertisement)} Exception:{ex.Message}");
                }
            }
            finally
            {
                isInRefreshAdvertisement = false;
            }
        }

        /// <summary>
        /// 检查是否需要重置广播内容
        /// </summary>
        /// <returns>True: 需要重置广播内容</returns>
        public bool NeedResetAdvertisement()
        {
            try
            {
                // Read fresh on each call, whereas Start uses the field set at construction. A
                // value of 0 means no reset is ever requested.
                var ble_publisher = Convert.ToInt32(ConfigurationManager.AppSettings["ble_publisher"]);

                if (ble_publisher == 0)
                {
                    return false;
                }

                var deviceId = Services.LocalDevice.hardware_id;
                var ip = Services.LocalDevice.ip;
                var port = Services.LocalDevice.port;
                var roomName = Services.LocalDevice.room_name;

                // Both strings take deviceId from the live value, so only ip, port and room name
                // can make them differ.
                var cached = $"BeTo|{deviceId}|{ipInAdvertisement}|{portInAdvertisement}|{roomNameInAdvertisement}";
                var realTime = $"BeTo|{deviceId}|{ip}|{port}|{roomName}";

                // The comparison is case-sensitive, so a room name changed only in case is sent
                // again; the hotspot ip is not part of it, so a change there alone does not
                // trigger a reset.
                if (string.Compare(cached, realTime, false) == 0)
                {
                    LogHelper.Debug($"{MethodBase.GetCurrentMethod().Name}: 无需重置广播内容");
                    return false;
                }
                else
                {
                    LogHelper.Debug($"{MethodBase.GetCurrentMethod().Name}: 数据段发生变化，需刷新蓝牙广播, old={cached} new={realTime}");

                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"{MethodBase.GetCurrentMethod().Name}: {ex.Message}");
            }

            // Any exception, such as a non-numeric setting, is logged and treated as no change.
            return false;
        }

        /// <summary>
        /// 重置广播内容
        /// </summary>
        public void ResetAdvertisement()
        {
            try
            {
                var ble_publisher = Convert.ToInt32(ConfigurationManager.AppSettings["ble_publisher"]);

                if (ble_publisher == 0)
                    return;

                // Nothing is reset while the publisher is not started.
                if (!IsRunning)
                    return;

                //进行数据重设
                this.blePublisher.StatusChanged -= this.BlePublisher_StatusChanged;

                // The normal handler was detached just before these clears, so the deliberate stop
                // below is not logged by it. If that stop reports Aborted, it does not raise
                // BluetoothOff either.
                this.blePublisher.Advertisement?.DataSections?.Clear();
                this.blePublisher.Advertisement?.ManufacturerData?.Clear();

                // The reset handler is attached before Stop so the Stopped event cannot be missed.
                // It rebuilds and restarts once that event arrives.
                this.blePublisher.StatusChanged += this.BlePublisher_StatusChanged4Reset;
                this.blePublisher.Stop();
            }
            catch (Exception ex)
            {
                LogHelper.Debug(ex.Message);
            }
        }

        private void BlePublisher_StatusChanged4Reset(BluetoothLEAdvertisementPublisher sender, BluetoothLEAdvertisementPublisherStatusChangedEventArgs args)
        {
            var status = args.Status;
            var error = args.Error;

            // The handler detaches itself first, so later stops, such as one from Stop(), do not
            // trigger another rebuild and restart. Intermediate statuses such as Stopping are
            // ignored.
            if (status == BluetoothLEAdvertisementPublisherStatus.Stopped)
            {
                this.blePublisher.StatusChanged -= this.BlePublisher_StatusChanged4Reset;
                //刷新广播内容
                RefreshAdvertisement();
                //重新启动
                this.Start();
            }
        }

        /// <summary>
        /// Control returns to the caller at the first await, so the publisher may not be started
        /// yet when the call returns.
        /// </summary>
        public async void Start()
        {
            if (!(this.ble_publisher == 1))
                return;

            // When the radio is not on, listeners get BluetoothOff with null event args, and
            // nothing is started, not even the timer.
            var btState = await BluetoothHelper.Instance.GetBluetoothState();
            if (btState != RadioState.On)
            {
                LogHelper.Debug("BlePublisher: 蓝牙未打开");
                this.BluetoothOff?.Invoke(this, null);
                return;
            }

            // The polling timer is started even if the publisher is already running. A repeated
            // Start therefore resumes polling without restarting the advertisement.
            this.bleDataRefreshCheck = true;
            if (!tmBleDataRefreshCheck.Enabled)
                this.tmBleDataRefreshCheck.Start();

            if (this.IsRunning)
            {
                return;
            }

            LogHelper.Debug("启动BLE Publisher");

            // Stop cleared the advertisement, so it is built again before publishing.
            if (this.blePublisher.Advertisement.ManufacturerData.Count == 0)
                this.RefreshAdvertisement();

            //重新启动
            this.blePublisher.StatusChanged -= this.BlePublisher_StatusChanged;
            // The removal just before makes this add idempotent, so repeated Start calls leave a
            // single subscription.
            this.blePublisher.StatusChanged += this.BlePublisher_StatusChanged;
            this.blePublisher.Start();
        }

        private async void BlePublisher_StatusChanged(BluetoothLEAdvertisementPublisher sender, BluetoothLEAdvertisementPublisherStatusChangedEventArgs args)
        {
            var status = args.Status;
            var error = args.Error;

            LogHelper.Debug($"BlePublisher_StatusChanged, Status={args.Status}, Error={args.Error}");

            // Only Aborted is acted on, by raising BluetoothOff with null args; other statuses are
            // only logged.
            if (status == BluetoothLEAdvertisementPublisherStatus.Aborted)
                this.BluetoothOff?.Invoke(this, null);
        }

        public void Stop()
        {
            // Cleared before the timer is stopped, so a tick already running does not restart it
            // in its finally block.
            this.bleDataRefreshCheck = false;
            if (tmBleDataRefreshCheck.Enabled)
                this.tmBleDataRefreshCheck.Stop();

            if (!this.IsRunning)
            {
                return;
            }

            try
            {
                // The normal handler is removed and no reset handler is attached, so this stop
                // leads to no rebuild or restart. Clearing the payload makes the next Start build
                // it afresh.
                this.blePublisher.StatusChanged -= this.BlePublisher_StatusChanged;
                this.blePublisher.Advertisement.DataSections.Clear();
                this.blePublisher.Advertisement.ManufacturerData.Clear();
                this.blePublisher.Stop();
            }
            catch (System.Exception)
            {

            }

        }
    }
}
