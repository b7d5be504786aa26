/*
 * Drives the BLE watcher and publisher through the ZenleZoOnLinux helpers, which reach private
 * members by name: joining the two advertised pieces of a room name, deciding when the
 * advertisement must be rebuilt, and the timer pass that reports silent or weak devices as gone.
 * The ZenleZo collection keeps these tests from running in parallel with the services tests that
 * use the same watcher and Services singleton. The tests that change LocalDevice or add a handler
 * restore them in finally.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using global::ZenleZo;
using global::ZenleZo.Model;
using Xunit;

namespace Tests.ZenleZo
{
    /// <summary>
    /// The parts of BLE advertising and scanning that run without WinRT. A long room name goes on air
    /// in two pieces, its first 8 UTF-8 bytes + '$' and '$' + its last 8 bytes.
    /// </summary>
    [Collection("ZenleZo")]
    public class BleTests
    {
        /// <summary>
        /// Calls the watcher's private GetFullDevNameBytes with the full name's byte count, the
        /// previously joined bytes, the new piece and the separator, and decodes the result as
        /// UTF-8.
        /// </summary>
        private static string Join(string name, string oldPiece, string newPiece)
        {
            var bytes = (byte[])ZenleZoOnLinux.Call(ZenleZoOnLinux.Watcher, "GetFullDevNameBytes",
                Encoding.UTF8.GetByteCount(name), Encoding.UTF8.GetBytes(oldPiece), Encoding.UTF8.GetBytes(newPiece), '$');
            return Encoding.UTF8.GetString(bytes);
        }

        [Fact]
        public void RoomNamePiecesJoinInEitherOrder()
        {
            // The 14-byte name is rebuilt from its first 8 bytes and its last 8 bytes, which
            // overlap in "GH", and the order they arrive in does not matter.
            Assert.Equal("ABCDEFGHIJKLMN", Join("ABCDEFGHIJKLMN", "ABCDEFGH$", "$GHIJKLMN"));
            Assert.Equal("ABCDEFGHIJKLMN", Join("ABCDEFGHIJKLMN", "$GHIJKLMN", "ABCDEFGH$"));
        }

        [Fact]
        public void JoinedNameIsKeptUntilAPieceDiffers()
        {
            // With only one piece known, the result is that piece as given; once the name is
            // whole, a further piece that agrees with it leaves it unchanged.
            Assert.Equal("ABCDEFGH$", Join("ABCDEFGHIJ", "ABCDEFGH$", "ABCDEFGH$"));
            Assert.Equal("ABCDEFGHIJ", Join("ABCDEFGHIJ", "ABCDEFGHIJ", "$CDEFGHIJ"));
            // renamed: a piece that no longer matches the joined name starts it again
            Assert.Equal("$CDEFGHXY", Join("ABCDEFGHXY", "ABCDEFGHIJ", "$CDEFGHXY"));
            // a piece without '$' is a whole short name
            Assert.Equal("Room 2", Join("Room 2", "ABCDEFGHIJ", "Room 2"));
        }

        [Fact]
        public void AdvertisementIsRebuiltWhenTheLocalDeviceChanges()
        {
            var publisher = ZenleZoOnLinux.Publisher;
            var saved = Services.LocalDevice;
            Services.LocalDevice = new BeToPhysicalDevice() { hardware_id = "0A0B0C0D0E0F", ip = "192.0.2.5", port = 30001, room_name = "Room 7" };
            try
            {
                ZenleZoOnLinux.Set(publisher, "ipInAdvertisement", "192.0.2.5");
                ZenleZoOnLinux.Set(publisher, "portInAdvertisement", 30001);
                ZenleZoOnLinux.Set(publisher, "roomNameInAdvertisement", "Room 7");
                Services.LocalDevice.hotspot_ip = "192.0.2.99";
                // The hotspot address is not among the fields compared, so changing it needs no
                // rebuild; a port that differs from the advertised one does.
                Assert.False(publisher.NeedResetAdvertisement());

                Services.LocalDevice.port = 30002;
                Assert.True(publisher.NeedResetAdvertisement());
            }
            finally
            {
                Services.LocalDevice = saved;
            }
        }

        [Fact]
        public void OfflineCheckReportsOnlyDevicesSilentOrWeakTooLong()
        {
            string leaved = null;
            EventHandler<PhysicalDeviceLeaveMsg> onLeaved = (s, e) => leaved += e.deviceId + ";";
            Services.Instance.PhysicalDeviceLeaved += onLeaved;
            try
            {
                var lastSeen = (ConcurrentDictionary<string, DateTime>)ZenleZoOnLinux.Get(ZenleZoOnLinux.Watcher, "dicLastReceiveAdvertisement");
                var firstWeak = (ConcurrentDictionary<string, DateTime>)ZenleZoOnLinux.Get(ZenleZoOnLinux.Watcher, "dicLastWeakSignalStrength");
                // Device 1 has been silent for 30 s, under the limit; device 2 is heard now but
                // has been weak for 61 s, so only device 2 is reported and dropped from the
                // last-seen map.
                lastSeen["B00000000001"] = DateTime.Now.AddSeconds(-30);
                lastSeen["B00000000002"] = DateTime.Now;
                firstWeak["B00000000002"] = DateTime.Now.AddSeconds(-61);
                // The timer handler is called directly with a null sender and null args.
                ZenleZoOnLinux.Call(ZenleZoOnLinux.Watcher, "TmCheckOfflineDevice_Elapsed", null, null);
                Assert.Equal("B00000000002;", leaved);
                Assert.False(lastSeen.ContainsKey("B00000000002"));
                Assert.True(lastSeen.ContainsKey("B00000000001"));
            }
            finally
            {
                Services.Instance.PhysicalDeviceLeaved -= onLeaved;
            }
        }
    }
}
