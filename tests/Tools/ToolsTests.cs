/*
 * Small checks on shared helpers: the projection code that encodes a display's IP and decodes it
 * against the sender's IP, cutting a name to a byte count without splitting a character, the
 * signature check on an unsigned file, and which Wi-Fi names count as the display's hotspot.
 */
using ZenleZo.Tools.Utils;
using Xunit;

namespace Tests.Tools
{
    public class ToolsTests
    {
        [Fact]
        public void ScreenCodeGivesTheDisplaysIpOnTheSameNetwork()
        {
            int code = IPZip.GenerateProjectionCode("192.168.1.23");
            Assert.Equal("192.168.1.23", IPZip.decodeCodeWithSourceIp("192.168.5.7", code));
            // the code's check digit is made from the first two octets: another network gives nothing
            Assert.Equal("", IPZip.decodeCodeWithSourceIp("10.0.5.7", code));
        }

        [Fact]
        public void NameIsCutToWholeCharactersWithinTheByteCount()
        {
            // A CJK character takes 3 bytes in UTF-8, so a 3-byte limit keeps only "a" while "a中"
            // needs 4; a limit above the length returns the whole string.
            Assert.Equal("a", SplitWorld.SubString("a中b", 3));
            Assert.Equal("a中", SplitWorld.SubString("a中b", 4));
            Assert.Equal("abc", SplitWorld.SubString("abc", 9));
        }

        [Fact]
        public void AnUnsignedFileFailsTheSignatureCheck()
        {
            Assert.False(DigiCert.IsValidDigiCert(typeof(ToolsTests).Assembly.Location));
        }

        [Fact]
        public void OnlyTheDisplaysHotspotNamesCountAsHotspot()
        {
            Assert.True(WlanHelper.IsHotspot("ThinkVision_1A2B"));
            Assert.True(WlanHelper.IsHotspot("thinkplus_1A2B"));
            Assert.False(WlanHelper.IsHotspot("thinkvision_1A2B3"));
            Assert.False(WlanHelper.IsHotspot("Office"));
        }
    }
}
