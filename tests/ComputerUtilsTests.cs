/*
 * Checks the facts ComputerUtils.Instance reports against Environment and an independent MD5. The
 * network lookups are tested through a local Python server, reached by setting
 * WebRequest.DefaultWebProxy to its port; each network test puts the old proxy back in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Velleno.Base.Utils;
using Xunit;

namespace Velleno.Base.Tests
{
    public class ComputerUtilsTests
    {
        [Fact]
        public void MachineFacts_ComeFromThisMachine()
        {
            ComputerUtils computer = ComputerUtils.Instance;
            string md5;
            using (MD5 hash = MD5.Create())
            {
                // The expected AutoUserName is MD5 over CpuId, LoginUserName and the fixed suffix,
                // written as uppercase hex ("X2"), unlike the lowercase Md5Utils.GetMD5_32.
                md5 = string.Concat(hash.ComputeHash(Encoding.UTF8.GetBytes(computer.CpuId + computer.LoginUserName + "Velleno")).Select(b => b.ToString("X2")));
            }

            Assert.Equal(Environment.ProcessorCount, computer.ProcessorCount);
            Assert.Equal(Environment.UserName, computer.LoginUserName);
            Assert.Matches("^[0-9A-F]{16}$", computer.CpuId);
            Assert.Equal(Environment.Is64BitOperatingSystem ? "x64-based PC" : "X86-based PC", computer.SystemType);
            // The lower bound 1L << 26 is 67,108,864 bytes (64 MiB); the value must also parse as
            // a long.
            Assert.InRange(long.Parse(computer.TotalPhysicalMemory), 1L << 26, long.MaxValue);
            Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, IPAddress.Parse(computer.Ip4Address).AddressFamily);
            Assert.Equal(md5, computer.AutoUserName);
        }

        [Fact]
        public void NetIPAndNetStation_ReadTheLookupSite()
        {
            int port = Helpers.FreePort();
            Process server = Helpers.StartServer("python3", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IpLookup", "server.py") + " " + port, port);
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            try
            {
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);

                Assert.Equal("127.0.0.1", ComputerUtils.Instance.NetIP);
                Assert.Equal("本机地址", ComputerUtils.Instance.NetStation);
                Assert.Equal("局域网", ComputerUtils.Instance.GetNetStation("192.168.1.20"));
            }
            finally
            {
                // Runs even when an assert fails, so later tests get the default proxy back and
                // the server process does not outlive the test.
                WebRequest.DefaultWebProxy = proxy;
                server.Kill();
            }
        }

        [Fact]
        public void NetIPAndGetNetStation_AreEmpty_WhenTheDownloadFails()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            try
            {
                // A fresh free port has no listener, so every lookup through the proxy fails and
                // both values are expected to be empty strings.
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Helpers.FreePort());

                Assert.Equal("", ComputerUtils.Instance.GetNetStation("127.0.0.1"));
                Assert.Equal("", ComputerUtils.Instance.NetIP);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
