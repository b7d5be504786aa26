using System;
using System.Collections.Generic;

using BeToService.Def;

namespace BeToService.Model
{
    /// <summary>
    /// Runtime state of one local stream and the remote peers attached to it. props is a public
    /// field rather than a property, so JSON serializers handle it differently.
    /// </summary>
    public class BeToStreamRunningStatus
    {
        public BeToFunctionDeviceInfo localFunDev { get; set; }
        public BeToDataStream localStream { get; set; }

        public Dictionary<String, BeToFunctionDeviceInfo> remoteStreams { get; set; }

        public Dictionary<String, Object> props;
    }
}
