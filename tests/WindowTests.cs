/*
 * Tests Form1 as a whole: start-up settings from config.xml or defaults, list sync storing each
 * order once, detail pages filling an item row, and debug mode showing parsed values instead of
 * storing them. Each test runs the real window through Window against pages served by a local
 * PageServer.
 */
using System.Collections.Generic;
using Xunit;

public class WindowTests
{
    [Fact]
    public void StartReadsConfigOrTakesDefaults()
    {
        using (Window w = new Window("start-config", "", new Config { interval = 120000, Sync = true }))
        {
            Assert.Equal(120000, w.Read(() => w.Form.timerMain.Interval));
            // 120000 ms is shown as "2" minutes (120000 / 60000). The defaults are 300000 ms,
            // shown as "5".
            Assert.Equal("2", w.Read(() => w.Form.txt_jgtime.Text));
            Assert.True(w.Read(() => w.Form.checkbox_sync.Checked));
        }
        using (Window w = new Window("start-default", ""))
        {
            Assert.Equal(300000, w.Read(() => w.Form.timerMain.Interval));
            Assert.Equal("5", w.Read(() => w.Form.txt_jgtime.Text));
            Assert.False(w.Read(() => w.Form.checkbox_sync.Checked));
            // Form1_Load has started the timer.
            Assert.True(w.Read(() => w.Form.timerMain.Enabled));
            // With no list address the fetch fails, and the error is logged.
            Assert.NotEqual("", w.Read(() => w.Form.txtStatas.Text));
        }
    }

    [Fact]
    public void ListSyncStoresEachOrderOnce()
    {
        string page = PageServer.ListPage(
            PageServer.Order("1001", "P1", "", "价1", "买家已付款", "2019"),
            PageServer.Order("1002", "P2", "", "价2", "交易成功", "3020"));
        using (PageServer server = new PageServer(path => page))
        using (Window w = new Window("list", server.Url + "list"))
        {
            w.WaitFor("入库", 2);
            var first = w.Row("1001");
            Assert.Equal("P1", first["PayId"]);
            Assert.Equal("价1", first["OrderItemName"]);
            // Expected mapping: the item name comes from the operation price, the price column
            // from orderInfo, ItemStatus from the startTime, and StoreName from the shop.
            Assert.Equal("2019", first["price"]);
            Assert.Equal("订单", first["TaoYouName"]);
            Assert.Equal("买家已付款", first["Status"]);
            Assert.Equal("2026-12-01 10:00", first["ItemStatus"]);
            Assert.Equal("list", first["StoreName"]);
            Assert.Equal("交易成功", w.Row("1002")["Status"]);

            w.Tick();
            // A second tick on an unchanged page logs 列表数据无变化 and adds no row.
            w.WaitFor("列表数据无变化");
            Assert.Equal(2, w.Query("select * from order_tbbaobei").Rows.Count);
        }
    }

    [Fact]
    public void DetailFillsItemRowWithoutCreateTime()
    {
        var pages = new Dictionary<string, string>
        {
            { "/list", PageServer.ListPage(PageServer.Order("2001", "P1", "宝贝", "价", "买家已付款", "2001")) },
            { "/detail", PageServer.DetailPage("2001", "<b>新宝贝</b>") }
        };
        using (PageServer server = new PageServer(path => pages[path]))
        using (Window w = new Window("detail", server.Url + "list"))
        {
            w.WaitFor("入库");
            // A nickName= address is read without createTime. ItemTitle keeps the markup, while
            // ItemOrgTitle has it stripped.
            w.Detail(server.Url + "detail?nickName=shop&");
            var row = w.Row("2001");
            Assert.Equal("<b>新宝贝</b>", row["ItemTitle"]);
            Assert.Equal("新宝贝", row["ItemOrgTitle"]);
        }
    }

    [Fact]
    public void DebugShowsParsedValuesAndLeavesDatabase()
    {
        var pages = new Dictionary<string, string>
        {
            { "/list", PageServer.ListPage(PageServer.Order("3001", "P1", "", "价", "卖家已发货", "2001")) },
            { "/detail", PageServer.DetailPage("3001", "宝贝") }
        };
        using (PageServer server = new PageServer(path => pages[path]))
        using (Window w = new Window("debug", ""))
        {
            w.Do(() =>
            {
                w.Form.checkbox_debug.Checked = true;
                w.Form.txt_url.Text = server.Url + "list";
            });
            w.Tick();
            // Polls for up to 10 seconds.
            for (int i = 0; i < 100 && w.Read(() => w.Form.txt_DebugLog.Text) == ""; i++) System.Threading.Thread.Sleep(100);
            Assert.Equal("卖家已发货\r\n", w.Read(() => w.Form.txt_DebugLog.Text));

            w.Detail(server.Url + "detail?nickName=shop&");
            // The debug box is replaced rather than appended to: the item id, a blank line, the
            // title, the count and the price. Neither fetch wrote a row.
            Assert.Equal("3001\r\n\r\n宝贝\r\n1\r\n18.50", w.Read(() => w.Form.txt_DebugLog.Text));
            Assert.Equal(0, w.Query("select * from order_tbbaobei").Rows.Count);
        }
    }
}
