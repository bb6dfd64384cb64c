using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Console capture, the default proxy and the WCF endpoint are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velleno.Base.Tests
{
    public static class Helpers
    {
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lib-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// What the action writes to the console.
        /// </summary>
        public static string Capture(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return writer.ToString();
        }

        /// <summary>
        /// Runs the action, answering each message box it opens; returns the texts of the boxes.
        /// </summary>
        public static List<string> AnswerMessageBoxes(DialogResult answer, Action action)
        {
            List<string> texts = new List<string>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null && form.Visible)
                        {
                            texts.Add((string)text.GetValue(form));
                            form.DialogResult = answer;
                        }
                    }
                };
                timer.Start();
                // Mono's WCF client can post its reply to the WinForms context of the very thread that
                // waits for it, and then hangs until its timeout: the action runs with no such context.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(null);
                action();
            }
            return texts;
        }

        /// <summary>
        /// An executable shell script that adds its path as a line to marker when started.
        /// </summary>
        public static string MarkerProgram(string folder, string name, string marker)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "#!/bin/sh\necho \"$0\" >> '" + marker + "'\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        public static string WaitForFile(string path)
        {
            for (int i = 0; i < 100 && !File.Exists(path); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(100);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }

        /// <summary>
        /// Starts a program on 127.0.0.1 and waits until it accepts connections on port.
        /// </summary>
        public static Process StartServer(string fileName, string arguments, int port)
        {
            Process process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", port))
                    {
                        return process;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            process.Kill();
            throw new Exception(fileName + " did not start");
        }
    }
}
