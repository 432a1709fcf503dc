/*
 * xUnit tests for the standalone helpers: cipher round trips, Unicode escaping and MD5, HTTP get
 * and post against a local PageServer, CSV export, timestamps, XML settings files, the day log,
 * the SQLite wrapper and the version check. Each test builds its own input, points files at the
 * temp folder or the startup log folder, and compares exact output.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class HelperTests
{
    [Fact]
    public void AesDecryptsWhatItEncrypts()
    {
        string secret = AES.AESEncrypt("key=1&time=2");
        // This guards against an encrypt that returns its input unchanged, which would still pass
        // the round trip.
        Assert.NotEqual("key=1&time=2", secret);
        Assert.Equal("key=1&time=2", AES.AESDecrypt(secret));
    }

    [Fact]
    public void DesDecryptsWithDefaultAndGivenKey()
    {
        string byDefault = DESEncrypt.DesEncrypt("版本1.0");
        string byKey = DESEncrypt.DesEncrypt("版本1.0", "12345678abc");
        // The test expects the default key and a given key to produce different cipher text.
        Assert.NotEqual(byDefault, byKey);
        Assert.Equal("版本1.0", DESEncrypt.DesDecrypt(byDefault));
        // Text encrypted with "12345678abc" decrypts with "12345678", so the test expects only the
        // first eight key characters to count.
        Assert.Equal("版本1.0", DESEncrypt.DesDecrypt(byKey, "12345678"));
    }

    [Fact]
    public void TextEncrypXorsBothWays()
    {
        char[] secret = TextEncryp.TextEncrypt("order 42", "k3y");
        Assert.NotEqual("order 42", new string(secret));
        // The same key undoes the XOR on the way back.
        Assert.Equal("order 42", TextEncryp.TextDecrypt(secret, "k3y"));
    }

    [Fact]
    public void ConverterEscapesAndUnescapes()
    {
        Assert.Equal("\\u4E2D\\u0041", GB2312UnicodeConverter.ToUnicode("中A"));
        Assert.Equal("中A", GB2312UnicodeConverter.ToGB2312("\\u4E2D\\u0041"));
        Assert.Equal("<b>中文</b>", GB2312UnicodeConverter.ToGB2312_2("<b>&#x4e2d;&#x6587;</b>"));
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Tools.Md5Hash("abc"));
    }

    [Fact]
    public void HttpHelpersGetAndPost()
    {
        // The server echoes the method, path and request body. The /gb path answers in GB2312 and
        // every other path answers in UTF-8.
        using (PageServer server = new PageServer(request =>
        {
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string answer = string.Format("订单 {0} {1} {2}", request.HttpMethod, request.Url.AbsolutePath, body);
            return Encoding.GetEncoding(request.Url.AbsolutePath == "/gb" ? "GB2312" : "UTF-8").GetBytes(answer);
        }))
        {
            // A GET sends no body, so the answer ends with the space that follows the path.
            Assert.Equal("订单 GET /page ", HttpHelper.Get(server.Url + "page"));
            Assert.Equal("订单 GET /page ", Tools.getpost(server.Url + "page"));
            Assert.Equal("订单 POST /post a=1", HttpHelper.Post(server.Url + "post", "a=1"));
            // The test expects getpost to send its body so that the server reads it as UTF-8, and
            // to read the GB2312 answer correctly.
            Assert.Equal("订单 POST /gb a=订单", HttpHelper.getpost(server.Url + "gb", "a=订单"));
        }
    }

    [Fact]
    public void ExportToCsvQuotesWhatItNeeds()
    {
        DataTable table = new DataTable();
        table.Columns.Add("Id");
        table.Columns.Add("Name");
        table.Rows.Add("007", "a,b");
        table.Rows.Add("0ab", "say \"hi\"");
        table.Rows.Add("-5", DBNull.Value);
        table.Rows.Add("x", " pad");
        string path = Path.Combine(Path.GetTempPath(), "export-test.csv");
        File.WriteAllText(path, "old");
        // The file already holds "old", and the expected lines show it is replaced rather than
        // appended to.
        Tools.ExportToCsv(table, path);
        // Expected quoting rules: a field with a comma, quote or leading space is wrapped in
        // quotes and followed by a tab, with inner quotes doubled. "0ab" is quoted and tabbed
        // while "007" and "-5" stay bare, and DBNull becomes an empty field.
        Assert.Equal(new[] { "Id,Name", "007,\"a,b\"\t", "\"0ab\"\t,\"say \"\"hi\"\"\"\t", "-5,", "x,\" pad\"\t" },
            File.ReadAllLines(path, Encoding.Default));
    }

    [Fact]
    public void TimeStampsGoBothWays()
    {
        DateTime time = new DateTime(2026, 12, 1, 8, 30, 15, 250);
        // The time 2026-12-01 08:30:15.250 gives a 13-digit millisecond stamp. Asking for 10
        // digits gives its first ten, and converting back keeps the 250 ms.
        string stamp = TimeHelp.GetTimeStamp(time);
        Assert.Equal(13, stamp.Length);
        Assert.Equal(stamp.Substring(0, 10), TimeHelp.GetTimeStamp(time, 10));
        Assert.Equal(time, TimeHelp.ConvertStringToDateTime(stamp));

        long now = TimeHelp.ConvertDateTimeToInt(DateTime.Now) / 1000;
        // A stamp taken now passes a window of 5, but one 3600 seconds old does not. An 8-digit
        // stamp of now passes, but all zeros does not.
        Assert.True(TimeHelp.IsTime(now, 5));
        Assert.False(TimeHelp.IsTime(now - 3600, 5));
        Assert.True(TimeHelp.IsTime(TimeHelp.GetTimeStamp(DateTime.Now, 8)));
        Assert.False(TimeHelp.IsTime("00000000"));
    }

    [Fact]
    public void ConfigSavedAsXmlReadsBack()
    {
        string path = Path.Combine(Path.GetTempPath(), "config-test.xml");
        Assert.True(ToModel.ModelToXMLSave(path, new Config { interval = 60000, Sync = true, syncAllPage = 3 }));
        Config config = (Config)ToModel.XMLToModelRead(path, new Config());
        Assert.Equal(60000, config.interval);
        Assert.True(config.Sync);
        Assert.Equal(3, config.syncAllPage);
        // A missing file gives null rather than an exception.
        Assert.Null(ToModel.XMLToModelRead(path + ".missing", new Config()));

        // Saving to the same path overwrites the Config. This shows a nullable int and an enum
        // also round trip.
        Assert.True(ToModel.ModelToXMLSave(path, new Schedule { Page = 2, Day = DayOfWeek.Friday }));
        Schedule schedule = (Schedule)ToModel.XMLToModelRead(path, new Schedule());
        Assert.Equal(2, schedule.Page);
        Assert.Equal(DayOfWeek.Friday, schedule.Day);
    }

    public class Schedule
    {
        public int? Page { get; set; }
        public DayOfWeek Day { get; set; }
    }

    [Fact]
    public void LoggerAddsToTheDayFileUnderStartupPath()
    {
        string path = Path.Combine(Application.StartupPath, "log", "helper-test.txt");
        // The file is deleted first so that the two calls leave exactly two lines, in call order.
        if (File.Exists(path)) File.Delete(path);
        Logger.wLog("记录一条", "helper-test");
        Logger.wLog("再记一条", "helper-test");
        Assert.Equal(new[] { "记录一条", "再记一条" }, File.ReadAllLines(path, Encoding.Default));
    }

    [Fact]
    public void SQLiteHelperMakesTablesAndAnswers()
    {
        string path = Path.Combine(Path.GetTempPath(), "helper-test", "setting.db");
        // The file is removed first so the constructor starts from an empty file and adds
        // T_Setting's three keys and the T_order table.
        if (File.Exists(path)) File.Delete(path);
        new SQLiteHelper(path);
        // An existing file is opened again without its rows being written twice.
        SQLiteHelper db = new SQLiteHelper(path);
        DataTable keys = db.ExecuteQuery("select Key from T_Setting order by Key");
        Assert.Equal(new[] { "Cookies", "LoginInfo", "PlatformUID" }, new[] { keys.Rows[0][0], keys.Rows[1][0], keys.Rows[2][0] });
        // ExecuteNonQuery returns the affected row count, and ExecuteQuerycount returns the
        // count(*) value. BoolExecuteQuery is true only when the query returns a row.
        Assert.Equal(1, db.ExecuteNonQuery("insert into T_order(OrderCode) values('A1')"));
        Assert.Equal(3, db.ExecuteQuerycount("select count(*) from T_Setting"));
        Assert.Equal(1, db.ExecuteQuerycount("select count(*) from T_Setting where Key = @Key", new[] { new SQLiteParameter("@Key", "PlatformUID") }));
        Assert.True(db.BoolExecuteQuery("select * from T_order"));
        Assert.True(db.BoolExecuteQuery("select * from T_Setting where Key = @Key", new[] { new SQLiteParameter("@Key", "Cookies") }));
        Assert.False(db.BoolExecuteQuery("select * from T_Setting where Key = @Key", new[] { new SQLiteParameter("@Key", "None") }));
    }

    [Fact]
    public void VerifyRefusesWithoutServer()
    {
        // The test expects -1 when no server answers the check.
        Assert.Equal(-1, Verifier.Verify("1.0"));
    }
}
