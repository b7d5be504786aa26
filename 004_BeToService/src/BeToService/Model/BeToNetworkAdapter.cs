/*
 * Holds one network adapter's addresses and an integer status.
 */
using System;

using BeToService.Def;

namespace BeToService.Model
{
    public class BeToNetworkAdapter
    {
        public String mac { get; set; }
        public String ipv4 { get; set; }
        public String ipv6 { get; set; }
        public Int32 status { get; set; }

    }
}
