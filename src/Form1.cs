/*
 * Main window that fetches the order list page once it is shown and again on every timer tick, and
 * fetches an order detail page when the detail button is pressed. Form1_Load lets
 * configUser.getConfig fill the form's settings, places order.db beside ConfigPath, creates the
 * two tables if they are absent and starts the timer. Both fetches hand the downloaded page, the
 * database path, the form itself and the debug flag to OrderSync. Any exception only reaches the
 * status box, so a failed fetch leaves the timer running.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace TaobaoSync
{
    /// <summary>
    /// 主窗口：定时抓取订单列表，按地址抓取订单详情
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Comes from the first command-line argument; WindowTests expects it to appear as each
        /// order's StoreName.
        /// </summary>
        public string taobaoUser;
        public string ConfigPath;
        public Config config;
        /// <summary>
        /// Written by OrderSync from the page's model; ListRuleTests expects both page fields to be
        /// read even when the page has no order list.
        /// </summary>
        public int totalPage;
        public int currentPage;
        private string dbpath;

        /// <summary>
        /// InitializeComponent must run first, because txt_url does not exist until it has run.
        /// </summary>
        public Form1(string user, string listUrl)
        {
            InitializeComponent();
            taobaoUser = user;
            txt_url.Text = listUrl;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            configUser.getConfig(this);
            // ConfigPath must already be set by getConfig. For example, a ConfigPath of
            // user/shop/config.xml gives user/shop/order.db.
            dbpath = Path.Combine(Path.GetDirectoryName(ConfigPath), "order.db");
            SQLiteHelper db = new SQLiteHelper(dbpath);
            // Id is the primary key, so an order is stored at most once. Every column is TEXT, so
            // counts and prices are kept as strings. Later starts leave an existing table and its
            // rows as they are.
            db.ExecuteNonQuery(@"create table if not exists order_tbbaobei
                                (
                                    [Id] TEXT PRIMARY KEY,
                                    [PayId] TEXT, [ItemTitle] TEXT, [ItemTitleDisplay] TEXT, [ItemOrgTitle] TEXT,
                                    [OrderItemName] TEXT, [price] TEXT, [ItemCount] TEXT, [ItemStatus] TEXT,
                                    [TaoYouName] TEXT, [Status] TEXT, [LeaveMsg] TEXT, [OrderCreateDate] TEXT,
                                    [createTime] TEXT, [update_time] TEXT, [StoreName] TEXT
                                )");
            // This table has no key. NoticeTests expects one row per notice, holding the pay id
            // and the order's create date.
            db.ExecuteNonQuery("create table if not exists order_msg_records([ByOrderId] TEXT, [OrderStatus] TEXT, [created] TEXT)");
            // The Designer sets no interval, so the timer runs at whatever getConfig chose;
            // WindowTests expects 300000 ms when there is no config file.
            timerMain.Start();
        }

        /// <summary>
        /// 窗口显示后首次抓取列表（显示过程中追加日志会与文本框的排版冲突）
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            syncList();
        }

        private void timerMain_Tick(object sender, EventArgs e)
        {
            syncList();
        }

        /// <summary>
        /// 抓取订单列表并交给OrderSync入库
        /// </summary>
        private void syncList()
        {
            try
            {
                // An empty or bad address makes the fetch throw, and the error is handled by the
                // catch below.
                OrderSync.getList(HttpHelper.Get(txt_url.Text), dbpath, this, checkbox_debug.Checked);
            }
            catch (Exception ex)
            {
                // The CRLF keeps the next log entry on a line of its own.
                onLog(ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// 抓取订单详情，补全宝贝信息
        /// </summary>
        private void btn_detail_Click(object sender, EventArgs e)
        {
            try
            {
                // The address is passed a second time because OrderSync also reads its query part,
                // such as nickName= or tbnick=…&id=.
                OrderSync.getDetailsHtml(HttpHelper.Get(txt_detailUrl.Text), txt_detailUrl.Text, dbpath, this, checkbox_debug.Checked);
            }
            catch (Exception ex)
            {
                onLog(ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Public so OrderSync can log. The tests read txtStatas for markers such as 入库.
        /// </summary>
        public void onLog(string msg)
        {
            txtStatas.AppendText(msg);
        }
    }
}
