using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TaobaoSync;
using Xunit;

// One Form1 at a time: OrderSync.LastHtml and the notice port are shared by the whole program.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// An HTTP server on 127.0.0.1 that answers every request with what the test hands it.
/// </summary>
class PageServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string Url;

    public PageServer(Func<HttpListenerRequest, byte[]> answer)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch { return; }
                try
                {
                    byte[] body = answer(context.Request);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception) { }
            }
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Serves the text that page(path) gives, as UTF-8.
    /// </summary>
    public PageServer(Func<string, string> page) : this(request => Encoding.UTF8.GetBytes(page(request.Url.AbsolutePath))) { }

    public void Dispose()
    {
        listener.Close();
    }

    /// <summary>
    /// An order of the list page, as OrderSync.getL reads it ("5460"/"5478" are the stand-in keys).
    /// </summary>
    public static JObject Order(string id, string payId, string operationName, string price, string status, string orderInfo, string note = "")
    {
        return new JObject(
            new JProperty("id", id),
            new JProperty("defaultOperation", new JObject(new JProperty("startTime", "2026-12-01 10:00"))),
            new JProperty("operation", new JArray(new JObject(new JProperty("text",
                new JObject(new JProperty("id", payId), new JProperty("operationName", operationName), new JProperty("price", price)).ToString())))),
            new JProperty("5460", new JObject(new JProperty("5478", "buyer"))),
            new JProperty("statusText", new JObject(new JProperty("text", status), new JProperty("orderInfo", orderInfo), new JProperty("note", note))));
    }

    public static string ListPage(params JObject[] orders)
    {
        return "<html><body>" + new JObject(
            new JProperty("model", new JObject(new JProperty("totalPage", 3), new JProperty("currentPage", 1))),
            new JProperty("orderList", new JArray(orders))).ToString() + "</body></html>";
    }

    /// <summary>
    /// A detail page without createTime, of the shape that a nickName=/tbnick= address reads.
    /// </summary>
    public static string DetailPage(string itemId, string title)
    {
        return string.Format(@"<script>var d=""{{\u0022itemId\u0022:{0}\u0022,\u0022itemTitle\u0022:{1},\u0022num\u0022:1,\u0022price\u0022:\u002218.50\u0022}}"";</script>", itemId, title);
    }
}

/// <summary>
/// Form1 running under Application.Run, as Program.Main starts it. Every window runs on one STA
/// thread, one after another, as Mono's WinForms keeps one message loop well.
/// </summary>
class Window : IDisposable
{
    static readonly BlockingCollection<Action> ui = StartUi();
    public readonly Form1 Form;
    readonly ManualResetEvent closed = new ManualResetEvent(false);

    static BlockingCollection<Action> StartUi()
    {
        BlockingCollection<Action> queue = new BlockingCollection<Action>();
        Thread thread = new Thread(() =>
        {
            foreach (Action run in queue.GetConsumingEnumerable()) run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return queue;
    }

    public static string ShopFolder(string shop)
    {
        return Path.Combine(Application.StartupPath, "user", shop);
    }

    public Window(string shop, string listUrl, Config config = null)
    {
        if (Directory.Exists(ShopFolder(shop))) Directory.Delete(ShopFolder(shop), true);
        if (config != null)
        {
            Directory.CreateDirectory(ShopFolder(shop));
            ToModel.ModelToXMLSave(Path.Combine(ShopFolder(shop), "config.xml"), config);
        }
        Form1 form = null;
        ManualResetEvent shown = new ManualResetEvent(false);
        ui.Add(() =>
        {
            form = new Form1(shop, listUrl);
            form.Shown += (s, e) => shown.Set();
            Application.Run(form);
            closed.Set();
        });
        Assert.True(shown.WaitOne(30000), "Form1 was not shown");
        Form = form;
    }

    public T Read<T>(Func<T> get)
    {
        return (T)Form.Invoke(get);
    }

    public void Do(Action action)
    {
        Form.Invoke(action);
    }

    /// <summary>
    /// Waits until txtStatas shows text count times, and returns what it shows.
    /// </summary>
    public string WaitFor(string text, int count = 1)
    {
        for (int i = 0; i < 200; i++)
        {
            string log = Read(() => Form.txtStatas.Text);
            if (log.Split(new[] { text }, StringSplitOptions.None).Length > count) return log;
            Thread.Sleep(100);
        }
        throw new Exception(string.Format("txtStatas never showed {0} x{1}:\n{2}", text, count, Read(() => Form.txtStatas.Text)));
    }

    /// <summary>
    /// One tick of timerMain.
    /// </summary>
    public void Tick()
    {
        Do(() =>
        {
            EventHandler once = null;
            once = (s, e) => { Form.timerMain.Stop(); Form.timerMain.Tick -= once; };
            Form.timerMain.Tick += once;
            Form.timerMain.Interval = 10;
        });
    }

    /// <summary>
    /// Fetches address in the detail box and presses the detail button.
    /// </summary>
    public void Detail(string address)
    {
        Do(() =>
        {
            Form.txt_detailUrl.Text = address;
            Form.btn_detail.PerformClick();
        });
    }

    public DataTable Query(string sql, params SQLiteParameter[] paras)
    {
        return new SQLiteHelper(Path.Combine(Path.GetDirectoryName(Form.ConfigPath), "order.db")).ExecuteQuery(sql, paras);
    }

    public DataRow Row(string id)
    {
        return Query("select * from order_tbbaobei where Id = @Id", new SQLiteParameter("@Id", id)).Rows.Cast<DataRow>().Single();
    }

    public void Dispose()
    {
        Do(() => Form.Close());
        closed.WaitOne(10000);
    }
}
