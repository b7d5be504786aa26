/*
 * Turns Bluetooth LE advertisements into device events. A watcher callback filters manufacturer
 * data by company id and four marker bytes, then splits packets into scan responses, which carry a
 * screen name in pieces, and broadcasts, which carry addresses, port, hardware id and room data.
 * It raises discovered and refreshed events and records when each hardware id was last heard and
 * when it first went weak. A 20-second timer turns silent or long-weak ids into leave events.
 * Start must run before any advertisement is handled, and ResetScan rebuilds the watcher through a
 * stopped callback plus a one-second delay.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Windows.Devices.Bluetooth.Advertisement;
using Windows.Foundation;
using Windows.Storage.Streams;
using Buffer = System.Buffer;

using ZenleZo.Model;
using ZenleZo.Tools.Utils;

namespace ZenleZo.Bluetooth
{
    public class BleWatcher
    {
        #region public
        /// <summary>
        /// Raised only from the scan-response branch, and only once the merged screen name has no
        /// placeholder characters left.
        /// </summary>
        public event EventHandler<DevicePropChangedMsg> PhysicalDeviceRefreshed;
        /// <summary>
        /// Raised only for broadcast packets whose signal is above SIGNAL_STRENGTH_THRESHOLD and
        /// which pass the room-size filter.
        /// </summary>
        public event EventHandler<PhysicalDeviceFoundMsg> PhysicalDeviceDiscovered;
        /// <summary>
        /// Raised by the offline timer, once per timed-out hardware id, even if the id timed out in
        /// both tracking dictionaries.
        /// </summary>
        public event EventHandler<PhysicalDeviceLeaveMsg> PhysicalDeviceLeaved;
        /// <summary>
        /// Replaced by ResetBleWatcher, so handlers must be attached again after every reset; Start
        /// does this.
        /// </summary>
        private BluetoothLEAdvertisementWatcher bleWatcher;
        private static BleWatcher instance;
        /// <summary>
        /// Created on first access, and its constructor starts the offline timer right away.
        /// </summary>
        public static BleWatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BleWatcher();
                }
                return instance;
            }
        }
        /// <summary>
        /// True only while the current watcher reports Started; Start, Stop and ResetScan use it as
        /// their guard.
        /// </summary>
        public bool IsRunning => bleWatcher.Status == BluetoothLEAdvertisementWatcherStatus.Started;
        #endregion

        #region private
        /// <summary>
        /// Holds the time a hardware id first went weak. Strong packets remove the entry, so an id
        /// that stays weak longer than SIGNAL_LOST_DURATION is reported as gone even while its
        /// packets keep arriving.
        /// </summary>
        ConcurrentDictionary<string, DateTime> dicLastWeakSignalStrength = new ConcurrentDictionary<string, DateTime>();
        /// <summary>
        /// Updated on every parsed packet, so an id is reported gone only after
        /// SIGNAL_LOST_DURATION seconds with no packet at all.
        /// </summary>
        ConcurrentDictionary<string, DateTime> dicLastReceiveAdvertisement = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// Checks every 20 seconds for ids to drop; the handler stops the timer while it runs, so
        /// checks never overlap.
        /// </summary>
        private System.Timers.Timer tmCheckOfflineDevice = new System.Timers.Timer(20000);
        /// <summary>
        /// Overwritten in the constructor from app settings; Start does nothing unless it is
        /// exactly 1.
        /// </summary>
        int ble_watcher = 1;
        /// <summary>
        /// Readings at or below this dBm value count as weak. With the default -100, a reading of
        /// -100 is weak and -99 is strong.
        /// </summary>
        int SIGNAL_STRENGTH_THRESHOLD = Utility.GetConfigInt("signal_strength_threshold", -100);
        int SIGNAL_LOST_DURATION = Utility.GetConfigInt("signal_lost_duration", 60);
        /// <summary>
        /// The three room-size limits apply only to SELF_HOLD_2 broadcasts whose room size byte is
        /// 1, 2 or 3; other sizes are never filtered.
        /// </summary>
        int SMALL_ROOM_SIGNAL_STRENGTH = Utility.GetConfigInt("small_room_signal_strength", -75);
        int MEDIUM_ROOM_SIGNAL_STRENGTH = Utility.GetConfigInt("medium_room_signal_strength", -85);
        int LARGE_ROOM_SIGNAL_STRENGTH = Utility.GetConfigInt("large_room_signal_strength", -100);
        bool show_received_data = Utility.GetConfigBoolean("show_received_data", false);

        /// <summary>
        /// Broadcast names up to this many bytes arrive whole; longer ones come as fragments and
        /// are joined through mergeNameDict.
        /// </summary>
        int bleRoomNameMaxLenth = 9;
        /// <summary>
        /// Partial broadcast name bytes per hardware id, joined by GetFullDevNameBytes; the entry
        /// is dropped when a short whole name arrives.
        /// </summary>
        Dictionary<string, byte[]> mergeNameDict = new Dictionary<string, byte[]>();
        /// <summary>
        /// Partial screen names from scan responses per hardware id, with '￥' marking characters
        /// not yet received.
        /// </summary>
        Dictionary<string, string> iwbMergeNameDict = new Dictionary<string, string>();
        /// <summary>
        /// creates a BleWatcher
        /// </summary>
        private BleWatcher()
        {
            // Creates the watcher before the config is read. A missing "ble_watcher" setting makes
            // Convert.ToInt32 give 0, which leaves Start disabled.
            ResetBleWatcher();
            ble_watcher = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["ble_watcher"]);
            tmCheckOfflineDevice.Elapsed += TmCheckOfflineDevice_Elapsed;
            tmCheckOfflineDevice.Start();
        }
        private void TmCheckOfflineDevice_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Stopping first keeps a slow pass from overlapping the next tick; the finally
                // block restarts the timer even if a pass throws.
                tmCheckOfflineDevice.Stop();
                DateTime now = DateTime.Now;
                // Used as a set, so an id that timed out in both dictionaries gets only one leave
                // event.
                Dictionary<string, string> shouldRevoveKeys = new Dictionary<string, string>();
                foreach (var item in dicLastReceiveAdvertisement)
                {
                    // Math.Abs also treats a clock moved backwards by more than the limit as a
                    // timeout. With the default 60, a packet 61 seconds old is dropped.
                    if (Math.Abs((now - item.Value).TotalSeconds) > SIGNAL_LOST_DURATION)
                    {
                        LogHelper.Debug($"{item.Key}上次收到广播包时间:{item.Value.ToString("HH:mm:ss")}, 已超时");
                        shouldRevoveKeys[item.Key] = item.Key;
                    }
                }

                foreach (var item in dicLastWeakSignalStrength)
                {
                    if (Math.Abs((now - item.Value).TotalSeconds) > SIGNAL_LOST_DURATION)
                    {
                        LogHelper.Debug($"{item.Key}上次收到弱信号广播包时间:{item.Value.ToString("HH:mm:ss")}, 已超时");
                        shouldRevoveKeys[item.Key] = item.Key;
                    }
                }
                foreach (var item in shouldRevoveKeys.Keys)
                {
                    // Removes the id from both dictionaries, so an id that timed out in only one
                    // of them still starts fresh when it is next heard.
                    dicLastReceiveAdvertisement.TryRemove(item, out var lastReceiveTime);
                    dicLastWeakSignalStrength.TryRemove(item, out lastReceiveTime);

                    PhysicalDeviceLeaveMsg msg = new PhysicalDeviceLeaveMsg();
                    msg.foundBy = (int)FoundBy.Bluetooth;
                    msg.deviceId = item;
                    PhysicalDeviceLeaved?.Invoke(this, msg);
                }
            }
            catch
            { }
            finally
            {
                tmCheckOfflineDevice.Start();
            }
        }
        private void ResetBleWatcher()
        {
            bleWatcher = new BluetoothLEAdvertisementWatcher();
            // Active scanning asks devices for scan responses, which is where the screen-name
            // packets (type byte with the high bit set) come from.
            bleWatcher.ScanningMode = BluetoothLEScanningMode.Active;
        }
        private void BleWatcher_Stopped(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementWatcherStoppedEventArgs args)
        {
            LogHelper.Debug($"BleWatcher_Stopped, Error: {args.Error}");
        }

        private async void BleWatcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            try
            {
                BeToPhysicalDevice phyDev = new BeToPhysicalDevice();
                var address = args.BluetoothAddress;

                // Copied first because every later filter and event depends on this reading.
                phyDev.signal_strength = args.RawSignalStrengthInDBm;
                var advertisementType = args.AdvertisementType;
                var localName = args.Advertisement.LocalName;

                var manufacturerSections = args.Advertisement.ManufacturerData;
                if (manufacturerSections.Count > 0)
                {
                    // Only the first manufacturer section is checked; packets with the expected
                    // data in a later section are ignored.
                    var manufacturerData = manufacturerSections[0];
                    // Needs the expected company id and at least 10 data bytes before the marker
                    // and type bytes are read.
                    if (manufacturerData.CompanyId == 0x02c5 && manufacturerData.Data.Length >= 10)
                    {
                        if (show_received_data) Trace.WriteLine($"收到BeTo广播包：CompanyId={manufacturerData.CompanyId.ToString("x")} 信号强度={phyDev.signal_strength}");
                        using (var reader = DataReader.FromBuffer(manufacturerData.Data))
                        {
                            byte[] data = new byte[manufacturerData.Data.Length];
                            reader.ReadBytes(data);
                            if (data[0] == 0x42 && data[1] == 0x65 && data[2] == 0x54 && data[3] == 0x6F)
                            {
                                byte dataType = data[4];
                                // A set high bit marks a scan response; its low nibble becomes the
                                // device type.
                                if ((dataType & 0x80) == 0x80)
                                {
                                    if (show_received_data) Trace.WriteLine($"BeTo扫描响应包：CompanyId={manufacturerData.CompanyId.ToString("x")}, data={BitConverter.ToString(data)}, 信号强度={phyDev.signal_strength}");
                                    StringBuilder sbHwId = new StringBuilder();
                                    // Bytes 5 to 10 become a 12-character uppercase hex hardware
                                    // id, for example 0A 1B 2C 3D 4E 5F giving "0A1B2C3D4E5F".
                                    for (int i = 5; i <= 10; i++)
                                    {
                                        string strByte = data[i].ToString("X2");
                                        sbHwId.Append(strByte);
                                    }
                                    if (sbHwId.Length > 0)
                                    {
                                        phyDev.type = dataType & 0x0F;
                                        phyDev.hardware_id = sbHwId.ToString();
                                        dicLastReceiveAdvertisement[phyDev.hardware_id] = DateTime.Now;
                                        // A strong response clears the weak mark, but this branch
                                        // never adds one.
                                        if (phyDev.signal_strength > SIGNAL_STRENGTH_THRESHOLD)
                                        {
                                            dicLastWeakSignalStrength.TryRemove(phyDev.hardware_id, out var lastReceiveTime);
                                        }
                                        //屏名字及改名
                                        int roomNameLen = data[11];
                                        // The name fragment is a UTF-8 string of data[11] bytes
                                        // starting at 12. The next three bytes give the full name
                                        // length, where the fragment starts and how many
                                        // characters it replaces.
                                        string roomNamePart = Encoding.UTF8.GetString(data.Skip(12).Take(roomNameLen).ToArray());
                                        byte totalChar = data[12 + roomNameLen];
                                        byte startPositionInStr = data[12 + roomNameLen + 1];
                                        byte charCount = data[12 + roomNameLen + 2];
                                        string oldName = "";
                                        if (iwbMergeNameDict.ContainsKey(phyDev.hardware_id))
                                        {
                                            oldName = iwbMergeNameDict[phyDev.hardware_id];
                                        }
                                        // A missing or wrongly sized stored name is reset to all
                                        // placeholders, so a changed total length starts the merge
                                        // again.
                                        if (oldName.Length != totalChar)
                                        {
                                            oldName = new string('￥', totalChar);
                                        }

                                        string newName = oldName;
                                        // A fragment already at its position is left as it is.
                                        // Example: total 6, start 0, count 3, "ABC" turns "￥￥￥￥￥￥"
                                        // into "ABC￥￥￥"; a later start 3, count 3, "DEF" gives
                                        // "ABCDEF".
                                        if (oldName.IndexOf(roomNamePart) != startPositionInStr)
                                        {
                                            newName = oldName.Remove(startPositionInStr, charCount).Insert(startPositionInStr, roomNamePart);
                                        }
                                        phyDev.room_name = newName;
                                        // Only ids already stored are updated here, so a name
                                        // completed in one packet is never stored.
                                        if (iwbMergeNameDict.ContainsKey(phyDev.hardware_id))
                                        {
                                            iwbMergeNameDict[phyDev.hardware_id] = newName;
                                        }
                                        // The event fires only when no placeholder is left.
                                        // Incomplete names are stored in the else branch so the
                                        // next fragment can fill them.
                                        if (!newName.Contains('￥'))
                                        {
                                            DevicePropChangedMsg msg = new DevicePropChangedMsg();
                                            msg.from = phyDev.hardware_id;
                                            msg.physical_device_id = phyDev.hardware_id;
                                            msg.function_device_id = "";
                                            msg.props["room_name"] = phyDev.room_name;
                                            PhysicalDeviceRefreshed?.Invoke(this, msg);
                                        }
                                        else
                                        {
                                            iwbMergeNameDict[phyDev.hardware_id] = newName;
                                        }

                                    }
                                }
                                else
                                {
                                    if (show_received_data) Trace.WriteLine($"BeTo广播包：CompanyId={manufacturerData.CompanyId.ToString("x")}, data={BitConverter.ToString(data)}, 信号强度={phyDev.signal_strength}");
                                    phyDev.type = dataType;
                                    // Broadcast layout: bytes 5 to 8 are an IPv4 address printed
                                    // as dotted decimal.
                                    phyDev.ip = $"{data[5]}.{data[6]}.{data[7]}.{data[8]}";
                                    // SELF_HOLD_1_2 has its own layout: port at 9 and 10, hardware
                                    // id at 11 to 16, then a name. Every other type carries a
                                    // hotspot address, port, hotspot and id bytes, and room size.
                                    if (dataType != (int)BELE_TYPE.SELF_HOLD_1_2)
                                    {
                                        phyDev.hotspot_ip = $"{data[9]}.{data[10]}.{data[11]}.{data[12]}";
                                        // Big-endian port; bytes 0x1F, 0x90 give 8080.
                                        phyDev.port = data[13] << 8 | data[14];
                                        StringBuilder sbHotspotHwId = new StringBuilder();
                                        // Bytes 15 to 22 give 16 hex characters. The first 4
                                        // become the hotspot suffix and the last 12 the hardware
                                        // id.
                                        for (int i = 15; i <= 22; i++)
                                        {
                                            string strByte = data[i].ToString("X2");
                                            sbHotspotHwId.Append(strByte);
                                        }

                                        if (sbHotspotHwId.Length > 0)
                                        {
                                            string hotspotAndHwid = sbHotspotHwId.ToString();
                                            if (phyDev.type == (int)BO_TYPE.SELF_HOLD_2)
                                            {
                                                // The screen code is read only when the packet is
                                                // exactly 26 bytes long.
                                                if (data.Length == 26)
                                                {
                                                    // The bytes are reversed so that, on a little-endian
                                                    // machine, data[24] is the high byte: 0x01, 0x02
                                                    // gives 258 and the text "投屏码_258". Zero or negative
                                                    // values are dropped.
                                                    var screenCode = BitConverter.ToInt16(new byte[] { data[25], data[24] });
                                                    if (screenCode > 0)
                                                    {
                                                        phyDev.screenCode = $"投屏码_{screenCode}";
                                                    }
                                                }
                                            }
                                            if (phyDev.type == (int)BO_TYPE.SELF_HOLD_2)
                                                phyDev.hotspot = "Evritra_" + hotspotAndHwid.Substring(0, 4);
                                            phyDev.hardware_id = hotspotAndHwid.Substring(4);
                                            phyDev.current_room_size = Math.Abs((short)data[23]);
                                            // The switch belongs to this if. A weak SELF_HOLD_2
                                            // packet returns before any timestamp is written, so
                                            // it neither refreshes the device nor counts as weak.
                                            if (dataType == (int)BO_TYPE.SELF_HOLD_2)
                                                switch (phyDev.current_room_size)
                                                {
                                                    case 1:
                                                        if (phyDev.signal_strength < SMALL_ROOM_SIGNAL_STRENGTH)
                                                        {
                                                            return;
                                                        }
                                                        break;
                                                    case 2:
                                                        if (phyDev.signal_strength < MEDIUM_ROOM_SIGNAL_STRENGTH)
                                                        {
                                                            return;
                                                        }
                                                        break;
                                                    case 3:
                                                        if (phyDev.signal_strength < LARGE_ROOM_SIGNAL_STRENGTH)
                                                        {
                                                            return;
                                                        }
                                                        break;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        phyDev.port = data[9] << 8 | data[10];
                                        StringBuilder sbHwId = new StringBuilder();
                                        for (int i = 11; i <= 16; i++)
                                        {
                                            string strByte = data[i].ToString("X2");
                                            sbHwId.Append(strByte);
                                        }
                                        if (sbHwId.Length > 0)
                                        {
                                            phyDev.hardware_id = sbHwId.ToString();
                                            int roomNameLen = data[17];
                                            string fullName = "";
                                            // A length of at most 9 is a whole name and any stale
                                            // fragment is dropped. Longer lengths go through the
                                            // merge store, whose first fragment is kept as it is.
                                            if (roomNameLen <= bleRoomNameMaxLenth)
                                            {
                                                fullName = Encoding.UTF8.GetString(data.Skip(18).Take(roomNameLen).ToArray());
                                                if (mergeNameDict.ContainsKey(phyDev.hardware_id)) mergeNameDict.Remove(phyDev.hardware_id);
                                            }
                                            else
                                            {
                                                if (!mergeNameDict.ContainsKey(phyDev.hardware_id))
                                                {
                                                    mergeNameDict[phyDev.hardware_id] = data.Skip(18).Take(roomNameLen).ToArray();
                                                    fullName = Encoding.UTF8.GetString(mergeNameDict[phyDev.hardware_id]);
                                                }
                                                else
                                                {
                                                    mergeNameDict[phyDev.hardware_id] = GetFullDevNameBytes(roomNameLen, mergeNameDict[phyDev.hardware_id], data.Skip(18).Take(roomNameLen).ToArray());
                                                    fullName = Encoding.UTF8.GetString(mergeNameDict[phyDev.hardware_id]);
                                                }
                                                if (show_received_data) Trace.WriteLine($"蓝牙拼接:{fullName}");
                                            }
                                            // Removes replacement characters and '$' markers left
                                            // at the ends after decoding partial UTF-8 or joining
                                            // fragments.
                                            phyDev.room_name = fullName.Trim('�').Trim('$');

                                        }
                                    }
                                    if (show_received_data) Trace.WriteLine($"解析BeTo广播：ip={phyDev.ip}, hotspot_ip={phyDev.hotspot_ip}, port={phyDev.port}, mac={phyDev.hardware_id}, room_name={phyDev.room_name}, screenCode={phyDev.screenCode}");
                                    // Written before the strength check, so weak packets still
                                    // keep an id from timing out in dicLastReceiveAdvertisement.
                                    dicLastReceiveAdvertisement[phyDev.hardware_id] = DateTime.Now;
                                    if (phyDev.signal_strength > SIGNAL_STRENGTH_THRESHOLD)
                                    {
                                        dicLastWeakSignalStrength.TryRemove(phyDev.hardware_id, out var lastReceiveTime);

                                        PhysicalDeviceFoundMsg msg = new PhysicalDeviceFoundMsg();
                                        msg.foundBy = (int)FoundBy.Bluetooth;
                                        msg.physicalDevice = phyDev;
                                        PhysicalDeviceDiscovered?.Invoke(this, msg);
                                    }
                                    else if (phyDev.signal_strength <= SIGNAL_STRENGTH_THRESHOLD && phyDev.signal_strength != -128) //-128是随航信号的特征值
                                    {
                                        // Only the first weak time is kept, so the timeout counts
                                        // from when the signal first went weak, not from the
                                        // latest weak packet.
                                        if (!dicLastWeakSignalStrength.ContainsKey(phyDev.hardware_id))
                                        {
                                            dicLastWeakSignalStrength[phyDev.hardware_id] = DateTime.Now;
                                        }
                                    }


                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parsing error, including reads past the end of a short packet, ends handling
                // of that packet after logging.
                LogHelper.Debug(ex.Message);
            }
        }

        /// <summary>
        /// Joins two fragments of a long name using the first '$' byte in each as the join point,
        /// and returns a buffer of roomNameLen bytes when it splices. A new fragment with no '$'
        /// replaces the stored bytes outright.
        /// </summary>
        private byte[] GetFullDevNameBytes(int roomNameLen, byte[] oldByte, byte[] newByte, char flag = '$')
        {
            int startIndexOld = -1;
            int startIndexNew = -1;

            byte b = (byte)flag;
            for (int i = 0; i < newByte.Length; i++)
            {
                if (newByte[i] == b)
                {
                    startIndexNew = i;
                    break;
                }
            }
            if (startIndexNew == -1) return newByte;
            for (int i = 0; i < oldByte.Length; i++)
            {
                if (oldByte[i] == b)
                {
                    startIndexOld = i;
                    break;
                }
            }
            // When the stored bytes have no '$', they are kept only if they are at least as long
            // as the new fragment and agree with its non-marker bytes. The tail is compared when
            // the new '$' leads, the head otherwise; any mismatch returns the new fragment.
            if (startIndexOld == -1)
            {
                if (oldByte.Length < newByte.Length) return newByte;
                if (startIndexNew == 0)
                {
                    bool hasDiff = false;
                    for (int i = 0; i < newByte.Length - 1; i++)
                    {
                        if (newByte[newByte.Length - 1 - i] != oldByte[oldByte.Length - 1 - i])
                        {
                            hasDiff = true;
                            break;
                        }
                    }
                    if (hasDiff) return newByte;
                }
                else
                {
                    bool hasDiff = false;
                    for (int i = 0; i < newByte.Length - 1; i++)
                    {
                        if (newByte[i] != oldByte[i])
                        {
                            hasDiff = true;
                            break;
                        }
                    }
                    if (hasDiff) return newByte;
                }
            }
            if (startIndexOld == -1) return oldByte;
            // The same '$' position means the same half arrived again, so the stored bytes are
            // kept.
            if (startIndexOld == startIndexNew)
            {
                return oldByte;
            }
            else
            {
                //oldByte截掉$后，实际字符串是0A$，更长了，所以需要对调顺序
                if (startIndexOld > startIndexNew)
                {
                    // The fragment with the earlier '$' is right-aligned, and the other one's
                    // bytes before its trailing byte are laid over the front. Example: roomNameLen
                    // 4, old {A,B,$}, new {$,C,D}: new at offset 1 gives {_,$,C,D}, then A,B at 0
                    // gives "ABCD".
                    var retBytes1 = new byte[roomNameLen];
                    Buffer.BlockCopy(newByte, 0, retBytes1, roomNameLen - newByte.Length, newByte.Length);
                    Buffer.BlockCopy(oldByte, 0, retBytes1, 0, oldByte.Length - 1);
                    return retBytes1;
                }
                else
                {
                    // The mirror case: the stored fragment goes to the right and the new one,
                    // minus its last byte, is written from index 0.
                    var retBytes1 = new byte[roomNameLen];
                    Buffer.BlockCopy(oldByte, 0, retBytes1, roomNameLen - oldByte.Length, oldByte.Length);
                    Buffer.BlockCopy(newByte, 0, retBytes1, 0, newByte.Length - 1);
                    return retBytes1;
                }

            }

        }
        /// <summary>
        /// Does nothing when disabled in config, when the radio is not on, or when already running.
        /// As async void, a failing state query cannot be caught by the caller.
        /// </summary>
        public async void Start()
        {
            if (ble_watcher != 1) return;
            var btState = await BluetoothHelper.Instance.GetBluetoothState();
            if (btState != Windows.Devices.Radios.RadioState.On)
            {
                LogHelper.Debug($"BleWatcher:蓝牙未打开");
                return;
            }
            if (IsRunning) return;
            LogHelper.Debug($"启动BLE Watcher");

            // Removing before adding keeps a second Start, or one after a reset, from attaching
            // the handlers twice.
            bleWatcher.Received -= BleWatcher_Received;
            bleWatcher.Stopped -= BleWatcher_Stopped;

            bleWatcher.Received += BleWatcher_Received;
            bleWatcher.Stopped += BleWatcher_Stopped;
            bleWatcher.Start();
        }
        /// <summary>
        /// Detaches the handlers before stopping, so packets delivered during shutdown are not
        /// handled.
        /// </summary>
        public void Stop()
        {
            if (!IsRunning) return;
            bleWatcher.Received -= BleWatcher_Received;
            bleWatcher.Stopped -= BleWatcher_Stopped;
            bleWatcher.Stop();
        }

        /// <summary>
        /// Swaps the normal stopped handler for the reset one before stopping, so the restart
        /// happens only after the watcher has really stopped.
        /// </summary>
        public void ResetScan()
        {
            try
            {
                if (!IsRunning) return;
                bleWatcher.Received -= BleWatcher_Received;
                bleWatcher.Stopped -= BleWatcher_Stopped;
                bleWatcher.Stopped += BleWatcher_Stopped4Reset;
                bleWatcher.Stop();
            }
            catch (Exception e)
            {
                LogHelper.Debug(e.Message);
            }
        }

        private void BleWatcher_Stopped4Reset(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementWatcherStoppedEventArgs args)
        {
            // Detaches itself first, so the stopped event of the new watcher cannot start another
            // reset.
            bleWatcher.Stopped -= BleWatcher_Stopped4Reset;

            // Waits one second, then builds a fresh watcher and calls Start, which attaches the
            // handlers and checks the radio and config again.
            System.Timers.Timer tm = new System.Timers.Timer(1000);
            tm.Elapsed += delegate
            {
                tm.Stop();
                ResetBleWatcher();
                Start();
            };
            tm.Start();
        }
        #endregion

        /// <summary>
        /// Always returns an empty list; no device data is gathered here.
        /// </summary>
        public List<BeToPhysicalDevice> GetPhysicalDevice()
        {
            return new List<BeToPhysicalDevice>();
        }
    }
}
