/*
 * Converts device data into the bindable form: To builds a new PhysicalDeviceModel from a
 * BeToPhysicalDevice, and Update copies one PhysicalDeviceModel's values onto another in place, so
 * bindings to the existing object see each changed property.
 */
using ZenleZo.Model;

namespace QuickCastUI.Models
{
    public class ToModel
    {
        public static PhysicalDeviceModel To(BeToPhysicalDevice dev)
        {
            PhysicalDeviceModel model = new PhysicalDeviceModel();

            model.uid = dev.uid;
            model.name = dev.name;
            // roomName and screenCode go through setters that drop empty values; with room_name
            // empty and screenCode set, deviceName shows the screen code.
            model.roomName = dev.room_name;
            model.ip = dev.ip;
            model.isConnected = dev.is_connected;
            model.groupCode = dev.group_code;
            model.bluetooth = dev.bluetooth;
            model.connectedWifi = dev.connected_wifi;
            model.currentRoom = dev.current_room;
            model.currentRoomSize = dev.current_room_size;
            model.hardwareId = dev.hardware_id;
            model.hotspot = dev.hotspot;
            model.screenCode = dev.screenCode;

            model.port = dev.port;
            model.type = dev.type;
            model.hotspotIp = dev.hotspot_ip;

            model.osVersion = dev.os_version;
            model.os = dev.os;

            return model;
        }

        /// <summary>
        /// Copies field by field; because roomName and screenCode ignore empty input, an empty
        /// value in dev leaves oldDev's previous name or code in place, and showRecord is not
        /// copied.
        /// </summary>
        public static void Update(PhysicalDeviceModel oldDev, PhysicalDeviceModel dev)
        {
            oldDev.uid = dev.uid;
            oldDev.name = dev.name;
            oldDev.roomName = dev.roomName;
            oldDev.ip = dev.ip;
            oldDev.isConnected = dev.isConnected;
            oldDev.groupCode = dev.groupCode;
            oldDev.bluetooth = dev.bluetooth;
            oldDev.connectedWifi = dev.connectedWifi;
            oldDev.currentRoom = dev.currentRoom;
            oldDev.currentRoomSize = dev.currentRoomSize;
            oldDev.hardwareId = dev.hardwareId;
            oldDev.hotspot = dev.hotspot;
            oldDev.screenCode = dev.screenCode;

            oldDev.port = dev.port;
            oldDev.type = dev.type;
            oldDev.hotspotIp = dev.hotspotIp;

            oldDev.osVersion = dev.osVersion;
            oldDev.os = dev.os;

        }
    }
}
