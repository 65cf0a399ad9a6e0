/*
 * Checks for and applies an update for one application that was launched with a single
 * pipe-separated argument holding the program file, program name, installed version and an
 * optional server URL. On Load it fetches the server's update list with HttpHelper, reads the
 * server version for that program and collects the files to fetch. The form stays invisible until
 * an update is found, because the designer sets its opacity to zero. Clicking the button ends any
 * process named like each file, downloads each file through a temp copy, and then either restarts
 * the program or lists the files that failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace UpdateApp
{
    public partial class FrmAutoUpdate : Form
    {
        /// <summary>
        /// Default server root. The update list name and every file name are appended to it by
        /// plain concatenation, so it needs its trailing slash; a fourth argument field replaces
        /// it.
        /// </summary>
        public static string ServerUrl = "http://updates.example/Update/CSC/";
        public XmlDocument XmlConfigurationStatus;

        /// <summary>
        /// 参数 应用程序文件|应用程序名称|应用程序版本号|下载服务器路径
        /// </summary>
        public string[] Args = null;
        public string AppPath = "";//执行程序文件路径
        public string AppFile = "";//执行程序文件
        public string AppName = "";//执行程序文件名称
        /// <summary>
        /// Holds relative names filled by CheckDownFile. After a click it is replaced by only the
        /// names that failed, so a retry fetches just those.
        /// </summary>
        public List<string> DownFileList = new List<string>();//待更新的文件列表

        public string Version1 = "1.0.0.0";//当前版本
        public string Version2 = "";//新版本

        public FrmAutoUpdate(string[] pArgs)
        {
            InitializeComponent();
            // Only stored here; parsing waits until Load, when the controls exist.
            Args = pArgs;
        }

        private void FrmAutoUpdate_Load(object sender, EventArgs e)
        {
            // With no argument there is nothing to check, so the still-invisible form closes.
            if (Args.Length == 0) 
            {
                Close();
                return;
            }

            string[] Args0 = Args[0].Split('|');

            AppFile = Args0[0];
            AppPath = Path.GetDirectoryName(AppFile);
            AppName = Args0[1];
            Version1 = Args0[2];

            if (Args0.Length == 4) ServerUrl = Args0[3];//更新服务器路径参数

            Lbl_Version1.Text += Version1;
            // For an AppName of "Foo", which is not in the fixed list, this requests ServerUrl +
            // "FooUpdateList.xml".
            string UpdateListUrl = ServerUrl + GetWebUpdateListFile(AppName);
            XmlDocument updateXmlDoc = null;
            // A failed request yields empty text, which LoadXml rejects, so the form closes
            // silently and unseen.
            if (!DownUpdateList(UpdateListUrl, ref updateXmlDoc)) 
            {
                Close();
                return;
            }

            // Expects a root AutoUpdater element with a child named exactly AppName that carries a
            // Version attribute and an UpdateFileList child.
            XmlNode appNode = updateXmlDoc.SelectSingleNode("AutoUpdater").SelectSingleNode(AppName);
            Version2 = appNode.Attributes["Version"].Value;

            // This is a plain string comparison. When the strings differ, the button is enabled
            // only if System.Version ranks the server version higher, so an older server version
            // shows the form with the button disabled.
            if (Version2 == Version1)//版本号一致关闭
            {
                Close();
                return;
            }

            CheckDownFile(appNode.SelectSingleNode("UpdateFileList"));

            Lbl_Version2.Text += Version2;
            Btn_Update.Enabled = new Version(Version2) > new Version(Version1);

            // The form becomes visible only here, so the user sees it only when the versions
            // differ.
            Opacity = 1;
        }

        /// <summary>
        /// 根据指定应用程序名称获取服务器更新配置文件名称
        /// </summary>
        /// <param name="pAppName">应用程序名称</param>
        /// <returns></returns>
        public string GetWebUpdateListFile(string pAppName) 
        {
            string file ="UpdateList.xml";
            List<string> appNames = new List<string> {"CSCJH", "CSCRGJH", "Manage", "WSTDRGJH", "LHLMRGJH" };
            // Names in the list share "UpdateList.xml"; any other name is used as a prefix to it.
            if(!appNames.Contains(pAppName))file = pAppName + file;
            return file;
        }

        private void CheckDownFile(XmlNode pNode)
        {
            DownFileList.Clear();
            foreach (XmlNode node in pNode.ChildNodes)
            {
                string fileName = node.Attributes["FileName"].Value;
                // Convert.ToBoolean accepts only "true"/"false" in any case and throws on anything
                // else. A missing attribute throws as well.
                bool replace = Convert.ToBoolean(node.Attributes["Replace"].Value);

                string localFile = Path.Combine(AppPath, fileName);
                // A file marked Replace is always fetched; any other file is fetched only when it
                // is missing under AppPath.
                if (replace || !File.Exists(localFile))
                {
                    DownFileList.Add(fileName);
                }
            }
        }

        private void Btn_Update_Click(object sender, EventArgs e)
        {
            try
            {
                Btn_Update.Enabled = false;
                Lbl_Down.Visible = Pro_Bar.Visible = true;
                if (DownAppFileMain())
                {
                    // This runs only when every file was downloaded. Otherwise DownFileList now
                    // names just the failures, and the controls are reset so the user can retry.
                    Process.Start(AppFile);
                    Close();
                }
                else 
                {
                    string fileMsg = "";
                    foreach (var fileName in DownFileList) 
                    {
                        fileMsg += "\r\n" + fileName;
                    }

                    MessageBox.Show(string.Format("没有成功下载的文件：{0}", fileMsg), Text);
                    Lbl_Down.Visible = Pro_Bar.Visible = false;
                    Btn_Update.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        #region 更新文件方法
        /// <summary>
        /// 下载更新xml包文件
        /// </summary>
        /// <param name="pXmlDoc"></param>
        private bool DownUpdateList(string pUrl, ref XmlDocument pXmlDoc)
        {
            // Stays false on any failure, so callers only need to check the return value.
            bool result = false;
            try
            {
                string updateList = "";
                HttpHelper.GetResponse(ref updateList, pUrl, "GET", string.Empty, pUrl);
                pXmlDoc = new XmlDocument();
                pXmlDoc.LoadXml(updateList);

                result = true;
            }
            catch 
            {            
            }
            return result;
        }

        /// <summary>
        /// 下载更新文件主函数
        /// </summary>
        private bool DownAppFileMain()
        {
            List<string> failFile = new List<string>();
            // Every file is tried even after an earlier one fails.
            for(int i = 0; i < DownFileList.Count; i ++)
            {
                string fileName = DownFileList[i];
                // Ends processes whose names match the file's base name, e.g. "lib/Foo.dll" ends
                // every "Foo" process, so a running program does not lock the file being replaced.
                KillAppFile(fileName);
                if (!DownAppFile(fileName)) 
                {
                    failFile.Add(fileName);
                }
            }

            DownFileList = failFile;

            return DownFileList.Count == 0;
        }

        /// <summary>
        /// 根据文件名下载文件
        /// </summary>
        /// <param name="pFileName"></param>
        private bool DownAppFile(string pFileName)
        {
            bool result = false;
            Stream srm = null;
            Stream sfm = null;
            string localFile = "";
            string tempFile = "";
            try
            {
                Lbl_Down.Visible = Pro_Bar.Visible = true;
                Lbl_Down.Text = string.Format("下载文件：{0}", pFileName);
                localFile = Path.Combine(AppPath, pFileName);

                // Only the file name part is used, so "a/x.dll" and "b/x.dll" share one temp path,
                // one after the other.
                tempFile = Path.GetTempPath() + Path.GetFileName(pFileName);
                if (File.Exists(tempFile)) File.Delete(tempFile);

                string url = ServerUrl + pFileName;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Pro_Bar.Maximum = (int)res.ContentLength;

                srm = res.GetResponseStream();
                sfm = new FileStream(tempFile, FileMode.Create);
                int totalBytes = 0;
                byte[] fb = new byte[2048];
                int readBytes = srm.Read(fb, 0, fb.Length);
                while (readBytes > 0)
                {
                    totalBytes += readBytes;
                    sfm.Write(fb, 0, readBytes);
                    Pro_Bar.Value = totalBytes;
                    readBytes = srm.Read(fb, 0, fb.Length);

                    // The copy runs on the UI thread, so without this pump the window would not
                    // repaint until the download ended.
                    Application.DoEvents();//这步骤关键 让Label可以更新
                }

                sfm.Close();
                srm.Close();
                string dirName = Path.GetDirectoryName(localFile);
                if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);
                // The whole download lands in the temp file first, so a broken transfer never
                // overwrites the installed copy. Missing subfolders are created beforehand.
                File.Copy(tempFile, localFile, true);//文件可能在使用
                File.Delete(tempFile);

                result = true;
            }
            catch 
            {
                // Closes whatever was opened and removes the partial temp file. A failed delete is
                // ignored so the method still returns false.
                if (sfm != null) sfm.Close();
                if (srm != null) srm.Close();
                try
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);//有就删除
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// 杀掉进程
        /// </summary>
        /// <param name="pFileName"></param>
        private void KillAppFile(string pFileName)
        {
            //杀掉主程序
            string appName = Path.GetFileNameWithoutExtension(pFileName);
            // Process names carry no extension, hence the file name without its extension.
            Process[] appFile = Process.GetProcessesByName(appName);
            foreach (Process app in appFile)
            {
                app.Kill();
            }
        }
        #endregion
    }
}
