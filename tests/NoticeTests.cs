/*
 * Tests the notice sent when a paid order's number changes. A TCP listener on loopback port 19730
 * gathers each message. The list stores two orders under one pay id, a detail page with createTime
 * attaches to one of them, and a detail page for the other sets off the notice. The test checks
 * the message, the order_msg_records row and the removed old row, then repeats the same pair and
 * expects the existing record to block a second notice.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class NoticeTests
{
    /// <summary>
    /// A detail page with createTime: it gives the item row of itemId a createTime.
    /// </summary>
    static string CreateTimePage(string itemId)
    {
        return @"createTime\u0022:1764550000, ItemTitle\u0022:宝贝, price\u0022:9, discount\u0022:0, discountFee\u0022:0, payment\u0022:9, itemId\u0022:" + itemId + @", ItemPic\u0022:pic.jpg,";
    }

    [Fact]
    public void ChangedOrderNumberSendsOneNotice()
    {
        List<string> received = new List<string>();
        // This is a fixed port, which is one reason Support turns off parallel test runs.
        TcpListener notices = new TcpListener(IPAddress.Loopback, 19730);
        notices.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = notices.AcceptTcpClient())
                    using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                    {
                        // ReadToEnd returns only once the sender closes, so each connection yields
                        // one whole message.
                        string msg = reader.ReadToEnd();
                        lock (received) received.Add(msg);
                    }
                }
            }
            catch (SocketException) { }
        }) { IsBackground = true }.Start();

        var pages = new Dictionary<string, string>
        {
            { "/list", PageServer.ListPage(PageServer.Order("7001", "P9", "宝贝", "价", "买家已付款", "2001"), PageServer.Order("7002", "P9", "", "价", "买家已付款", "2001")) },
            { "/paid", CreateTimePage("7001") },
            { "/new", PageServer.DetailPage("7002", "宝贝") }
        };
        try
        {
            using (PageServer server = new PageServer(path => pages[path]))
            using (Window w = new Window("notice", server.Url + "list"))
            {
                w.WaitFor("入库", 2);
                // The create date is read before the details arrive, because it becomes the second
                // field of the message.
                string created = w.Row("7002")["OrderCreateDate"].ToString();
                w.Detail(server.Url + "paid?nickName=shop&");
                w.Detail(server.Url + "new?tbnick=P9&id=7002");
                string log = w.WaitFor("订单号有变化");
                Assert.Equal(0, w.Query("select * from order_tbbaobei where Id = @Id", new SQLiteParameter("@Id", "7001")).Rows.Count);
                var record = w.Query("select ByOrderId,OrderStatus from order_msg_records").Rows;
                Assert.Equal(1, record.Count);
                Assert.Equal(new object[] { "P9", created }, record[0].ItemArray);
                // Waits up to 5 seconds (50 × 100 ms) for the notice.
                for (int i = 0; i < 50 && received.Count == 0; i++) Thread.Sleep(100);
                // Format: the old order id in brackets, then the create date, then the new id,
                // each followed by a comma.
                Assert.Equal(new[] { "[7001]," + created + ",7002," }, received);
                Assert.Contains("订单号有变化！" + received[0], log);

                // A second row under P9 with a createTime, so the same pair comes again.
                pages["/list"] = PageServer.ListPage(PageServer.Order("7003", "P9", "宝贝", "价", "买家已付款", "2001"));
                pages["/paid"] = CreateTimePage("7003");
                w.Tick();
                w.WaitFor("入库", 3);
                w.Detail(server.Url + "paid?nickName=shop&");
                w.Detail(server.Url + "new?tbnick=P9&id=7002");
                w.WaitFor("短信记录已存在");
                // The half-second pause gives a wrongly sent second message time to arrive before
                // Assert.Single checks.
                Thread.Sleep(500);
                Assert.Single(received);
            }
        }
        finally
        {
            // Runs even when an assertion fails, so the port is freed for later tests.
            notices.Stop();
        }
    }
}
