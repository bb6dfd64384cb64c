/*
 * MesHost: a plain stand-in for the manufacturing client program that loads this library. It
 * creates a real SystemAPI, hands it its own plug-in object, runs one script file through
 * ScriptExecute and prints the error message when the script doesn't compile.
 * Usage: mono MesHost.exe script.cs ["Import1.dll;Import2.dll"]
 */
using System;
using System.IO;
using System.Windows.Forms;
using Velleno.Base;

namespace MesHost
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: MesHost script.cs [importDlls]");
                return 2;
            }
            string script = File.ReadAllText(args[0]);
            // Scripts compile against the library found in the working directory, as in the client.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            SystemAPI api = new SystemAPI();
            api.MESTxnPlugin = new MesPlugin(AppDomain.CurrentDomain.BaseDirectory);
            // No WinForms context on this thread: Mono's WCF client can post its reply to it while the
            // thread waits for that reply, and then hangs until its timeout.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            api.MESTxnPanel = new Panel();
            api.ParentFormText = "MesHost";
            api.ApplicationName = "MesHost";
            string errorMessage;
            object scriptObject;
            if (!api.ScriptExecute(script, args.Length > 1 ? args[1] : "", out errorMessage, out scriptObject, false))
            {
                Console.WriteLine(errorMessage);
                return 1;
            }
            return 0;
        }
    }
}
