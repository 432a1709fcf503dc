/*
 * Appends text lines to log files in a log folder under the application's startup directory,
 * creating the folder when it is missing. The one-argument wLog names the file after today's date
 * and passes the text to the two-argument wLog. That overload swallows every exception, so logging
 * never throws to the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;


class Logger
    {
        /// <summary>
        /// 记录log日志(文件名 日志 )
        /// </summary>
        /// <param name="str"></param>
        /// <param name="fileName"></param>
        public static void wLog(string str,string fileName)
        {
            try
            {
                string fpath = Application.StartupPath + "/log/";
                if (!Directory.Exists(fpath))
                {
                    Directory.CreateDirectory(fpath);
                }

                fpath = Path.Combine(fpath, fileName + ".txt");
                // Appends the text plus a newline in the system default encoding, creating the
                // file if it does not exist.
                File.AppendAllText(fpath, str + Environment.NewLine, Encoding.Default);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 记录log日志(日志 )
        /// </summary>
        /// <param name="str"></param>
        public static void wLog(string str)
        {
            // The date format gives one log file per calendar day.
            string fileName = DateTime.Now.ToString("yyyy-MM-dd");
            wLog(str, fileName);
        }
    }
