namespace TaobaoSync
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbl_url = new System.Windows.Forms.Label();
            this.txt_url = new System.Windows.Forms.TextBox();
            this.lbl_detailUrl = new System.Windows.Forms.Label();
            this.txt_detailUrl = new System.Windows.Forms.TextBox();
            this.btn_detail = new System.Windows.Forms.Button();
            this.lbl_jgtime = new System.Windows.Forms.Label();
            this.txt_jgtime = new System.Windows.Forms.TextBox();
            this.checkbox_sync = new System.Windows.Forms.CheckBox();
            this.checkbox_debug = new System.Windows.Forms.CheckBox();
            this.txtStatas = new System.Windows.Forms.TextBox();
            this.txt_DebugLog = new System.Windows.Forms.TextBox();
            this.timerMain = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbl_url
            // 
            this.lbl_url.Location = new System.Drawing.Point(12, 15);
            this.lbl_url.Size = new System.Drawing.Size(90, 20);
            this.lbl_url.Text = "订单列表地址";
            // 
            // txt_url
            // 
            this.txt_url.Location = new System.Drawing.Point(105, 12);
            this.txt_url.Size = new System.Drawing.Size(560, 21);
            // 
            // lbl_detailUrl
            // 
            this.lbl_detailUrl.Location = new System.Drawing.Point(12, 44);
            this.lbl_detailUrl.Size = new System.Drawing.Size(90, 20);
            this.lbl_detailUrl.Text = "订单详情地址";
            // 
            // txt_detailUrl
            // 
            this.txt_detailUrl.Location = new System.Drawing.Point(105, 41);
            this.txt_detailUrl.Size = new System.Drawing.Size(470, 21);
            // 
            // btn_detail
            // 
            this.btn_detail.Location = new System.Drawing.Point(585, 39);
            this.btn_detail.Size = new System.Drawing.Size(80, 25);
            this.btn_detail.Text = "抓取详情";
            this.btn_detail.Click += new System.EventHandler(this.btn_detail_Click);
            // 
            // lbl_jgtime
            // 
            this.lbl_jgtime.Location = new System.Drawing.Point(12, 73);
            this.lbl_jgtime.Size = new System.Drawing.Size(90, 20);
            this.lbl_jgtime.Text = "间隔(分钟)";
            // 
            // txt_jgtime
            // 
            this.txt_jgtime.Location = new System.Drawing.Point(105, 70);
            this.txt_jgtime.ReadOnly = true;
            this.txt_jgtime.Size = new System.Drawing.Size(50, 21);
            // 
            // checkbox_sync
            // 
            this.checkbox_sync.Enabled = false;
            this.checkbox_sync.Location = new System.Drawing.Point(170, 70);
            this.checkbox_sync.Size = new System.Drawing.Size(90, 22);
            this.checkbox_sync.Text = "同步服务器";
            // 
            // checkbox_debug
            // 
            this.checkbox_debug.Location = new System.Drawing.Point(270, 70);
            this.checkbox_debug.Size = new System.Drawing.Size(90, 22);
            this.checkbox_debug.Text = "调试";
            // 
            // txtStatas
            // 
            this.txtStatas.Location = new System.Drawing.Point(12, 100);
            this.txtStatas.Multiline = true;
            this.txtStatas.ReadOnly = true;
            this.txtStatas.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtStatas.Size = new System.Drawing.Size(400, 340);
            // 
            // txt_DebugLog
            // 
            this.txt_DebugLog.Location = new System.Drawing.Point(420, 100);
            this.txt_DebugLog.Multiline = true;
            this.txt_DebugLog.ReadOnly = true;
            this.txt_DebugLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_DebugLog.Size = new System.Drawing.Size(245, 340);
            // 
            // timerMain
            // 
            this.timerMain.Tick += new System.EventHandler(this.timerMain_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(677, 452);
            this.Controls.Add(this.lbl_url);
            this.Controls.Add(this.txt_url);
            this.Controls.Add(this.lbl_detailUrl);
            this.Controls.Add(this.txt_detailUrl);
            this.Controls.Add(this.btn_detail);
            this.Controls.Add(this.lbl_jgtime);
            this.Controls.Add(this.txt_jgtime);
            this.Controls.Add(this.checkbox_sync);
            this.Controls.Add(this.checkbox_debug);
            this.Controls.Add(this.txtStatas);
            this.Controls.Add(this.txt_DebugLog);
            this.Text = "订单同步";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbl_url;
        public System.Windows.Forms.TextBox txt_url;
        private System.Windows.Forms.Label lbl_detailUrl;
        public System.Windows.Forms.TextBox txt_detailUrl;
        public System.Windows.Forms.Button btn_detail;
        private System.Windows.Forms.Label lbl_jgtime;
        public System.Windows.Forms.TextBox txt_jgtime;
        public System.Windows.Forms.CheckBox checkbox_sync;
        public System.Windows.Forms.CheckBox checkbox_debug;
        public System.Windows.Forms.TextBox txtStatas;
        public System.Windows.Forms.TextBox txt_DebugLog;
        public System.Windows.Forms.Timer timerMain;
    }
}
