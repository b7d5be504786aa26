/*
 * Helpers comparing ids against the local device in GlobalProperty.Instance.LocalDevice.
 */
using QuickCastUI.Models;
using System;

namespace QuickCastUI.Utils
{
    /// <summary>
    /// 处理全局方法
    /// </summary>
    public class GlobalHelper
    {
        public static bool IsLocal(string deviceId)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || GlobalProperty.Instance.LocalDevice == null)
                return false;
            // Ordinal, case-sensitive match against the local hardware_id; false for a blank id or
            // when no local device is set.
            return GlobalProperty.Instance.LocalDevice.hardware_id.Equals(deviceId);
        }

        public static bool IsLocalDeviceInPublicRoom() {
            // True when there is no local device, or its current_room is blank, equals
            // Guid.Empty's string form, or equals its own hardware_id; false only when
            // current_room names some other id.
            if (GlobalProperty.Instance.LocalDevice == null || string.IsNullOrWhiteSpace(GlobalProperty.Instance.LocalDevice.current_room) ||
                 GlobalProperty.Instance.LocalDevice.current_room.Equals(Guid.Empty.ToString()) || GlobalProperty.Instance.LocalDevice.current_room.Equals(GlobalProperty.Instance.LocalDevice.hardware_id)
                )
                return true;
            return false;
        }
    }
}
