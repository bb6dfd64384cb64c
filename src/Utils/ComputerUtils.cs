/*
 * Gathers facts about the local machine through WMI, the environment and DNS, and a few over the
 * web. The constructor runs its lookups once and caches processor ID, disk serial, login name,
 * system type and memory in properties, while the address properties query again on every read.
 * NetStation chains two web requests. AutoUserName builds a per-machine name from the cached
 * processor ID and login name, Instance hands out one shared object created on first read, and
 * ThreadKill ends processes by executable name.
 */
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Net;
using System.Text.RegularExpressions;

namespace Velleno.Base.Utils
{
    public class ComputerUtils
    {
        private NetworkInterface[] _networkInfo;
        private static ComputerUtils _instance;

        public string CpuId { get; private set; }
        public string HardDiskId { get; private set; }
        /// <summary>
        /// Filled once at construction; reading it throws a plain Exception when the array is null
        /// or empty, so callers get an exception rather than an empty array.
        /// </summary>
        public NetworkInterface[] NetworkInfo
        {
            get
            {
                if (_networkInfo == null || _networkInfo.Length < 1)
                {
                    throw new Exception(" No network interfaces found.");
                }
                return _networkInfo;
            }
            private set { _networkInfo = value; }
        }
        public string LoginUserName { get; private set; }
        public String HostName
        {
            get { return System.Net.Dns.GetHostName(); }
            private set { }
        }
        public int ProcessorCount
        {
            get
            {
                return System.Environment.ProcessorCount;
            }
        }
        public bool Is64BitOperatingSystem
        {
            get
            {
                return System.Environment.Is64BitOperatingSystem;
            }
        }
        public bool Is64BitProcess
        {
            get
            {
                return System.Environment.Is64BitProcess;
            }
        }

        public string Ip4Address
        {
            get
            {
                string ip4 = "";
                // Takes the first address of the first adapter whose IPEnabled flag is true and
                // logs that adapter's caption, service, MAC and address to the console; with no
                // enabled adapter the result stays empty.
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if (!(bool)mo["IPEnabled"])
                    {
                        continue;
                    }
                    Console.WriteLine("{0}\n SVC: '{1}' MAC: [{2}] IP:[{3}]",
                      (string)mo["Caption"],
                     (string)mo["ServiceName"],
                     (string)mo["MACAddress"],
                      ((String[])mo["IPAddress"])[0]);

                    ip4 = ((String[])mo["IPAddress"])[0];
                    break;
                }
                return ip4;
            }
            private set { }
        }

        public IPHostEntry Ip4AddressX
        {
            get { return Dns.GetHostByName(Dns.GetHostName()); }
            private set { }
        }

        public string Ip6Address
        {
            // Returns whichever address the resolver lists first for the local host name, which
            // may be of either family; each read resolves again.
            get { return Dns.GetHostAddresses(Dns.GetHostName())[0].ToString(); }
            private set { }
        }
        public IPAddress[] IpAddress
        {
            get { return Dns.GetHostAddresses(Dns.GetHostName()); }
            private set { }
        }
        /// <summary> 
        /// 网络地址 
        /// </summary> 
        public string NetIP
        {
            get
            {
                string html = "";
                string url = "http://www.ip138.com/ip2city.asp";
                WebClient wc = new WebClient();
                try
                {
                    html = wc.DownloadString(url);
                    // Returns the text between the first '[' and the last ']': a page containing
                    // 'a [b] c' yields 'b'. Without brackets both indexes are -1, the length
                    // becomes -1 and Substring throws; then, as after a failed download, the
                    // result is an empty string.
                    return html.Substring(html.IndexOf('[') + 1, html.LastIndexOf(']') - (html.IndexOf('[') + 1));
                }
                catch { }
                finally { wc.Dispose(); }
                return "";
            }
        }
        /// <summary> 
        /// 网络位置 
        /// </summary> 
        public string NetStation
        {
            get
            {
                return GetNetStation(NetIP);
            }
        }
        public string SystemType { get; private set; }
        public string TotalPhysicalMemory { get; private set; }

        public static ComputerUtils Instance
        {
            get
            {
                // Created on first read; the constructor is public, so separate instances can
                // still be made, each repeating every lookup.
                if (_instance == null) _instance = new ComputerUtils();
                return _instance;
            }
        }

        public string AutoUserName
        {
            get
            {
                // Joins the cached processor ID, the login name and a fixed suffix, passes them to
                // Md5Utils.GetMD5_32 and upper-cases the result; both inputs are set at
                // construction and never change afterwards.
                return Md5Utils.GetMD5_32(CpuId + LoginUserName + "Velleno").ToUpper();
            }
        }

        public ComputerUtils()
        {
            HostName = GetHostName();
            // Every lookup runs here, so the first read of Instance pays for all the WMI queries;
            // the private Get methods catch their own failures and store fallback strings instead
            // of throwing.
            NetworkInfo = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            CpuId = GetCpuId();
            HardDiskId = GetHardDiskId();
            LoginUserName = GetLoginUserName();
            SystemType = GetSystemType();
            TotalPhysicalMemory = GetTotalPhysicalMemory();
        }

        #region 获取计算机信息方法和参数值
        public virtual string GetHostName()
        {
            return System.Net.Dns.GetHostName();
        }

        private string GetCpuId()
        {
            try
            {
                // Reads ProcessorId from the first processor instance only; any failure, including
                // a null value, makes the method return an empty string.
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();
                String strId = string.Empty;
                foreach (ManagementObject mo in moc)
                {
                    strId = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
                moc = null;
                mc = null;
                return strId;
            }
            catch { return ""; }
            finally { }


        }

        private string GetHardDiskId()
        {
            try
            {
                String strId = string.Empty;
                ManagementClass mc = new ManagementClass("Win32_PhysicalMedia");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Takes the first physical medium's serial; a null serial makes Trim throw,
                    // and the catch turns that into an empty string.
                    strId = (string)mo.Properties["SerialNumber"].Value;
                    break;
                }
                moc = null;
                mc = null;
                return strId.Trim();
            }
            catch { return ""; }
            finally { }
        }

        private string GetLoginUserName()
        {
            try
            {
                // Falls back to the literal 'unknow' if reading the user name throws.
                return System.Environment.UserName;
            }
            catch { return "unknow"; }
            finally { }
        }

        private string GetSystemType()
        {
            try
            {
                String systemType = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                // There is no break here, so with several instances the last one's value wins.
                foreach (ManagementObject mo in moc)
                {
                    systemType = mo["SystemType"].ToString();
                }
                moc = null;
                mc = null;
                return systemType;
            }
            catch { return "unknow"; }
            finally { }
        }

        private string GetTotalPhysicalMemory()
        {
            try
            {
                String memorySize = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // WMI reports the size in bytes, and it is kept as its string form; a failure
                    // yields an empty string here rather than 'unknow'.
                    memorySize = mo["TotalPhysicalMemory"].ToString();
                }
                moc = null;
                mc = null;
                return memorySize;
            }
            catch { return ""; }
        }

        #endregion

        /// 根据进程名称杀死进程 
        /// <param name="appName">The process name.</param> 
        public virtual bool ThreadKill(string appName)
        {
            bool bSuccess = false;
            System.Diagnostics.Process[] myproc = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process item in myproc)
            {
                // Process names carry no extension, so appName must end in '.exe' to match:
                // 'app.exe' matches a process named 'App'. Every match is killed, not only the
                // first, and the result is true if any matched; an exception from Kill is not
                // caught and ends the loop. Mono lists a process's threads as null entries.
                if (item.ProcessName.ToLower() + ".exe" == appName.ToLower())
                {
                    for (int i = 0; i < item.Threads.Count; i++)
                        if (item.Threads[i] != null) item.Threads[i].Dispose();
                    item.Kill();
                    bSuccess = true;
                }
            }
            return bSuccess;
        }

        public virtual string GetNetStation(string ip)
        {
            string result = "";
            string url = string.Format("http://www.ip138.com/ips1388.asp?ip={0}&action=2", ip);

            WebClient wc = new WebClient();
            string doc = "";
            try
            {
                doc = wc.DownloadString(url);
            }
            catch (WebException)
            {
                // A failed download returns an empty location string; exceptions of other types
                // propagate.
                return result;
            }
            finally
            {
                wc.Dispose();
            }

            // '.' does not cross line breaks, so the greedy match spans from the first to the last
            // '<li>' on a single line; with no match the result is empty. The two Replace calls
            // strip a fixed leading label and join the list items.
            string pattern = @"<li>.+<li>";
            result = Regex.Match(doc, pattern).ToString();
            result = result.Replace("<li>本站主数据：", "");
            result = result.Replace("</li><li>", "");

            return result;
        }


    }
}
