/*
 * Runs ApplicationUtils against a separate DatacenterService process. xUnit builds a new instance
 * for each test, so each test gets its own folder, a data file whose help and download addresses
 * are marker scripts, a service on a free port, and this assembly's .config rewritten to that
 * address. Help and download are proved by the marker file a script leaves when started, and the
 * data report by the line the service appends to its log. Dispose kills the service and puts back
 * the original .config text and configuration system.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using Velleno.Base.Utils;
using Xunit;

namespace Velleno.Base.Tests
{
    /// <summary>
    /// ApplicationUtils against the Datacenter stand-in, started on a free port with the client
    /// endpoint in this assembly's .config pointed at it.
    /// </summary>
    public class ApplicationUtilsTests : IDisposable
    {
        private readonly string folder = Helpers.NewFolder();
        private readonly string logFile;
        private readonly Process service;

        public ApplicationUtilsTests()
        {
            string dataFile = Path.Combine(folder, "applications.tsv");
            logFile = Path.Combine(folder, "collect.log");
            // Tab-separated rows in the column order DatacenterService reads (product, help,
            // version, download); the first line starts with # so the service skips it.
            File.WriteAllText(dataFile, "# product\thelp\tversion\tdownload\nPacking\t"
                + Helpers.MarkerProgram(folder, "help.sh", Path.Combine(folder, "help.started")) + "\t2.1.0.0\t"
                + Helpers.MarkerProgram(folder, "download.sh", Path.Combine(folder, "download.started")) + "\n");
            int port = Helpers.FreePort();
            string address = "http://127.0.0.1:" + port + "/DatacenterService";
            // The arguments follow DatacenterService.Main's order: address, data file, log file;
            // both files are full paths, so its Path.Combine with its own base directory gives
            // them back unchanged.
            service = Helpers.StartServer("mono", string.Join(" ", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DatacenterService.exe"), address, dataFile, logFile), port);
            PointClientAt(address);
        }

        public void Dispose()
        {
            service.Kill();
            File.WriteAllText(configFile, firstConfig);
            configSystem.SetValue(null, firstConfigSystem);
        }

        // Mono's ConfigurationManager keeps the file it read first, and RefreshSection doesn't read it
        // again: a new config system does. The first one comes back after each test.
        private static readonly FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        /// <summary>
        /// Field initializers run before the constructor body, so these capture the configuration
        /// system and .config text before PointClientAt replaces them.
        /// </summary>
        private readonly object firstConfigSystem = configSystem.GetValue(null);
        private readonly string firstConfig = File.ReadAllText(configFile);

        private void PointClientAt(string address)
        {
            File.WriteAllText(configFile, System.Text.RegularExpressions.Regex.Replace(firstConfig, "address=\"[^\"]*\"", "address=\"" + address + "\""));
            configSystem.SetValue(null, Activator.CreateInstance(firstConfigSystem.GetType(), true));
        }

        [Fact]
        public void OpenApplicationHelpUrl_StartsTheHelpAddressFromTheService()
        {
            ApplicationUtils.OpenApplicationHelpUrl("ticket", "Packing");

            Assert.Equal(Path.Combine(folder, "help.sh"), Helpers.WaitForFile(Path.Combine(folder, "help.started")));
        }

        [Fact]
        public void CheckApplicationRevision_OffersTheNewerRevision()
        {
            Assert.Equal(new[] { "已经是最新版本!" }, Helpers.AnswerMessageBoxes(DialogResult.OK, () => ApplicationUtils.CheckApplicationRevision("ticket", "Packing", "2.1.0.0")));
            Assert.Empty(Helpers.AnswerMessageBoxes(DialogResult.OK, () => ApplicationUtils.CheckApplicationRevision("ticket", "Unknown", "1.0.0.0")));
            Assert.Equal(new[] { "有新的版本,是否下载?" }, Helpers.AnswerMessageBoxes(DialogResult.No, () => ApplicationUtils.CheckApplicationRevision("ticket", "Packing", "2.0.0.0")));
            Helpers.AnswerMessageBoxes(DialogResult.Yes, () => ApplicationUtils.CheckApplicationRevision("ticket", "Packing", "2.0.0.0"));

            // One start: the Yes; the No started nothing.
            Assert.Equal(Path.Combine(folder, "download.sh"), Helpers.WaitForFile(Path.Combine(folder, "download.started")));
        }

        [Fact]
        public void ApplicationDataCollect_DeliversTheMachineFacts()
        {
            ComputerUtils computer = ComputerUtils.Instance;

            ApplicationUtils.ApplicationDataCollect("ticket", "Packing", "2.0.0.0", true);

            // Fields 7 and 8, net IP and net station, are not compared; the last two are counted
            // from the end, so a tab inside a middle field would not shift them.
            string[] fields = File.ReadAllText(logFile).TrimEnd('\r', '\n').Split('\t');
            Assert.Equal(new[] { "Packing", "2.0.0.0", computer.AutoUserName, computer.LoginUserName, computer.CpuId, computer.ProcessorCount.ToString(), computer.Ip4Address },
                new[] { fields[0], fields[1], fields[2], fields[3], fields[4], fields[5], fields[6] });
            Assert.Equal(new[] { computer.TotalPhysicalMemory, "True" }, new[] { fields[fields.Length - 2], fields[fields.Length - 1] });
        }

        [Fact]
        public void UnreachableService_HelpThrows_AndTheReportIsDroppedQuietly()
        {
            // Nothing listens on this new free port; the report call must return without throwing,
            // and the log file stays absent because no service received it.
            PointClientAt("http://127.0.0.1:" + Helpers.FreePort() + "/DatacenterService");

            Assert.ThrowsAny<Exception>(() => ApplicationUtils.OpenApplicationHelpUrl("ticket", "Packing"));
            ApplicationUtils.ApplicationDataCollect("ticket", "Packing", "2.0.0.0", false);
            Assert.False(File.Exists(logFile));
        }
    }
}
