/*
 * Stand-in for the Datacenter WCF service. It hosts the library's own service contract with
 * basicHttpBinding on the address in its .config (127.0.0.1) and answers from a data file of
 * applications (product, help address, newest version, download address); ApplicationCollect
 * appends what it received as one line to a log file and prints it.
 * Usage: mono DatacenterService.exe [address [dataFile [logFile]]]
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Velleno.Base.DatacenterService;

namespace DatacenterService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class DatacenterServiceStandIn : IDatacenterService
    {
        private readonly string dataFile;
        private readonly string logFile;

        public DatacenterServiceStandIn(string dataFile, string logFile)
        {
            this.dataFile = dataFile;
            this.logFile = logFile;
        }

        /// <summary>
        /// Arguments, each optional, override the .config: address, data file, log file.
        /// </summary>
        public static void Main(string[] args)
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string address = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["address"];
            string dataFile = Path.Combine(baseDirectory, args.Length > 1 ? args[1] : ConfigurationManager.AppSettings["dataFile"]);
            string logFile = Path.Combine(baseDirectory, args.Length > 2 ? args[2] : ConfigurationManager.AppSettings["logFile"]);
            ServiceHost host = new ServiceHost(new DatacenterServiceStandIn(dataFile, logFile), new Uri(address));
            host.AddServiceEndpoint(typeof(IDatacenterService), new BasicHttpBinding(), "");
            host.Open();
            Console.WriteLine("Datacenter service stand-in on " + address + "; press Enter to stop.");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>
        /// The data file's row for the product: product, help address, newest version, download address.
        /// </summary>
        private string[] FindApplication(string productName)
        {
            return File.ReadAllLines(dataFile).Where(l => !l.StartsWith("#")).Select(l => l.Split('\t')).FirstOrDefault(f => f[0] == productName);
        }

        public string GetApplicationHelpUrl(string ticket, string productName)
        {
            string[] application = FindApplication(productName);
            return application == null ? "" : application[1];
        }

        public DataSet GetApplicationNewRevisionFileDownUrl(string ticket, string productName)
        {
            DataSet ds = new DataSet("Revision");
            DataTable table = ds.Tables.Add("Revision");
            table.Columns.Add("FileDownUrl");
            table.Columns.Add("Version");
            string[] application = FindApplication(productName);
            if (application != null)
            {
                table.Rows.Add(application[3], application[2]);
            }
            return ds;
        }

        public void ApplicationCollect(string productName, string productVersion, string autoUserName, string loginUserName, string cpuId, string processorCount, string ip4Address, string netIP, string netStation, string totalPhysicalMemory, bool isLogin)
        {
            string line = string.Join("\t", productName, productVersion, autoUserName, loginUserName, cpuId, processorCount, ip4Address, netIP, netStation, totalPhysicalMemory, isLogin.ToString());
            File.AppendAllText(logFile, line + Environment.NewLine);
            Console.WriteLine("ApplicationCollect: " + line);
        }
    }
}
