/*
 * Downloads a URL into one byte array sized from the response's reported length (or, with none,
 * from the body read first), publishes progress as percent text after each read, and then writes
 * the whole array to the file at sPath; a body cut short is an error and writes no file.
 */
using System;
using System.Net;
using System.IO;

namespace Velleno.Base.Utils
{
    public class NetFileDownUtils
    {
        public string percent { get; private set; }

        public void DownUpdateFile(string sUrl, string sPath)
        {
            WebRequest myReq = WebRequest.Create(sUrl);

            // GetResponse sits outside the try, so its WebException reaches the caller unwrapped;
            // inside the try, a WebException is rewrapped as a plain Exception that keeps the
            // message and the inner exception.
            WebResponse myResp = myReq.GetResponse();
            long totalBytes = myResp.ContentLength;



            try
            {
                Stream ns = myResp.GetResponseStream();
                StreamReader sr = new StreamReader(ns);
                if (totalBytes < 0)
                {
                    // No length was sent: read the whole body first to learn it.
                    MemoryStream body = new MemoryStream();
                    ns.CopyTo(body);
                    totalBytes = body.Length;
                    body.Position = 0;
                    ns = body;
                }
                byte[] b = new byte[totalBytes];
                int bytesFree = b.Length;
                int curPosition = 0;
                while (totalBytes > 0)
                {
                    // Each read fills the buffer from curPosition with at most the bytes still
                    // free, and the loop ends when a read returns zero.
                    int bytesRead = ns.Read(b, curPosition, bytesFree);
                    if (bytesRead == 0)
                    {
                        break;
                    }
                    else
                    {
                        curPosition = curPosition + bytesRead;
                        bytesFree = bytesFree - bytesRead;

                        //读取进度  
                        float readKb = curPosition / 1024f;
                        float totalKb = b.Length / 1024f;
                        // With a 2048-byte buffer and 1024 bytes read, this is 1 divided by 2,
                        // times 100, giving '50%'; the division by 1024 cancels out.
                        int percentage = Convert.ToInt32((readKb / totalKb) * 100);
                        percent = percentage.ToString() + "%";
                    }
                }
                if (curPosition < b.Length)
                {
                    throw new WebException("The connection closed after " + curPosition + " of " + b.Length + " bytes.");
                }

                FileStream fs = new FileStream(@sPath, FileMode.Create, FileAccess.Write);//创建写入文件
                fs.Write(b, 0, b.Length);//写入下载数据  
                ns.Close();
                sr.Close();
                fs.Close();
            }
            catch (WebException e)
            {
                throw new Exception(e.Message, e);
            }
            finally
            {
                myResp.Close();
            }
        }
    }
}
