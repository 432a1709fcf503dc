/*
 * Defines the settings model and loads it per user into the main form. getConfig builds the path
 * user/{taobaoUser}/config.xml under the startup directory and creates its folder. It reads the
 * file into a Config, then copies the interval and sync flag onto the form's timer, text box and
 * check box. When nothing usable is read, it falls back to defaults.
 */
using System;
using System.IO;
using TaobaoSync;
using System.Windows.Forms;

   /// <summary>
    /// 配置文件
    /// </summary>
    public class Config
    {

        /// <summary>
        /// 抓取时间
        /// </summary>
        public int interval { get; set; }

        /// <summary>
        /// 是否开启同步服务器
        /// </summary>
        public bool Sync { get; set; }

        /// <summary>
        /// 全部抓取刷新的页数
        /// </summary>
        public int syncAllPage { get; set; }
    }

    /// <summary>
    /// 皮肤上保存的配置文件
    /// </summary>
    public class configSkin
    {
        public string shinPath { get; set; }
    }

    /// <summary>
    /// 配置文件读取
    /// </summary>
    public class configUser
    {
        public static void setConfig()
        {
        }
        /// <summary>
        /// 产生配置文件测试是否存在，并对配置进行写入
        /// </summary>
        /// <param name="win">主窗口的传入</param>
        public static void getConfig(Form1 win)
        {
            // The folder name comes from the form's taobaoUser, so each user gets a separate
            // config file.
            win.ConfigPath = Application.StartupPath + String.Format(@"/user/{0}/config.xml", win.taobaoUser);
                if (!Directory.Exists(Path.GetDirectoryName(win.ConfigPath))) Directory.CreateDirectory(Path.GetDirectoryName(win.ConfigPath));
            // The as cast yields null for anything that is not a Config, and null selects the
            // defaults below.
            win.config = ToModel.XMLToModelRead(win.ConfigPath, new Config()) as Config;
            if (win.config == null)
            {
                win.config = new Config();
                // 300000 ms is 5 minutes, matching the "5" put in the minutes box. getConfig does
                // not write these defaults back to disk.
                win.config.interval = 300000;
                win.timerMain.Interval = win.config.interval;
                win.txt_jgtime.Text = "5";
                win.checkbox_sync.Checked = false;
                win.config.syncAllPage = 0;
            }
            else
            {
                win.timerMain.Interval = win.config.interval;
                // Integer division shows whole minutes only: 300000 gives 5 and 90000 gives 1.
                win.txt_jgtime.Text = (win.config.interval /60000).ToString();
                win.checkbox_sync.Checked = win.config.Sync;
            }
        }

        public static void getConfigSkin()
        {
        }
    }
