/*
 * Payload for the SendFile event: target IP, transfer type, name list, device name.
 */
namespace QuickCastUI.Models
{
    public class SendFileEventModel
    {
        public string Ip { get; set; }
        public int TransferType { get; set; }
        public string NameList { get; set; }
        public string DeviceName { get; set; }
    }
}
