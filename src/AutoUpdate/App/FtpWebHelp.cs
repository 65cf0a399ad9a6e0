/*
 * Downloads one file over FTP in binary, active mode with the given credentials. It writes the
 * file to filePath, or to the executing assembly's folder when none is given. The data is copied
 * in 2048-byte chunks, and any exception reaches the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;

namespace UpdateApp
{

    class FtpWebHelp
    {
        //ftp下载
        public static void Download(string userId, string pwd, string ftpPath, string fileName, string filePath = "")
        {
            try
            {
                // An empty filePath means the folder that holds this assembly.
                if (filePath == "") filePath = getDllPath();
                FtpWebRequest ftpClient;
                // The URL is built by concatenation, so ftpPath must end with a slash.
                ftpClient = (FtpWebRequest)WebRequest.Create(new Uri(ftpPath + fileName));
                ftpClient.Method = WebRequestMethods.Ftp.DownloadFile;
                ftpClient.UseBinary = true;
                ftpClient.Credentials = new NetworkCredential(userId, pwd);
                // Active mode makes the server open the data connection back to this machine.
                ftpClient.UsePassive = false;//默认true
                FtpWebResponse response = (FtpWebResponse)ftpClient.GetResponse();
                FileStream outputStream = new FileStream(Path.Combine(filePath, fileName), FileMode.Create);
                Stream ftpStream = response.GetResponseStream();
                int bufferSize = 2048;
                int readCount;
                byte[] buffer = new byte[bufferSize];
                readCount = ftpStream.Read(buffer, 0, bufferSize);
                while (readCount > 0)
                {
                    outputStream.Write(buffer, 0, readCount);
                    readCount = ftpStream.Read(buffer, 0, bufferSize);
                }
                ftpStream.Close();
                outputStream.Close();
                response.Close();
            }
            catch (Exception e)
            {
                // Exceptions are passed on, so callers handle login, path or network errors.
                throw e;
            }
        }

        //返回程序集所在目录
        public static string getDllPath()
        {
            // Location is the path of the loaded assembly file; this returns its folder.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
