/*
 * Describes one output-to-input stream pair between two function devices and its running status.
 * Helpers give a task key for the pair and pick either side by physical device id.
 */
using System;

using BeToService.Def;

namespace BeToService.Model
{
    public class BeToMatchedStreamInfo
    {
        public BeToFunctionDeviceInfo output_function_device { get; set; }
        public String output_stream_id { get; set; }
        public Int32 output_stream_category { get; set; }

        public BeToFunctionDeviceInfo input_function_device { get; set; }
        public String input_stream_id { get; set; }
        public Int32 input_stream_category { get; set; }

        public Definition.MATCHED_STREAM_STATUS status { get; set; }

        /// <summary>
        /// For output stream "a1" and input stream "b2" the id is "a1_b2", so swapping the sides
        /// gives a different id.
        /// </summary>
        public String getTaskId()
        {
            return output_stream_id + "_" + input_stream_id;
        }

        /// <summary>
        /// The input side is checked first, so when both sides share the physical device id the
        /// input side is returned. A tuple of two nulls means neither side is on that device.
        /// </summary>
        public Tuple<BeToFunctionDeviceInfo, String> getStreamIn(String physicalDevId)
        {
            if(input_function_device.physical_device_id == physicalDevId)
            {
                return new Tuple<BeToFunctionDeviceInfo, String>(input_function_device, input_stream_id);
            }
            else if(output_function_device.physical_device_id == physicalDevId)
            {
                return new Tuple<BeToFunctionDeviceInfo, String>(output_function_device, output_stream_id);
            }
            return new Tuple<BeToFunctionDeviceInfo, String>(null, null);
        }

        /// <summary>
        /// Mirrors getStreamIn: for the same id, it returns the side getStreamIn does not. When
        /// both sides share the id, the output side comes back. When neither matches, both items
        /// are null.
        /// </summary>
        public Tuple<BeToFunctionDeviceInfo, String> getStreamNotIn(String physicalDevId)
        {
            if (input_function_device.physical_device_id == physicalDevId)
            {
                return new Tuple<BeToFunctionDeviceInfo, String>(output_function_device, output_stream_id);
            }
            else if (output_function_device.physical_device_id == physicalDevId)
            {
                return new Tuple<BeToFunctionDeviceInfo, String>(input_function_device, input_stream_id);
            }
            return new Tuple<BeToFunctionDeviceInfo, String>(null, null);
        }
    }
}
