/*
 * Starts Form1 under WinForms, taking the shop account and list address from the first two
 * arguments, blank when absent.
 */
using System;
using System.Windows.Forms;

namespace TaobaoSync
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点（参数：店铺账号 订单列表地址）
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : ""));
        }
    }
}
