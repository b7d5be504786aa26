using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;

namespace ZenleZo.Tools.Utils.WlanClient
{
    /// <summary>
    /// Upload and download speed of each network adapter, from the "Network Interface" performance
    /// counters, refreshed every second while monitoring.
    /// </summary>
    public class NetworkMonitor
    {
        private Timer timer = new Timer(1000);

        public List<NetworkAdapter> Adapters { get; } = new List<NetworkAdapter>();

        public NetworkMonitor()
        {
            foreach (string name in new PerformanceCounterCategory("Network Interface").GetInstanceNames())
                Adapters.Add(new NetworkAdapter(name));
            timer.Elapsed += (sender, e) => Adapters.ForEach(o => o.Refresh());
        }

        public void StartMonitoring()
        {
            Adapters.ForEach(o => o.Refresh());
            timer.Start();
        }

        public void StopMonitoring()
        {
            timer.Stop();
        }

        /// <summary>
        /// Counter instance names write ( ) # \ / as [ ] _ _ _, so an adapter's description becomes its
        /// instance name the same way.
        /// </summary>
        public static string RemoveInvalidPerformanceCountInstanceNameCharacters(string name)
        {
            return name.Replace('(', '[').Replace(')', ']').Replace('#', '_').Replace('\\', '_').Replace('/', '_');
        }
    }

    public class NetworkAdapter
    {
        private readonly PerformanceCounter uploadCounter;
        private readonly PerformanceCounter downloadCounter;

        public NetworkAdapter(string name)
        {
            Name = name;
            uploadCounter = new PerformanceCounter("Network Interface", "Bytes Sent/sec", name);
            downloadCounter = new PerformanceCounter("Network Interface", "Bytes Received/sec", name);
        }

        public string Name { get; }

        /// <summary>
        /// Bits per second, over the last second.
        /// </summary>
        public double UploadSpeed { get; private set; }

        public double DownloadSpeed { get; private set; }

        internal void Refresh()
        {
            UploadSpeed = uploadCounter.NextValue() * 8;
            DownloadSpeed = downloadCounter.NextValue() * 8;
        }
    }
}
