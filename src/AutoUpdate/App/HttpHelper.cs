/*
 * Static HTTP helpers that share one cookie container, a fixed browser user agent and a no-cache
 * policy. Each request first removes the URL's WinINet cache entry. GetResponse reads the whole
 * body as UTF-8 into a ref string and returns the status code, mapping any failure to
 * ExpectationFailed. GetResponseStream and GetResponseImage hand back the live response stream, or
 * null on failure. The regex helpers return capture group 1 of the first match or of every match.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace UpdateApp
{
    /// <summary>
    /// 一个HTTP抓取类
    /// 是用reponse.GetResponseStream();解决了iso-8859-1乱码问题。
    ///     注意 reader.ReadToEnd()等方法都会导致乱码
    /// </summary>

    public class HttpHelper
    {
        // cookie container for cookie management
        public static CookieContainer CookieContainers = new CookieContainer();

        //为了登录的时候省事，这里生成的cookies直接用来作项目的统一cookies
        private static string IE7 = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; InfoPath.2; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET4.0C; .NET4.0E)";

        /// <summary>
        /// NoCacheNoStore is shared by every request, so responses are neither served from nor
        /// written to the cache, alongside the cache-entry deletion.
        /// </summary>
        private static System.Net.Cache.RequestCachePolicy rcp = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

         //删除url记录
        [DllImport("wininet.dll", EntryPoint = "DeleteUrlCacheEntry", CharSet = CharSet.Auto)]
        public static extern bool DeleteUrlCacheEntry(String lpszUrlName);

        /// <summary>
        /// 传递HTTP的GET/POST请求，返回对应的状态码，参数以ref string responsetext返回
        /// </summary>
        /// <param name="responsetext">返回抓取的内容</param>
        /// <param name="url">抓取目标网页地址</param>
        /// <param name="method">get/post方式</param>
        /// <param name="data">post方式下的数据</param>
        /// <param name="referer">Http的Referer参数，为一个地址</param>
        /// <returns></returns>
        public static System.Net.HttpStatusCode GetResponse(ref string responsetext, string url, string method, string data, string referer)
        {
            // Any exception maps to ExpectationFailed, including a timeout or a 4xx/5xx status,
            // which HttpWebRequest raises as a WebException. responsetext then keeps the caller's
            // value, e.g. the empty string passed by DownUpdateList.
            try
            {
                //删除该网页在windows下的缓存记录
                DeleteUrlCacheEntry(url);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = true;
                // Upper-casing lets callers pass "get" or "post".
                request.Method = method.ToUpper();//POST/GET
                request.AllowAutoRedirect = true;
                request.CookieContainer = CookieContainers; 
                request.Referer = referer;
                request.UserAgent = IE7;
                request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                // Six seconds here, while the stream helpers allow fifty.
                request.Timeout = 6000;
                request.CachePolicy = rcp;
                // A body is sent only for POST with non-null data. ASCII encoding turns non-ASCII
                // characters into '?'.
                if (method.ToUpper() == "POST" && data != null)//反正只是POST需要传递数据
                {
                    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    byte[] byte1 = asciiEncoding.GetBytes(data);
                    request.ContentLength = byte1.Length;

                    //"application/x-www-form-urlencoded";编码格式，默认，大部分网站和浏览器一样
                    request.ContentType = "application/x-www-form-urlencoded";
                    Stream newStream = request.GetRequestStream();
                    newStream.Write(byte1, 0, byte1.Length);
                    newStream.Close();
                }

                //直接传编码
                Encoding encoding = Encoding.GetEncoding("UTF-8");
                // The body is decoded as UTF-8 whatever charset the response declares.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();


                //这样传入StreamReader是为了解决网站打开的page不存在时的"400,bad request"错误。    
                Stream dataStream = response.GetResponseStream();
                //用流读取进StreamReader把绑定到指定stream->输出就能自动解码
                StreamReader reader = new StreamReader(dataStream, encoding);

                responsetext = reader.ReadToEnd();
                reader.Close();
                return response.StatusCode;
            }
            catch (Exception)
            {
                return HttpStatusCode.ExpectationFailed;
            }
        }

        /// <summary>
        /// 不受ref限制的GetResponse(ref string responsetext, string url, string method, string data, string referer);
        /// 可直接获取Response对象，而只要输出对应的属性出来即可。
        /// 根据指定的url们请求方式来构造HttpWebResponse,期间可能会出错返回空的response
        /// </summary>
        /// <param name="url">请求的目标地址</param>
        /// <param name="method">请求方式(get/post)</param>
        /// <returns></returns>
        public static Stream GetResponseStream(string url, string method, string data)
        {
            // Returns the open network stream, which the caller must read and close; null means
            // the request failed, so callers must check for it.
            try
            {
                //删除该网页在windows下的缓存记录
                DeleteUrlCacheEntry(url);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = true;
                request.Method = method.ToUpper();
                request.AllowAutoRedirect = true;
                request.CookieContainer = CookieContainers;
                // The form content type is set even for GET, and no body is sent then.
                request.ContentType = "application/x-www-form-urlencoded";
                request.Referer = "";
                request.UserAgent = IE7;
                request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                request.Timeout = 50000;
                request.CachePolicy = rcp;
                if (method.ToUpper() == "POST" && data != null)//反正只是POST需要传递数据
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    byte[] byte1 = encoding.GetBytes(data);
                    request.ContentLength = byte1.Length;

                    Stream newStream = request.GetRequestStream();
                    newStream.Write(byte1, 0, byte1.Length);
                    newStream.Close();
                }

                // Any failure here, including an error status, ends in the catch and yields null.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                return response.GetResponseStream();
            }
            catch (Exception)
            {
                return null;
            }
        }

       
        /// <summary>
        /// 不受ref限制的GetResponse(ref string responsetext, string url, string method, string data, string referer);
        /// 获取网站响应流(返回图像流)
        /// </summary>
        /// <param name="url">请求的目标地址</param>
        /// <returns></returns>
        public static Stream GetResponseImage(string url)
        {
            try
            {
                //删除该网页在windows下的缓存记录
                DeleteUrlCacheEntry(url);
                // Always a GET with no body, unlike GetResponseStream.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = true;
                request.Method = "GET";
                request.AllowAutoRedirect = true;
                request.CookieContainer = CookieContainers;
                request.Referer = "";
                request.UserAgent = IE7;
                request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                request.Timeout = 50000;
                request.CachePolicy = rcp;

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                return response.GetResponseStream();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 返回符合正则表达式的第一个子串
        /// </summary>
        /// <param name="pattern">正则表达式</param>
        /// <param name="source">待匹配的文本</param>
        /// <returns></returns>
        public static string GetRegexString(string pattern, string source)
        {
            // Pattern "id=(\d+)" on "id=7&id=9" returns "7". With no match, matches[0] throws.
            Regex regex = new Regex(pattern);
            MatchCollection matches = regex.Matches(source);
            return matches[0].Groups[1].Value;
        }

        /// <summary>
        /// 返回符合正则表达式的所有子串
        /// </summary>
        /// <param name="pattern">正则表达式</param>
        /// <param name="source">待匹配的文本</param>
        /// <returns>string[]</returns>
        public static string[] GetRegexStrings(string pattern, string source)
        {
            Regex regex = new Regex(pattern);
            MatchCollection matches = regex.Matches(source);
            // The same pattern and text give { "7", "9" }; no match gives an empty array.
            string[] matchesStr = new string[matches.Count];
            for (int i = 0; i < matches.Count; i++)
                matchesStr[i] = matches[i].Groups[1].Value;
            return matchesStr;
        }
    }
}
