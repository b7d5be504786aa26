/*
 * Checks the ZenleZo Services layer after the shared start-up done by ZenleZoOnLinux: the local
 * device record and config it fills in, and how the device registry reacts to discovery events
 * raised on it. A display found once is listed, found again with a new IP is refreshed, renamed is
 * passed on and announced again as discovered, and past the offline limit is removed with a leave
 * event. Handlers added to the Services singleton are removed in finally, so later tests in the
 * collection get no stray callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using global::ZenleZo;
using global::ZenleZo.Bluetooth;
using global::ZenleZo.Model;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.ZenleZo
{
    [Collection("ZenleZo")]
    public class ServicesTests
    {
        [Fact]
        public void InitFillsTheLocalDeviceAndRaisesServicesInited()
        {
            // Inited reports that the shared start-up finished; the rest reads what it left
            // behind.
            Assert.True(ZenleZoOnLinux.Inited);
            var device = Services.LocalDevice;
            // WMI gives no MAC here, so the id is empty; uid and current room are the same value.
            Assert.Equal(device.hardware_id, device.uid);
            Assert.Equal(device.hardware_id, device.current_room);
            Assert.Equal(3, device.type);
            Assert.Equal(Environment.MachineName, device.name);
            Assert.Equal(ZenleZoOnLinux.RoomName, device.room_name);
            Assert.Equal(1, device.os);
            Assert.Equal(global::ZenleZo.Tools.Utils.Utility.GetLocalIP(), device.ip);
            // The chosen MQTT port lies between 30000 and 32000 and is written to config.json
            // under local_mqtt_port in the app folder; start-up also stores a first launch time.
            Assert.InRange(ZenleZoOnLinux.InitedPort, 30000, 32000);
            var config = JObject.Parse(File.ReadAllText(Path.Combine(Setting.AppFolder, "config.json")));
            Assert.Equal(ZenleZoOnLinux.InitedPort, (int)config["local_mqtt_port"]);
            Assert.NotNull(Setting.FirstLunchTime);
        }

        [Fact]
        public void RegistryFollowsADisplaySeenAgainRenamedAndGone()
        {
            Assert.True(ZenleZoOnLinux.Inited);
            PhysicalDeviceFoundMsg refreshed = null, discovered = null;
            DevicePropChangedMsg updated = null;
            PhysicalDeviceLeaveMsg leaved = null;
            EventHandler<PhysicalDeviceFoundMsg> onRefreshed = (s, e) => refreshed = e;
            EventHandler<PhysicalDeviceFoundMsg> onDiscovered = (s, e) => discovered = e;
            EventHandler<DevicePropChangedMsg> onUpdated = (s, e) => updated = e;
            EventHandler<PhysicalDeviceLeaveMsg> onLeaved = (s, e) => leaved = e;
            Services.Instance.PhysicalDeviceRefreshed += onRefreshed;
            Services.Instance.PhysicalDeviceDiscovered += onDiscovered;
            Services.Instance.PhysicalDeviceUpdated += onUpdated;
            Services.Instance.PhysicalDeviceLeaved += onLeaved;
            try
            {
                const string id = "A0B1C2D3E4F5";
                // A first discovery adds the display to DeviceHelper without raising Refreshed.
                ZenleZoOnLinux.Raise("PhysicalDeviceDiscovered", Found(id, "192.0.2.10"));
                Assert.Null(refreshed);
                Assert.True(DeviceHelper.HasDevice(id));

                // The same hardware id with a new IP raises Refreshed with the new address, and
                // the registry's copy now has it too.
                ZenleZoOnLinux.Raise("PhysicalDeviceDiscovered", Found(id, "192.0.2.11"));
                Assert.Equal("192.0.2.11", refreshed.physicalDevice.ip);
                Assert.Equal("192.0.2.11", DeviceHelper.GetDevice(id).ip);

                var rename = new DevicePropChangedMsg() { physical_device_id = id };
                rename.props["room_name"] = "Board Room";
                // A property change raised as Refreshed is passed on as Updated and also raises
                // Discovered again with foundBy 2 and the stored device, which now has the new
                // room name and still the last IP.
                ZenleZoOnLinux.Raise("PhysicalDeviceRefreshed", rename);
                Assert.Same(rename, updated);
                Assert.Equal(2, discovered.foundBy);
                Assert.Equal("Board Room", discovered.physicalDevice.room_name);
                Assert.Equal("192.0.2.11", discovered.physicalDevice.ip);

                // Last packet older than signal_lost_duration (60 s): the offline check reports it gone.
                var lastSeen = (ConcurrentDictionary<string, DateTime>)ZenleZoOnLinux.Get(ZenleZoOnLinux.Watcher, "dicLastReceiveAdvertisement");
                lastSeen[id] = DateTime.Now.AddSeconds(-61);
                ZenleZoOnLinux.Call(ZenleZoOnLinux.Watcher, "TmCheckOfflineDevice_Elapsed", null, null);
                Assert.Equal(id, leaved.deviceId);
                // The leave event carries the Bluetooth source the display was found by, and the
                // id leaves the registry.
                Assert.Equal((int)FoundBy.Bluetooth, leaved.foundBy);
                Assert.False(DeviceHelper.HasDevice(id));
            }
            finally
            {
                Services.Instance.PhysicalDeviceRefreshed -= onRefreshed;
                Services.Instance.PhysicalDeviceDiscovered -= onDiscovered;
                Services.Instance.PhysicalDeviceUpdated -= onUpdated;
                Services.Instance.PhysicalDeviceLeaved -= onLeaved;
            }
        }

        [Fact]
        public void RenameOfAnUnknownDisplayIsPassedOnWithoutListingIt()
        {
            DevicePropChangedMsg updated = null;
            PhysicalDeviceFoundMsg discovered = null;
            EventHandler<DevicePropChangedMsg> onUpdated = (s, e) => updated = e;
            EventHandler<PhysicalDeviceFoundMsg> onDiscovered = (s, e) => discovered = e;
            Services.Instance.PhysicalDeviceUpdated += onUpdated;
            Services.Instance.PhysicalDeviceDiscovered += onDiscovered;
            try
            {
                // An id that was never discovered: the change is still passed on as Updated, but
                // no Discovered event follows and the registry gains no entry.
                var rename = new DevicePropChangedMsg() { physical_device_id = "C00000000001" };
                rename.props["room_name"] = "Board Room";
                ZenleZoOnLinux.Raise("PhysicalDeviceRefreshed", rename);
                Assert.Same(rename, updated);
                Assert.Null(discovered);
                Assert.False(DeviceHelper.HasDevice("C00000000001"));
            }
            finally
            {
                Services.Instance.PhysicalDeviceUpdated -= onUpdated;
                Services.Instance.PhysicalDeviceDiscovered -= onDiscovered;
            }
        }

        /// <summary>
        /// Builds a Bluetooth discovery message for a device of type 1 with the given hardware id
        /// and IP.
        /// </summary>
        private static PhysicalDeviceFoundMsg Found(string id, string ip)
        {
            return new PhysicalDeviceFoundMsg()
            {
                foundBy = (int)FoundBy.Bluetooth,
                physicalDevice = new BeToPhysicalDevice() { hardware_id = id, ip = ip, type = 1 }
            };
        }
    }
}
