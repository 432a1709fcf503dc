/*
 * Sends HTTP requests with HttpWebRequest and returns the whole response body as a string. getpost
 * posts form-encoded data and decodes the reply as GB2312. Get issues a GET, and Post sends a body
 * labelled as UTF-8 JSON; both decode replies as UTF-8. No method returns an error value, so
 * failures such as an error status reach the caller as exceptions from GetResponse. Verifier uses
 * Post for its version check.
 */
using System;
using System.Web;
using System.Text;
using System.Net;
using System.IO;

  public class HttpHelper
    {

        public static string getpost(string url, string postData)
        {
            try
            {
                HttpWebRequest Webrequest = (HttpWebRequest)WebRequest.Create(url); //用来发送自定义请求
                Webrequest.Method = "POST";//设置发送请求方式
                Webrequest.ContentType = "application/x-www-form-urlencoded";//设置发送类型为表单传递
                // ContentLength counts UTF-8 bytes, not characters, so a body of two Chinese
                // characters declares 6 bytes; the writer below must send exactly those bytes.
                Webrequest.ContentLength = Encoding.UTF8.GetByteCount(postData); //设置发送长度
                // StreamWriter负责发送自定义请求数据
                Stream RequestStream = Webrequest.GetRequestStream();  //建立用于提交数据的Stream对象，将数据写入输出流
                StreamWriter sw = new StreamWriter(RequestStream, new UTF8Encoding(false)); //编码方式为UTF-8（不写BOM，长度与ContentLength一致）
                sw.Write(postData);
                // Closing the writer also closes the request stream, which completes the body
                // before GetResponse sends the request.
                sw.Close();
                // StreamReader负责接收自定义请求的返回值
                HttpWebResponse Webresponse = (HttpWebResponse)Webrequest.GetResponse(); //发送请求并获取响应数据。
                Stream responseStream = Webresponse.GetResponseStream(); //返回正常的回馈信息,处理返回结果。
                // Replies here are decoded as GB2312, unlike in Get and Post, which read UTF-8.
                StreamReader sr = new StreamReader(responseStream, Encoding.GetEncoding("GB2312")); //编码方式为GB2312
                string returnData = sr.ReadToEnd();
                sr.Close();
                responseStream.Close();
                return returnData;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static string Get(string url)
        {
            //根据URL创建HttpWebRequest对象
            var hwReq = (HttpWebRequest)WebRequest.Create(url);
            hwReq.Method = "GET";

             // GetResponse throws WebException for error status codes, so only successful replies
             // reach the reader.
             var hwRes = (HttpWebResponse)hwReq.GetResponse();
            using (Stream responseStream = hwRes.GetResponseStream())
            using (var sr = new StreamReader(responseStream, Encoding.UTF8))
            {
                var res = sr.ReadToEnd();
               //关闭响应流对象
               sr.Close();
                sr.Dispose();
                //关闭响应流对象
                responseStream.Close();
                responseStream.Dispose();
                //释放请求对象占用的资源
                hwReq.Abort();

                return res;
            }
        } 


        /// <summary>
        /// url地址
        /// postData格式 type=client&username=xxx&password=xxx
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postData"></param>
        /// <returns></returns>

        public static string Post(string url, string postData)
        {
            // The body is postData's UTF-8 bytes, sent unchanged and unencoded. Verifier passes an
            // item=... string through here.
            byte[] byteData = Encoding.UTF8.GetBytes(postData);
           
            var hwReq = (HttpWebRequest)WebRequest.Create(url);
            hwReq.Method = "POST";
            hwReq.ContentType = "application/json;charset=UTF-8";
            using (var stream = hwReq.GetRequestStream())
            {
                stream.Write(byteData, 0, byteData.Length);
                stream.Close();
            }
            var hwRes = (HttpWebResponse)hwReq.GetResponse();
            using (Stream responseStream = hwRes.GetResponseStream())
            using (var sr = new StreamReader(responseStream, Encoding.UTF8))
            {
                var res = sr.ReadToEnd();
                //关闭响应流对象
                sr.Close();
                sr.Dispose();
                //关闭响应流对象
                responseStream.Close();
                responseStream.Dispose();
                //释放请求对象占用的资源
                hwReq.Abort();

                return res;
            } 
        }


    }
