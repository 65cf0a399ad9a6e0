/*
 * Exercises HttpHelper against TestServer: a GET for /text.txt returns a fixed UTF-8 text, and a
 * POST is echoed back unchanged. The tests check text and stream results, the result for an
 * address with nothing listening, and regex group extraction.
 */
using System.IO;
using System.Net;
using System.Text;
using NUnit.Framework;

namespace UpdateApp.Tests
{
    [TestFixture]
    public class HttpHelperTests
    {
        private static readonly byte[] Text = Encoding.UTF8.GetBytes("软件更新 ok");

        [SetUp]
        public void SetUp()
        {
            // Files is shared static state, so the entry is set again before every test.
            TestServer.Files["/text.txt"] = Text;
        }

        private static byte[] ReadAll(Stream pStream)
        {
            // The using block disposes the response stream that the helper returned once it has
            // been copied.
            using (pStream)
            {
                MemoryStream data = new MemoryStream();
                pStream.CopyTo(data);
                return data.ToArray();
            }
        }

        [Test]
        public void GetResponse_GetPostAndNothingListening()
        {
            string text = "";
            Assert.AreEqual(HttpStatusCode.OK, HttpHelper.GetResponse(ref text, TestServer.Url + "text.txt", "GET", string.Empty, TestServer.Url));
            Assert.AreEqual("软件更新 ok", text);

            // A lowercase method name is passed, and the echoed body shows it still arrived as a
            // POST.
            Assert.AreEqual(HttpStatusCode.OK, HttpHelper.GetResponse(ref text, TestServer.Url + "echo", "post", "a=1&b=2", ""));
            Assert.AreEqual("a=1&b=2", text);

            // A failed connection is reported as ExpectationFailed instead of an exception.
            Assert.AreEqual(HttpStatusCode.ExpectationFailed, HttpHelper.GetResponse(ref text, TestServer.NothingListening, "GET", string.Empty, ""));
        }

        [Test]
        public void GetResponseStreamAndImage_GiveBodyOrNull()
        {
            Assert.AreEqual(Text, ReadAll(HttpHelper.GetResponseStream(TestServer.Url + "text.txt", "GET", null)));
            Assert.AreEqual(Text, ReadAll(HttpHelper.GetResponseImage(TestServer.Url + "text.txt")));
            // Both stream helpers return null instead of throwing when the request fails.
            Assert.IsNull(HttpHelper.GetResponseStream(TestServer.NothingListening, "GET", null));
            Assert.IsNull(HttpHelper.GetResponseImage(TestServer.NothingListening));
        }

        [Test]
        public void GetRegexStrings_GiveGroupOne()
        {
            // Only group 1 of the first match is returned, so "1.0" and not "2.0".
            Assert.AreEqual("1.0", HttpHelper.GetRegexString("v=([0-9.]+);", "v=1.0; v=2.0;"));
            Assert.AreEqual(new[] { "1.0", "2.0" }, HttpHelper.GetRegexStrings("v=([0-9.]+);", "v=1.0; v=2.0;"));
        }
    }
}
