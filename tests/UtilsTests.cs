using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Velleno.Base.Utils;
using Xunit;

namespace Velleno.Base.Tests
{
    public class UtilsTests
    {
        private readonly string folder = Helpers.NewFolder();

        [Fact]
        public void MailUtils_SendsThroughTheSmtpServer()
        {
            int port = Helpers.FreePort();
            // -u keeps python's output unbuffered, so the printed message is already in the pipe
            // when the server is killed.
            Process server = Helpers.StartServer("python3", "-u -m smtpd -n -c DebuggingServer 127.0.0.1:" + port, port);
            try
            {
                MailUtils mail = new MailUtils();
                mail.SmtpClient.Host = "127.0.0.1";
                mail.SmtpClient.Port = port;
                mail.MailMessage.From = new MailAddress("mes@example.com");
                mail.MailMessage.To.Add("line1@example.com");
                mail.MailMessage.Subject = "Lot LOT-0001 packed";
                mail.MailMessage.Body = "100 pieces";
                mail.Login("mes", "secret");

                mail.SendMail();
            }
            finally
            {
                // Gives the server time to print the message before it is killed. stdout is read
                // only after the kill, so ReadToEnd can reach the end of the stream.
                System.Threading.Thread.Sleep(300);
                server.Kill();
            }
            string received = server.StandardOutput.ReadToEnd();
            Assert.Contains("To: line1@example.com", received);
            Assert.Contains("Subject: Lot LOT-0001 packed", received);
            Assert.Contains("100 pieces", received);
        }

        [Fact]
        public void NetFileDownUtils_WritesTheFileAndReportsProgress()
        {
            // 300000 bytes whose values follow a repeating pattern. For example, i = 37 gives 259,
            // which is stored as 3, so a copy with bytes out of place would not compare equal.
            byte[] content = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(Path.Combine(folder, "update.bin"), content);
            int port = Helpers.FreePort();
            Process server = Helpers.StartServer("python3", "-m http.server --bind 127.0.0.1 --directory " + folder + " " + port, port);
            NetFileDownUtils download = new NetFileDownUtils();
            try
            {
                download.DownUpdateFile("http://127.0.0.1:" + port + "/update.bin", Path.Combine(folder, "copy.bin"));
                // A second free port has nothing listening, so this download must fail and leave
                // no none.bin behind.
                Assert.ThrowsAny<Exception>(() => download.DownUpdateFile("http://127.0.0.1:" + Helpers.FreePort() + "/update.bin", Path.Combine(folder, "none.bin")));
            }
            finally
            {
                server.Kill();
            }
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "copy.bin")));
            // percent is a public field that reads "100%" after a full download.
            Assert.Equal("100%", download.percent);
            Assert.False(File.Exists(Path.Combine(folder, "none.bin")));

            // A response with no length is read to its end; one cut short is an error, not a file.
            download.DownUpdateFile("http://127.0.0.1:" + ServeOnce("HTTP/1.0 200 OK\r\n\r\nlot 42"), Path.Combine(folder, "streamed.txt"));
            Assert.Equal("lot 42", File.ReadAllText(Path.Combine(folder, "streamed.txt")));
            // The header promises 100 bytes, but only six follow before the connection closes.
            // This download must therefore throw and not keep short.txt.
            Assert.ThrowsAny<Exception>(() => download.DownUpdateFile("http://127.0.0.1:" + ServeOnce("HTTP/1.0 200 OK\r\nContent-Length: 100\r\n\r\nlot 42"), Path.Combine(folder, "short.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "short.txt")));
        }

        /// <summary>
        /// Answers one request with the given response, then closes the connection; returns the port.
        /// </summary>
        private static int ServeOnce(string response)
        {
            // Port 0 lets the system pick a free port, which is read from LocalEndpoint after
            // Start.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    string request = "";
                    // Reads byte by byte until the blank line that ends the headers; the request
                    // itself is ignored. Closing the client after writing ends an HTTP/1.0 body
                    // that has no length.
                    while (!request.EndsWith("\r\n\r\n"))
                    {
                        request += (char)stream.ReadByte();
                    }
                    byte[] bytes = Encoding.ASCII.GetBytes(response);
                    stream.Write(bytes, 0, bytes.Length);
                }
                listener.Stop();
            }).Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void ThreadKill_EndsEveryProcessOfTheProgram()
        {
            // A random name keeps ThreadKill from matching other sleep processes. The test passes
            // name + ".exe" and expects both copies, whose file has no such suffix, to end.
            string name = "tk" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string program = Path.Combine(folder, name);
            File.Copy("/bin/sleep", program);
            Process.Start("chmod", "+x " + program).WaitForExit();
            Process first = Process.Start(program, "60");
            Process second = Process.Start(program, "60");

            try
            {
                Assert.True(ComputerUtils.Instance.ThreadKill(name + ".exe"));

                Assert.True(first.WaitForExit(5000));
                Assert.True(second.WaitForExit(5000));
                // With no process of that name left, a second call returns false.
                Assert.False(ComputerUtils.Instance.ThreadKill(name + ".exe"));
            }
            finally
            {
                foreach (Process started in new[] { first, second }.Where(p => !p.HasExited))
                {
                    started.Kill();
                }
            }
        }

        [Fact]
        public void OpenUrlOrExe_StartsAProgram()
        {
            string marker = Path.Combine(folder, "started");

            // The script appends $0, its own path, to the marker file. Reading that path back
            // shows that OpenUrlOrExe started the script itself.
            CommonUtils.OpenUrlOrExe(Helpers.MarkerProgram(folder, "tool.sh", marker));

            Assert.Equal(Path.Combine(folder, "tool.sh"), Helpers.WaitForFile(marker));
        }
    }
}
