/*
 * Tests how a fetched order list becomes rows: which status changes touch which columns, what type
 * marker, item name and price an order gets, and that a page with no order list writes nothing.
 * Each test serves a list page from a local PageServer, opens a Window on it, waits for markers in
 * the status box and reads the rows back from order.db.
 */
using Xunit;

public class ListRuleTests
{
    [Fact]
    public void StatusChangeTakesItsUpdateBranch()
    {
        string page = PageServer.ListPage(
            PageServer.Order("5001", "P1", "", "价1", "", "2001"),
            PageServer.Order("5002", "P1", "", "价1", "交易成功", "2001"),
            PageServer.Order("5003", "P1", "", "价1", "买家已付款", "2001"));
        // The lambda reads the variable page on every request, so the assignment below changes
        // what the next tick fetches.
        using (PageServer server = new PageServer(path => page))
        using (Window w = new Window("status", server.Url + "list"))
        {
            // WaitFor needs at least three 入库 markers, one for each stored order.
            w.WaitFor("入库", 3);
            page = PageServer.ListPage(
                PageServer.Order("5001", "P1", "", "价2", "卖家已发货", "2001"),
                PageServer.Order("5002", "P1", "", "价2", "快递在途中", "2001"),
                PageServer.Order("5003", "P1", "", "价2", "交易关闭", "2001"));
            w.Tick();
            // The log shows the old status, then " - ", then the new one.
            w.WaitFor("订单号5003：买家已付款 - 交易关闭");

            // Blank stored status: the message and item name follow the new status.
            var blank = w.Row("5001");
            Assert.Equal("卖家已发货", blank["Status"]);
            Assert.Equal("卖家已发货", blank["LeaveMsg"]);
            Assert.Equal("价2", blank["OrderItemName"]);
            // 交易成功 going back to in transit: the same.
            var back = w.Row("5002");
            Assert.Equal("快递在途中", back["LeaveMsg"]);
            Assert.Equal("价2", back["OrderItemName"]);
            // Any other change: the status alone.
            var other = w.Row("5003");
            Assert.Equal("交易关闭", other["Status"]);
            Assert.Equal("", other["LeaveMsg"]);
            Assert.Equal("价1", other["OrderItemName"]);
            // The status-only branch still stamps update_time.
            Assert.NotEqual("", other["update_time"]);
        }
    }

    [Fact]
    public void ListDerivesTypeMarkerAndStatus()
    {
        // Expected results: orderInfo 2001 gives 订单, 3001 gives 退款 and 1001 gives blank. A note
        // replaces the status text. 剩 in the price or the orderInfo gives 双击宝贝更新 with an empty
        // price. 交易关闭 gives 已关闭.
        string page = PageServer.ListPage(
            PageServer.Order("6001", "P1", "", "等待运送", "卖家已发货", "2001", "已揽收，快递员正在派送中"),
            PageServer.Order("6002", "P1", "", "价", "交易成功", "3001"),
            PageServer.Order("6003", "P1", "", "价", "交易成功", "1001"),
            PageServer.Order("6004", "P1", "", "剩60天", "交易成功", "2001"),
            PageServer.Order("6005", "P1", "", "价", "交易成功", "2001剩7天"),
            PageServer.Order("6006", "P1", "", "关单", "交易关闭", "2001"));
        using (PageServer server = new PageServer(path => page))
        using (Window w = new Window("derive", server.Url + "list"))
        {
            w.WaitFor("入库", 6);
            Assert.Equal("已揽收，快递员正在派送中", w.Row("6001")["Status"]);
            Assert.Equal("订单", w.Row("6001")["TaoYouName"]);
            Assert.Equal("退款", w.Row("6002")["TaoYouName"]);
            Assert.Equal("", w.Row("6003")["TaoYouName"]);
            foreach (string id in new[] { "6004", "6005" })
            {
                Assert.Equal("双击宝贝更新", w.Row(id)["OrderItemName"]);
                Assert.Equal("", w.Row(id)["price"]);
            }
            Assert.Equal("已关闭", w.Row("6006")["OrderItemName"]);
        }
    }

    [Fact]
    public void PageWithoutOrderListWritesNothing()
    {
        // The page has a model but no orderList, so the page numbers are still read, an error is
        // logged and no row is written.
        using (PageServer server = new PageServer(path => "<p>{\"model\":{\"totalPage\":4,\"currentPage\":2}}</p>"))
        using (Window w = new Window("no-orders", server.Url + "list"))
        {
            w.WaitFor("获取数据出错");
            Assert.Equal(4, w.Read(() => w.Form.totalPage));
            Assert.Equal(2, w.Read(() => w.Form.currentPage));
            Assert.Equal(0, w.Query("select * from order_tbbaobei").Rows.Count);
        }
    }
}
