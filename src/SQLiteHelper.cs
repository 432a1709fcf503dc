/*
 * Wraps one SQLite database file behind a single connection object. The constructor creates the
 * file, its folder and three tables when they are missing, and the query methods then run SQL text
 * against that file. Every method gets the connection through GetConn, which opens it only when it
 * is closed. Most methods close it again afterwards, either in a finally block or through
 * CommandBehavior.CloseConnection on the reader. The parameterised ExecuteNonQuery is the one
 * method that leaves it open after a successful run. The command and reader fields are overwritten
 * by each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using System.IO;

public class SQLiteHelper
{
    /// <summary>
    /// Single connection shared by every method; it is built in the constructor and reopened on
    /// demand by GetConn.
    /// </summary>
    private SQLiteConnection conn = null;
    /// <summary>
    /// Hold the command and reader of the most recent call only; each method replaces them.
    /// </summary>
    private SQLiteCommand cmd = null;
    private SQLiteDataReader sdr = null;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="path">数据库完整路径</param>
    public SQLiteHelper(string path)
    {
        // A missing file takes this branch, which builds the schema and seeds T_Setting. An
        // existing file only gets the create statements if its table check fails, and it is never
        // seeded.
        if (!File.Exists(path))//如果文件不存在，则创建数据库
        {
            if (!Directory.Exists(Path.GetDirectoryName(path)))
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            // CreateFile writes an empty database file, so the parent directory has to exist
            // before this call.
            SQLiteConnection.CreateFile(path);
            String conText = "Data Source=" + path + ";Version=3;";
            try
            {
                // The connection is only constructed here. Each ExecuteNonQuery below opens it
                // through GetConn and closes it in its own finally block, so every statement runs
                // on a fresh open.
                conn = new SQLiteConnection(conText);

                #region 创建平台管理的表

                string sql1 = @"create table if not exists T_Setting
                                (
                                   Key           TEXT     PRIMARY KEY, 
                                   Value        TEXT
                                )";
                ExecuteNonQuery(sql1);

                // Every order column is TEXT, so quantities, prices and flags are stored and
                // compared as strings.
                string sql2 = @"create table if not exists T_order
                                (
                               [AsQty] TEXT,
                               [AsItemID] TEXT,
                               [AsZTBH] TEXT,
                               [AiBID] TEXT,
                               [AsPrice] TEXT,
                               [AbEnd] TEXT,
                               [AsItemTitle] TEXT,
                               [AbErrotInfo] TEXT,
                               [AsItemTips] TEXT,
                               [AsPostFee] TEXT,
                               [AsShopUrl] TEXT,
                               [AsItemMsg] TEXT,
                               [AsWholeMsg] TEXT,
                               [AsItemUrl] TEXT,
                               [AsError] TEXT,
                                 [Type] TEXT  NULL,--(0:代拍，1.视同代拍，2.参拍)
                                [OrderCode] TEXT  NULL,--订单号
                                [isSend] TEXT  NULL,--是否已经发送结算（0：未发送，1：已发送）
                                [tbordercode] TEXT  NULL,--淘宝订单号（可用来判断是否已经通知发货）
                                [deliveryType] TEXT  NULL,--寄送方式（0：合并，1：单独发货）
                                [AddTime] TEXT  NULL,--添加时间
                                [Addnote] TEXT  NULL--'备注',
                                )";
                ExecuteNonQuery(sql2);

                // id is the only typed column; AUTOINCREMENT keeps SQLite from reusing the id of a
                // deleted row.
                string sql3 = @"create table if not exists T_DeviceMonitor
                                (
                                    [id]  INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT,--主建
                                   [name] TEXT  NULL,--''设备名称''
                                    [model] TEXT  NULL,--''型号''
                                    [tid] TEXT  NULL,--''关联类型id''
                                    [mid] TEXT  NULL,--''关联id''
                                    [prev] TEXT  NULL,--''采集前字段''
                                    [after] TEXT  NULL,--''采集后字段''
                                    [ip] TEXT  NULL,--''IP地//址''
                                    [register] TEXT  NULL,--''端//口''
                                    [leixing] TEXT  NULL ,--''数据//类型''
                                    [type] TEXT  NULL,--''类//型''
                                    [deleted] TEXT  NULL,-- ''是否删除'',
                                    [lasttime] TEXT  NULL--最近一次采集
                              )";
                ExecuteNonQuery(sql3);

                // Default setting rows. Key is the primary key, so inserting one of these keys a
                // second time into this file would raise a constraint error.
                string rsUID = @"INSERT INTO ""T_Setting"" VALUES ('PlatformUID', '1')";
                string rsLoginInfo = @"INSERT INTO ""T_Setting"" VALUES ('LoginInfo', '')";
                string rsCookies = @"INSERT INTO ""T_Setting"" VALUES ('Cookies', '')";
                ExecuteNonQuery(rsUID);
                ExecuteNonQuery(rsLoginInfo);
                ExecuteNonQuery(rsCookies);

                #endregion
            }
            catch (Exception)
            {
            }
            finally
            {
                // Errors from the statements above are caught and discarded, so the object is
                // still constructed. The statements run in order, so a failure in sql2 leaves
                // T_DeviceMonitor and the settings rows absent.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
        }
        else
        {
            String conText = "Data Source=" + path + ";Version=3;";
            try
            {
                conn = new SQLiteConnection(conText);
                // Counts tables whose name contains T_Setting and reads the first cell as text;
                // any value other than "3" runs the create statements below. ExecuteQuery closes
                // the connection when its reader is disposed. Because each statement uses create
                // table if not exists, tables that already exist are left as they are. The default
                // T_Setting rows are not inserted on this path.
                if (ExecuteQuery("select count(name) as num from sqlite_master Where type='table' And name like '%T_Setting%'").Rows[0][0].ToString() != "3")//平台系统表不存在时，创建系统表
                {
                    #region 创建平台管理的表

                    string sql1 = @"create table if not exists T_Setting
                                (
                                   Key           TEXT     PRIMARY KEY, 
                                   Value        TEXT
                                )";
                    ExecuteNonQuery(sql1);

                    string sql2 = @"create table if not exists T_order
                                (
                               [AsQty] TEXT,
                               [AsItemID] TEXT,
                               [AsZTBH] TEXT,
                               [AiBID] TEXT,
                               [AsPrice] TEXT,
                               [AbEnd] TEXT,
                               [AsItemTitle] TEXT,
                               [AbErrotInfo] TEXT,
                               [AsItemTips] TEXT,
                               [AsPostFee] TEXT,
                               [AsShopUrl] TEXT,
                               [AsItemMsg] TEXT,
                               [AsWholeMsg] TEXT,
                               [AsItemUrl] TEXT,
                               [AsError] TEXT,
                                 [Type] TEXT  NULL,--(0:代拍，1.视同代拍，2.参拍)
                                [OrderCode] TEXT  NULL,--订单号
                                [isSend] TEXT  NULL,--是否已经发送结算（0：未发送，1：已发送）
                                [tbordercode] TEXT  NULL,--淘宝订单号（可用来判断是否已经通知发货）
                                [deliveryType] TEXT  NULL,--寄送方式（0：合并，1：单独发货）
                                [AddTime] TEXT  NULL,--添加时间
                                [Addnote] TEXT  NULL--'备注',
                                )";
                    ExecuteNonQuery(sql2);

                    string sql3 = @"create table if not exists T_DeviceMonitor
                                (
                                    [id]  INTEGER  NOT NULL PRIMARY KEY AUTOINCREMENT,--主建
                                   [name] TEXT  NULL,--''设备名称''
                                    [model] TEXT  NULL,--''型号''
                                    [tid] TEXT  NULL,--''关联类型id''
                                    [mid] TEXT  NULL,--''关联id''
                                    [prev] TEXT  NULL,--''采集前字段''
                                    [after] TEXT  NULL,--''采集后字段''
                                    [ip] TEXT  NULL,--''IP地//址''
                                    [register] TEXT  NULL,--''端//口''
                                    [leixing] TEXT  NULL ,--''数据//类型''
                                    [type] TEXT  NULL,--''类//型''
                                    [deleted] TEXT  NULL,-- ''是否删除'',
                                    [lasttime] TEXT  NULL--最近一次采集
                              )";
                    ExecuteNonQuery(sql3);

                    #endregion
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // As in the first branch, a failure in the check or in any create statement is
                // discarded and the constructor returns normally.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
        }
    }

    /// <summary>
    /// 返回SQLiteConnection
    /// </summary>
    private SQLiteConnection GetConn()
    {
        // Only the Closed state triggers Open. An open connection is returned as it is, which is
        // how the parameterised ExecuteNonQuery's open connection gets reused by the next call.
        if (conn.State == ConnectionState.Closed)
        {
            conn.Open();
        }
        return conn;

    }


    /// <summary>
    /// 关闭数据库连接
    /// </summary>
    public void closeConn()
    {
        // Close is skipped when the connection is not open, so repeated calls have no effect.
        if (conn.State == ConnectionState.Open)
        {
            conn.Close();
        }
      
    }



    /// <summary>
    /// 执行一条Sql语句,返回受影响的行数
    /// </summary>
    public int ExecuteNonQuery(string sql)
    {
        // Returns the count SQLite reports for the statement. On an error the finally block closes
        // the connection first, and then the exception reaches the caller.
        int num = 0;
        try
        {
            cmd = new SQLiteCommand(sql, GetConn());
            num = cmd.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            num = -1;
            throw e;
        }
        finally
        {
            if (conn.State == ConnectionState.Open)
            {
                conn.Close();
            }
        }
        return num;
    }



    /// <summary>
    /// 执行一条Sql语句,返回受影响的行数
    /// </summary>
    public int ExecuteNonQuery(string sql, SQLiteParameter[] paras)
    {
        // The command is disposed when the block ends, but the connection is not closed. It stays
        // open until closeConn or another method closes it. The parameters are attached as given
        // and bound to the placeholders in sql.
        using (cmd = new SQLiteCommand(sql, GetConn()))
        {
            cmd.Parameters.AddRange(paras);      //添加参数(指定参数名)
            return cmd.ExecuteNonQuery();
        }
    }



    /// <summary>
    /// 执行一条Sql语句,返回一个DataTable
    /// </summary>
    public DataTable ExecuteQuery(string sql)
    {
        // CloseConnection shuts the shared connection when the reader is disposed at the end of
        // the using block. DataTable.Load has already read every row by then, so the returned
        // table stays usable with the connection closed.
        DataTable table = new DataTable();
        cmd = new SQLiteCommand(sql, GetConn());
        using (sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
        {
            table.Load(sdr);
        }
        return table;
    }

    /// <summary>
    /// 执行一条Sql语句,返回一个DataTable
    /// </summary>
    /// <param name="paras">有名参数</param>
    public DataTable ExecuteQuery(string sql, SQLiteParameter[] paras)
    {
        // Same as the plain ExecuteQuery, with the parameters bound before the reader runs.
        DataTable table = new DataTable();
        cmd = new SQLiteCommand(sql, GetConn());
        cmd.Parameters.AddRange(paras);
        using (sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
        {
            table.Load(sdr);
        }
        return table;
    }
    /// <summary>
    /// 执行一条Sql语句,统计总数
    /// </summary>
    public int ExecuteQuerycount(string sql)
    {
        // ExecuteScalar returns the first column of the first row. SQLite gives COUNT results as a
        // boxed Int64, so the value is unboxed as long before narrowing; for example, a boxed 42L
        // becomes 42. A query with no rows gives null, the unboxing throws, and the Close below is
        // not reached.
        cmd = new SQLiteCommand(sql, GetConn());
        Int32 count = (Int32)(Int64)cmd.ExecuteScalar();
        conn.Close();
        return count;
    }
    /// <summary>
    /// 执行一条Sql语句,返回统计总数
    /// </summary>
    /// <param name="paras">有名参数</param>
    public int ExecuteQuerycount(string sql, SQLiteParameter[] paras)
    {
        // Loads the whole result and converts the first cell through its text, so a count of 42
        // goes through "42" to 42. An empty result makes Rows[0] throw.
        DataTable table = new DataTable();
        cmd = new SQLiteCommand(sql, GetConn());
        cmd.Parameters.AddRange(paras);
        using (sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
        {
            table.Load(sdr);
        }
        return Convert.ToInt32(table.Rows[0][0].ToString());
    }

    /// <summary>
    /// Returns true when the query yields at least one row; any reader error is rethrown to the
    /// caller.
    /// </summary>
    public Boolean BoolExecuteQuery(string sql, SQLiteParameter[] paras)
    {
        DataTable table = new DataTable();
        cmd = new SQLiteCommand(sql, GetConn());
        cmd.Parameters.AddRange(paras);
        try
        {
            using (sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
            {
                table.Load(sdr);
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }


        // Select with no filter returns every row. Zero rows gives an empty array and false, and
        // one or more rows gives true.
        DataRow[] drar = table.Select();
        bool result = false;
        if (drar.Length > 0)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Parameterless form of the same row-exists check.
    /// </summary>
    public Boolean BoolExecuteQuery(string sql)
    {
        DataTable table = new DataTable();
        cmd = new SQLiteCommand(sql, GetConn());
        using (sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
        {
            table.Load(sdr);
        }
        DataRow[] drar = table.Select();
        bool result = false;
        if (drar.Length > 0)
        {
            result = true;
        }
        return result;
    }
}
