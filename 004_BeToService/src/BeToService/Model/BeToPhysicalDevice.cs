/*
 * Models one machine: its identity, location, network state, nearby signals and the function
 * devices it hosts. It finds, adds, merges and removes function devices by uid. It also lists
 * stream pairs with a second machine. In every pair this machine's function devices give the
 * output stream and the other machine's give the input, and the pair is built by
 * BeToFunctionDevice.getMatchedStreams. function_devices must be non-null for every method here.
 */
using System;
using System.Collections.Generic;

using BeToService.Def;

namespace BeToService.Model
{
    public class BeToPhysicalDevice
    {
        public Int32 version { get; set; }

        public String uid { get; set; } 
        public String name { get; set; } 
        public String room_name { get; set; }
        public String current_room { get; set; }
        public Int32 current_room_size { get; set; }

        public Int32 type { get; set; }
        public String hardware_id { get; set; } 

        public String bluetooth { get; set; } 
        public String hotspot { get; set; } 
        public String connected_wifi { get; set; } 
        public String internet_svr { get; set; }
        public String authorization { get; set; }

        public String longitude { get; set; } 
        public String latitude { get; set; }
        public String address { get; set; } 
        public String hotspot_ip { get; set; } 
        public String group_code { get; set; }

        public String ip { get; set; }
        public Int32 port { get; set; }

        public Int32 is_connected { get; set; }
        public Int32 signal_strength { get; set; }

        public Int32 os { get; set; }
        public String os_version { get; set; }
 
        public List<BeToNetworkAdapter> network_info { get; set; }
        public List<BeToSignal> wifi_surround { get; set; }
        public List<BeToSignal> bluetooth_surround { get; set; }

        public List<BeToFunctionDevice> function_devices { get; set; }

        public List<BeToFunctionDevice> getFunctionDevices()
        {
            return function_devices;
        }

        /// <summary>
        /// Searches the function devices in list order and returns the first stream with this id,
        /// or null.
        /// </summary>
        public BeToDataStream getStream(String streamId)
        {
            foreach (var funDev in function_devices)
            {
                BeToDataStream stream = funDev.getStream(streamId);
                if (stream != null)
                    return stream;
            }
            return null;
        }

        /// <summary>
        /// Returns the first function device with this uid, or null.
        /// </summary>
        public BeToFunctionDevice getFunctionDevice(String funDevId)
        {
            foreach (var funDev in function_devices)
            {
                if (funDev.basicInfo.uid == funDevId)
                {
                    return funDev;
                }
            }
            return null;
        }

        /// <summary>
        /// A device whose uid is already present is merged through BeToFunctionDevice.update, which
        /// keeps the existing object in the list. Only an unknown uid is appended, so repeated
        /// announcements do not create duplicates.
        /// </summary>
        public Boolean AddOrUpdateFunctionDevice(BeToFunctionDevice funDev)
        {
            foreach (var f in function_devices)
            {
                if (f.basicInfo.uid == funDev.basicInfo.uid)
                {
                    return f.update(funDev);
                }
            }

            function_devices.Add(funDev);

            return true;
        }

        /// <summary>
        /// Removes only the first function device with this uid and returns it. The result is null
        /// if none matched.
        /// </summary>
        public BeToFunctionDevice RemoveFunctionDevice(String funDevId)
        {
            for (int i = 0; i < function_devices.Count; i++)
            {
                if (function_devices[i].basicInfo.uid == funDevId)
                { 
                    var funDev = function_devices[i];
                    function_devices.RemoveAt(i);
                    return funDev;
                }
            }
            return null;
        }

        /// <summary>
        /// Tries every pair of (function device here, function device on phyDev). With 2 devices
        /// here and 3 on phyDev that is up to 6 getMatchedStreams calls. A devType other than
        /// unknown skips any device of another type on either side, so only same-type pairs are
        /// matched. Each pair found becomes an entry that starts paused.
        /// </summary>
        public List<BeToMatchedStreamInfo> getMatchedStreams(BeToPhysicalDevice phyDev, Definition.BETO_FUNCTION_DEVICE_TYPE devType = Definition.BETO_FUNCTION_DEVICE_TYPE.unknown)
        {
            List<BeToMatchedStreamInfo> matchedStreams = new List<BeToMatchedStreamInfo>();
            foreach (var funDev in function_devices)
            {
                // With the default unknown, no device is filtered out.
                if (devType != Definition.BETO_FUNCTION_DEVICE_TYPE.unknown &&
                    funDev.basicInfo.type != (int)devType)
                {
                    continue;
                }

                foreach (var funDev1 in phyDev.function_devices)
                {
                    if (devType != Definition.BETO_FUNCTION_DEVICE_TYPE.unknown &&
                        funDev1.basicInfo.type != (int)devType)
                    {
                        continue;
                    }

                    Dictionary<BeToDataStream, BeToDataStream> s = funDev.getMatchedStreams(funDev1);
                    foreach (var s1 in s)
                    {
                        matchedStreams.Add(new BeToMatchedStreamInfo()
                        {
                            output_function_device = funDev.basicInfo,
                            output_stream_id = s1.Key.id,
                            output_stream_category = (int)s1.Key.stream_category,

                            input_function_device = funDev1.basicInfo,
                            input_stream_id = s1.Value.id,
                            input_stream_category = (int)s1.Value.stream_category,

                            status = Definition.MATCHED_STREAM_STATUS.pause
                        });
                    }
                }
            }

            return matchedStreams;
        }

        /// <summary>
        /// Unlike getMatchedStreams, devType here filters only phyDev's function devices; every
        /// function device on this machine is tried. Entries also start paused.
        /// </summary>
        public List<BeToMatchedStreamInfo> getMatchedStreamsBySpecification(BeToPhysicalDevice phyDev, Definition.BETO_FUNCTION_DEVICE_TYPE devType, Definition.BETO_DATA_DIRECTION dataDirection)
        {
            List<BeToMatchedStreamInfo> matchedStreams = new List<BeToMatchedStreamInfo>();
            foreach (var funDev in function_devices)
            {
                foreach (var funDev1 in phyDev.function_devices)
                {
                    if (devType != Definition.BETO_FUNCTION_DEVICE_TYPE.unknown &&
                        funDev1.basicInfo.type != (int)devType)
                    {
                        continue;
                    }

                    Dictionary<BeToDataStream, BeToDataStream> s = funDev.getMatchedStreams(funDev1);
                    foreach (var s1 in s)
                    {
                        // Every pair is outbound on the key side, this machine's stream, and inbound
                        // on the value side. The direction is that of this machine's stream, so
                        // outbound keeps every pair and inbound none.
                        if (dataDirection != Definition.BETO_DATA_DIRECTION.unknown)
                        {
                            if ((int)dataDirection != s1.Key.direction)
                            {
                                continue;
                            }
                        }

                        matchedStreams.Add(new BeToMatchedStreamInfo()
                        {
                            output_function_device = funDev.basicInfo,
                            output_stream_id = s1.Key.id,
                            output_stream_category = (int)s1.Key.stream_category,

                            input_function_device = funDev1.basicInfo,
                            input_stream_id = s1.Value.id,
                            input_stream_category = (int)s1.Value.stream_category,

                            status = Definition.MATCHED_STREAM_STATUS.pause
                        });
                    }
                }
            }

            return matchedStreams;
        }

        /// <summary>
        /// Uses the same loops and type filter as getMatchedStreams, but returns true at the first
        /// pair found instead of building the list. It returns false when nothing pairs.
        /// </summary>
        public Boolean hasMatchedStream(BeToPhysicalDevice phyDev, Definition.BETO_FUNCTION_DEVICE_TYPE devType = Definition.BETO_FUNCTION_DEVICE_TYPE.unknown)
        {
            foreach (var funDev in function_devices)
            {
                if (devType != Definition.BETO_FUNCTION_DEVICE_TYPE.unknown &&
                    funDev.basicInfo.type != (int)devType)
                {
                    continue;
                }

                foreach (var funDev1 in phyDev.function_devices)
                {
                    if (devType != Definition.BETO_FUNCTION_DEVICE_TYPE.unknown &&
                        funDev1.basicInfo.type != (int)devType)
                    {
                        continue;
                    }

                    if (funDev.getMatchedStreams(funDev1).Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Lists this machine's fields followed by each function device's description, which needs
        /// every basicInfo to be set.
        /// </summary>
        public String description()
        {
            String desc = "name: " + name + ",\n";
            desc += "type: " + type + ",\n";
            desc += "bluetooth: " + bluetooth + ",\n";
            desc += "ip: " + ip + ",\n";
            desc += "port: " + port + ",\n";
            desc += "function devices: \n";
            foreach(var f in function_devices)
            {
                desc += f.description();
            }

            return desc;
        }
    }
}
