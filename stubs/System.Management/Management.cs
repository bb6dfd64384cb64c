/*
 * Stand-in for Windows' WMI (System.Management), which Mono leaves unimplemented. It holds only what
 * ComputerUtils calls and answers its four classes from this machine's real facts: /proc/cpuinfo,
 * /proc/meminfo, /sys/block, Environment and NetworkInterface. A fact the machine doesn't have stays
 * null, as WMI would leave it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            List<Dictionary<string, object>> instances = new List<Dictionary<string, object>>();
            // A class name other than these four gives an empty collection here, while WMI throws
            // a ManagementException for a class it does not know once the instances are read.
            switch (className)
            {
                case "Win32_Processor":
                    instances.Add(new Dictionary<string, object> { { "ProcessorId", ProcessorId() } });
                    break;
                case "Win32_PhysicalMedia":
                    foreach (string disk in Directory.GetDirectories("/sys/block").Where(d => Directory.Exists(Path.Combine(d, "device"))))
                    {
                        string serial = Path.Combine(disk, "device/serial");
                        instances.Add(new Dictionary<string, object> { { "SerialNumber", File.Exists(serial) ? File.ReadAllText(serial).Trim() : null } });
                    }
                    break;
                case "Win32_ComputerSystem":
                    string memTotal = File.ReadAllLines("/proc/meminfo").FirstOrDefault(l => l.StartsWith("MemTotal:"));
                    instances.Add(new Dictionary<string, object>
                    {
                        { "SystemType", Environment.Is64BitOperatingSystem ? "x64-based PC" : "X86-based PC" },
                        { "TotalPhysicalMemory", memTotal == null ? null : (object)(ulong.Parse(memTotal.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024) }
                    });
                    break;
                case "Win32_NetworkAdapterConfiguration":
                    foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    {
                        string[] addresses = ni.GetIPProperties().UnicastAddresses.Select(a => a.Address)
                            .OrderBy(a => a.AddressFamily == AddressFamily.InterNetwork ? 0 : 1).Select(a => a.ToString()).ToArray();
                        bool enabled = ni.OperationalStatus == OperationalStatus.Up && addresses.Length > 0;
                        string mac = string.Join(":", ni.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                        instances.Add(new Dictionary<string, object>
                        {
                            { "IPEnabled", enabled },
                            { "Caption", ni.Description },
                            { "ServiceName", ni.Name },
                            { "MACAddress", mac == "" ? null : mac },
                            { "IPAddress", enabled ? addresses : null }
                        });
                    }
                    break;
            }
            return new ManagementObjectCollection(instances.Select(p => new ManagementObject(p)).ToList());
        }

        /// <summary>
        /// The processor signature (family, model, stepping) as WMI's 16 hex digits; null where
        /// /proc/cpuinfo doesn't give it.
        /// </summary>
        private static string ProcessorId()
        {
            Dictionary<string, string> cpu = new Dictionary<string, string>();
            foreach (string line in File.ReadLines("/proc/cpuinfo").TakeWhile(l => l.Trim() != ""))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    cpu[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            int family, model, stepping;
            if (!cpu.ContainsKey("cpu family") || !int.TryParse(cpu["cpu family"], out family)
                || !int.TryParse(cpu["model"], out model) || !int.TryParse(cpu["stepping"], out stepping))
            {
                return null;
            }
            int extFamily = family > 15 ? family - 15 : 0;
            // Only the CPUID signature fills the value, so its upper eight hex digits stay zero,
            // unlike WMI, whose ProcessorId usually holds the processor's feature flags there.
            long signature = (extFamily << 20) | ((model >> 4) << 16) | (Math.Min(family, 15) << 8) | ((model & 15) << 4) | stepping;
            return signature.ToString("X16");
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> values;

        internal ManagementObject(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(values); }
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyData this[string propertyName]
        {
            // An unknown property name throws KeyNotFoundException from the dictionary here, where
            // WMI throws a ManagementException.
            get { return new PropertyData(values[propertyName]); }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
