using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace UpdateApp.Tests
{
    [TestFixture]
    public class FrmAutoUpdateTests
    {
        private string AppPath = "";//测试应用程序目录
        private string AppFile = "";//测试执行程序文件

        [SetUp]
        public void SetUp()
        {
            // Each test gets its own folder, and TearDown deletes it, so files left by one test
            // cannot affect the next.
            AppPath = TestServer.NewFolder();
            AppFile = Path.Combine(AppPath, "App.sh");
            // Both files exist locally, so the Replace flag decides whether they are downloaded.
            File.WriteAllText(Path.Combine(AppPath, "upd_r.txt"), "旧");
            File.WriteAllText(Path.Combine(AppPath, "upd_p.txt"), "旧");
            // The key is the request path. Per the last test, the list name is the app name
            // followed by UpdateList.xml.
            TestServer.Files["/TestAppUpdateList.xml"] = Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><AutoUpdater><TestApp Version=\"1.0.10.0\"><UpdateFileList>" +
                "<File FileName=\"upd_r.txt\" Replace=\"true\"/>" +
                "<File FileName=\"upd_p.txt\" Replace=\"false\"/>" +
                "<File FileName=\"sub/upd_n.txt\" Replace=\"false\"/>" +
                "</UpdateFileList></TestApp></AutoUpdater>");
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(AppPath, true);
        }

        /// <summary>
        /// Show raises the form's Load event, which is where the version check and any self-close
        /// happen.
        /// </summary>
        private FrmAutoUpdate Show(params string[] pArgs)
        {
            FrmAutoUpdate frm = new FrmAutoUpdate(pArgs);
            frm.Show();
            return frm;
        }

        private string Arg(string pVersion, string pServerUrl)
        {
            return AppFile + "|TestApp|" + pVersion + "|" + pServerUrl;
        }

        private static Control UpdateButton(Form pForm)
        {
            // The search includes nested controls. Indexing [0] throws if no control has this
            // name.
            return pForm.Controls.Find("Btn_Update", true)[0];
        }

        [Test]
        public void Load_ComparesVersionsAndListsFiles()
        {
            FrmAutoUpdate frm = Show(Arg("1.0.9.0", TestServer.Url));
            Assert.AreEqual("1.0.10.0", frm.Version2);
            // upd_p.txt is Replace=false and already exists, so it is skipped. sub/upd_n.txt is
            // also Replace=false but is missing, so it is listed.
            Assert.AreEqual(new[] { "upd_r.txt", "sub/upd_n.txt" }, frm.DownFileList);
            Assert.IsFalse(frm.IsDisposed);
            Assert.IsTrue(UpdateButton(frm).Enabled);
            frm.Close();

            // A local version newer than the server's leaves the form open with updating disabled.
            frm = Show(Arg("2.0.0.0", TestServer.Url));
            Assert.IsFalse(frm.IsDisposed);
            Assert.IsFalse(UpdateButton(frm).Enabled);
            frm.Close();
        }

        [Test]
        public void Load_ClosesWithoutArgumentListOrNewVersion()
        {
            Assert.IsTrue(Show().IsDisposed, "没有参数");
            Assert.IsTrue(Show(Arg("1.0.0.0", TestServer.NothingListening)).IsDisposed, "更新列表不可达");
            // Equal versions close the form, just as a missing argument or an unreachable list
            // does.
            Assert.IsTrue(Show(Arg("1.0.10.0", TestServer.Url)).IsDisposed, "版本号一致");
        }

        [Test]
        public void UpdateButton_DownloadsIntoAppFolderAndStartsApp()
        {
            string marker = Path.Combine(AppPath, "started");
            // The app is a shell script that creates a marker file, so its launch leaves visible
            // proof.
            File.WriteAllText(AppFile, "#!/bin/sh\ntouch '" + marker + "'\n");
            Process.Start("chmod", "+x '" + AppFile + "'").WaitForExit();
            // Only files in the download list are served; upd_p.txt is never requested.
            TestServer.Files["/upd_r.txt"] = Encoding.UTF8.GetBytes("新r");
            TestServer.Files["/sub/upd_n.txt"] = Encoding.UTF8.GetBytes("新n");

            FrmAutoUpdate frm = Show(Arg("1.0.0.0", TestServer.Url));
            ((Button)UpdateButton(frm)).PerformClick();

            Assert.IsTrue(frm.IsDisposed);
            Assert.AreEqual("新r", File.ReadAllText(Path.Combine(AppPath, "upd_r.txt")));
            Assert.AreEqual("新n", File.ReadAllText(Path.Combine(AppPath, "sub", "upd_n.txt")));
            // The launched process runs on its own, so this polls for up to 50 × 100 ms = 5 s.
            for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
            Assert.IsTrue(File.Exists(marker), "AppFile 没有启动");
        }

        [Test]
        public void GetWebUpdateListFile_NamesListFile()
        {
            // The form is constructed but never shown, so Load does not run and the empty argument
            // list has no effect.
            FrmAutoUpdate frm = new FrmAutoUpdate(new string[0]);
            Assert.AreEqual("UpdateList.xml", frm.GetWebUpdateListFile("Manage"));
            Assert.AreEqual("TestAppUpdateList.xml", frm.GetWebUpdateListFile("TestApp"));
        }
    }
}
