/*
 * Checks a version name with a remote server and returns 1, 0 or -1. The name is DES-encrypted
 * under a timestamp, packed with a fresh GUID and a random number, then AES-encrypted, encoded and
 * posted. The reply is compared with MD5 digests computed locally from the GUID.
 */
using System;


    public class Verifier
    {
        
         //版本号验证
        public static int Verify(string sname)
        {
            try
            {
                string name = sname;
                string time = TimeHelp.GetTimeStamp(DateTime.Now, 10);  //获得10位时间戳
                name = DESEncrypt.DesEncrypt(name, time);  //通过时间戳加密版本号
                // The N format gives 32 hex digits. DES below uses only the first 8 characters of
                // Substring(3, 20), which are GUID characters 3 to 10.
                string key = Guid.NewGuid().ToString("N");  //生成一个没有带'-'的guid
                String item = String.Format("key={0}&time={1}&name={2}&num={3}",name,time,key, new Random().Next(1, 10000));  //拼凑成字符串
                item = AES.AESEncrypt(item);  //aes加密
                item = Base64.EncodeBase64(item);  //传输的时候做base64编码
                string result2 = HttpHelper.Post("http://server.example/engine/getVer", String.Format("item={0}", item));  //post 获得结果

                //对版本号加密后做md5，用于比对
                String yName = Tools.Md5Hash(DESEncrypt.DesEncrypt(sname, key.Substring(3, 20)));  
                String yHeiName = Tools.Md5Hash(DESEncrypt.DesEncrypt("这是一个黑色版本号",key.Substring(3, 20)));

                // Returns 1 when the reply matches the digest for sname, 0 for the fixed marker
                // string, and -1 otherwise. Any exception also returns -1.
                if (result2.Equals(yName))  //校验
                {
                    return 1;//合法
                }
                else if (result2.Equals(yHeiName)) //校验
                {
                    return 0;//过期
                }
                else
                {
                    return -1;//不合法
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

       
    }
