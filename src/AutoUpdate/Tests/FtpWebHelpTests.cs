/*
 * Starts a real FTP server with Python's pyftpdlib on a free local port, sharing a temporary
 * folder. The test checks that Download saves the named file into the output folder, and that a
 * wrong password throws WebException while leaving the earlier download untouched.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NUnit.Framework;

namespace UpdateApp.Tests
{
    [TestFixture]
    public class FtpWebHelpTests
    {
        [Test]
        public void Download_SavesIntoFolderOrThrows()
        {
            string ftpDir = TestServer.NewFolder();
            string outDir = TestServer.NewFolder();
            File.WriteAllText(Path.Combine(ftpDir, "f.txt"), "更新文件");
            int port = TestServer.FreePort();
            //Debian的python3带有pyftpdlib
            Process ftp = Process.Start("/usr/bin/python3", string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -d \"{1}\" -u user -P pwd", port, ftpDir));
            try
            {
                // The server process starts asynchronously, so wait until it accepts connections
                // before downloading.
                WaitForPort(port);
                string ftpPath = "ftp://127.0.0.1:" + port + "/";
                FtpWebHelp.Download("user", "pwd", ftpPath, "f.txt", outDir);
                Assert.AreEqual("更新文件", File.ReadAllText(Path.Combine(outDir, "f.txt")));

                Assert.Throws<WebException>(() => FtpWebHelp.Download("user", "wrong", ftpPath, "f.txt", outDir));
                Assert.AreEqual("更新文件", File.ReadAllText(Path.Combine(outDir, "f.txt")), "下载失败时保留原文件");
            }
            finally
            {
                // Cleanup sits in finally, so the server and folders are removed even when an
                // assertion fails.
                ftp.Kill();
                Directory.Delete(ftpDir, true);
                Directory.Delete(outDir, true);
            }
        }

        private static void WaitForPort(int pPort)
        {
            // Tries up to 101 connections, 100 ms apart, which is about 10 s before giving up.
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", pPort).Close();
                    return;
                }
                catch (SocketException)
                {
                    // The last failure is rethrown, so a server that never starts fails the test
                    // instead of hanging.
                    if (i == 100) throw;
                    Thread.Sleep(100);
                }
            }
        }
    }
}
