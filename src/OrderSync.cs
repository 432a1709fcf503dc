/*
 * Parses order-list and order-detail pages into an SQLite table, order_tbbaobei, and reports
 * changes on a form. getList hands each list page to a background thread running getL, which
 * inserts unseen orders and updates the status of known ones. getDetailsHtml pulls item fields out
 * of a detail page with a cascade of regexes and fills in rows whose createTime is still empty.
 * Both paths can call msgLog, which records each order/status pair once in order_msg_records and
 * pushes the message text to a local TCP port through msgsend.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TaobaoSync;

internal class OrderSync
{
	/// <summary>
	/// Tag-stripped text of the last list page getL processed; a page whose stripped text equals it
	/// is skipped as unchanged.
	/// </summary>
	public static string LastHtml = string.Empty;

	/// <summary>
	/// Writes to the database, since Debug is passed as false.
	/// </summary>
	public static void getDetailsHtml(string html, string url, string dbpath, Form1 form1)
	{
		OrderSync.getDetailsHtml(html, url, dbpath, form1, false);
	}

	/// <summary>
	/// Tries layouts in a fixed order and keeps the fields from the first pattern that matches.
	/// Fields no pattern sets stay empty strings. Any exception, including a failed lookup or a
	/// database error, is caught and written to form1.onLog, so nothing is thrown to the caller.
	/// </summary>
	public static void getDetailsHtml(string html, string url, string dbpath, Form1 form1, bool Debug = false)
	{
		// All matching below runs on the converted text, not the raw input.
		html = GB2312UnicodeConverter.ToGB2312_2(html);
		string itemId = string.Empty;
		string createTime = string.Empty;
		string itemTitle = string.Empty;
		string price = string.Empty;
		string itemCount = string.Empty;
		string orderId = string.Empty;
		try
		{
			SQLiteHelper sqlitehelper = new SQLiteHelper(dbpath);
			Regex regex = new Regex("tbnick=(.+?)&", RegexOptions.IgnoreCase);
			// Takes the text between "tbnick=" and the next "&" in the URL as the order key; with
			// no match the group value is empty. So "...tbnick=123&x=1" yields "123".
			orderId = regex.Match(url).Groups[1].Value.Trim();
			bool detailLayout = false;
			// Escaped-JSON pages carry a createTime key. Those without either of the two marker
			// strings are parsed here, and those with a marker go on to the detail-layout cascade.
			if (html.Contains("createTime"))
			{
				if (!html.Contains("支付宝交易号") && !html.Contains("联系方式"))
				{
					// Patterns match a literal backslash followed by u0022, i.e. quotes that reach
					// this text still escaped. Group numbers are copied in the order written.
					regex = new Regex("createTime\\\\u0022:(.+?),.+?ItemTitle\\\\u0022:(.+?),.+?price\\\\u0022:(.+?),.+?discount\\\\u0022:(.+?),.+?discountFee\\\\u0022:(.+?),.+?payment\\\\u0022:(.+?),", RegexOptions.IgnoreCase);
					if (regex.IsMatch(html))
					{
						Match match = regex.Match(html);
						itemTitle = match.Groups[1].Value.Trim();
						price = match.Groups[2].Value.Trim();
						itemCount = match.Groups[3].Value.Trim();
						// A second pattern supplies the remaining two fields only when the first
						// one matched.
						regex = new Regex("itemId\\\\u0022:(.+?),.+?ItemPic\\\\u0022:(.+?),", RegexOptions.IgnoreCase);
						if (regex.IsMatch(html))
						{
							match = regex.Match(html);
							// Turns the double-backslash escapes for "/" and ":" back into the
							// characters.
							itemId = match.Groups[1].Value.Trim().Replace("\\\\u002F", "/").Replace("\\\\u003A", ":");
							createTime = match.Groups[2].Value.Trim();
						}
					}
				}
				else
				{
					// Keeps only the text after the first '龘'. With no such character, index 1 is
					// out of range and the exception ends the method through the catch below.
					html = html.Split('龘')[1];
					detailLayout = true;
				}
			}
			else if (url.Contains("nickName=") || url.Contains("tbnick="))
			{
				// Removes every pair of consecutive backslashes, so the patterns below need a
				// single backslash before each u0022 escape.
				html = html.Replace("\\\\", "");
				regex = new Regex("\\\\u0022itemId\\\\u0022:(.+?)\\\\u0022");
				itemId = regex.Match(html).Groups[1].Value.Trim();
				regex = new Regex("\\\\u0022createTime\\\\u0022:\\\\u0022(.+?)\\\\u0022");
				createTime = regex.Match(html).Groups[1].Value.Trim();
				regex = new Regex("\\\\u0022itemTitle\\\\u0022:(.+?),.+?:(.+?),.+?price\\\\u0022:\\\\u0022(.+?)\\\\u0022");
				itemTitle = regex.Match(html).Groups[1].Value.Trim();
				price = regex.Match(html).Groups[2].Value.Trim();
				itemCount = regex.Match(html).Groups[3].Value.Trim();
			}
			else
			{
				// Neither a createTime key nor a nick parameter in the URL, so the page goes
				// straight to the detail-layout cascade.
				detailLayout = true;
			}
			if (detailLayout)
			{
				// Pages with either marker string try escaped-quote patterns first, then the
				// plain-quote forms from the ItemTitle": pattern on. If none matches, the fields
				// keep whatever they held before.
				if (html.Contains("支付宝交易号") || html.Contains("联系方式"))
				{
					regex = new Regex("ItemTitle\\\\u0022:(.+?)},.+?createTime\\\\u0022:(.+?),.+?ItemPic\\\\u0022:(.+?),", RegexOptions.IgnoreCase);
					if (regex.IsMatch(html))
					{
						Match match = regex.Match(html);
						itemTitle = match.Groups[1].Value.Trim();
						price = match.Groups[2].Value.Trim();
						createTime = "";
					}
					else
					{
						regex = new Regex("ItemTitle\\\\u0022:(.+?),.+?originalPrice(.+?)payment", RegexOptions.IgnoreCase);
						if (regex.IsMatch(html))
						{
							Match match = regex.Match(html);
							itemTitle = match.Groups[1].Value.Trim();
							price = match.Groups[2].Value.Trim();
							createTime = "";
						}
						else
						{
							regex = new Regex("ItemTitle\\\\u0022:(.+?)},.+?originalPrice(.+?)payment", RegexOptions.IgnoreCase);
							if (regex.IsMatch(html))
							{
								Match match = regex.Match(html);
								itemTitle = match.Groups[1].Value.Trim();
								createTime = "";
							}
							else
							{
								regex = new Regex("itemTitle\\\\u0022:(.+?)},.+?originalPrice(.+?):(.+?).*,", RegexOptions.IgnoreCase);
								if (regex.IsMatch(html))
								{
									Match match = regex.Match(html);
									itemTitle = match.Groups[1].Value.Trim();
									price = match.Groups[3].Value.Trim();
									createTime = "";
								}
								else
								{
									regex = new Regex("ItemTitle\\\\u0022:(.+?),.+?payment(.+?)payTime", RegexOptions.IgnoreCase);
									if (regex.IsMatch(html))
									{
										Match match = regex.Match(html);
										itemTitle = match.Groups[1].Value.Trim();
										price = match.Groups[2].Value.Trim();
										createTime = "";
									}
									else
									{
										regex = new Regex("ItemTitle\":(.+?),(.+?)createTime(.+?).*,", RegexOptions.IgnoreCase);
										if (regex.IsMatch(html))
										{
											Match match = regex.Match(html);
											itemTitle = match.Groups[1].Value.Trim();
											price = match.Groups[2].Value.Trim();
											createTime = "";
										}
										else
										{
											regex = new Regex("ItemTitle\":(.+?),(.+?)itemId(.+?),.+?title(.+?)num", RegexOptions.IgnoreCase);
											if (regex.IsMatch(html))
											{
												Match match = regex.Match(html);
												itemTitle = match.Groups[1].Value.Trim();
												price = match.Groups[2].Value.Trim().Replace("\\\\u0022", "").Replace("\\\\u007D", "");
												createTime = "";
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					// Pages without the markers try patterns anchored on createTime and itemId in
					// several key orders.
					regex = new Regex("itemId\\\\u0022:(.+?),.+?itemTitle\\\\u0022:(.+?),.+?itemPic\\\\u0022:(.+?),.+?createTime\\\\u0022:(.+?),.+?price\\\\u0022:(.+?),", RegexOptions.IgnoreCase);
					if (regex.IsMatch(html))
					{
						Match match = regex.Match(html);
						itemTitle = match.Groups[1].Value.Trim();
						price = match.Groups[2].Value.Trim();
						itemCount = match.Groups[3].Value.Trim();
						itemId = match.Groups[4].Value.Trim();
						createTime = match.Groups[5].Value.Trim();
					}
					else
					{
						regex = new Regex("createTime\":(.+?),\"itemId\":(.+?),\"title\":(.+?),\"picPath\":(.+?)num", RegexOptions.IgnoreCase);
						if (regex.IsMatch(html))
						{
							Match match = regex.Match(html);
							itemTitle = match.Groups[3].Value.Trim();
							price = match.Groups[4].Value.Trim();
							itemCount = match.Groups[5].Value.Trim();
							itemId = match.Groups[1].Value.Trim();
							createTime = match.Groups[2].Value.Trim();
						}
						else
						{
							regex = new Regex("createTime\":(.+?),\"itemId\":(.+?),\"itemTitle\":(.+?),\"createTime\":(.+?)originalPrice\":(.+?),", RegexOptions.IgnoreCase);
							if (regex.IsMatch(html))
							{
								Match match = regex.Match(html);
								itemTitle = match.Groups[1].Value.Trim();
								price = match.Groups[2].Value.Trim();
								itemCount = match.Groups[3].Value.Trim();
								itemId = match.Groups[4].Value.Trim();
								createTime = match.Groups[5].Value.Trim();
							}
							else
							{
								regex = new Regex("createTime\":(.+?),\"itemId\":(.+?),\"itemTitle\":(.+?),\"picPath\\\\u0022:(.+?)num", RegexOptions.IgnoreCase);
								if (regex.IsMatch(html))
								{
									Match match = regex.Match(html);
									itemTitle = match.Groups[1].Value.Trim();
									price = match.Groups[2].Value.Trim();
									itemCount = match.Groups[3].Value.Trim();
								}
								else
								{
									regex = new Regex("createTime\":(.+?),\"itemId\":(.+?),\"itemTitle\":(.+?),\"price\":(.+?),", RegexOptions.IgnoreCase);
									if (regex.IsMatch(html))
									{
										Match match = regex.Match(html);
										itemId = match.Groups[1].Value.Trim();
										createTime = match.Groups[2].Value.Trim();
										itemTitle = match.Groups[3].Value.Trim();
										price = match.Groups[4].Value.Trim();
										itemCount = match.Groups[5].Value.Trim();
									}
									else
									{
										regex = new Regex("createTime\":(.+?),.+?itemId\":(.+?),.+?itemTitle\":(.+?),.+?price\":(.+?),.+?picPath\":(.+?)}", RegexOptions.IgnoreCase);
										if (regex.IsMatch(html))
										{
											Match match = regex.Match(html);
											itemTitle = match.Groups[1].Value.Trim();
											price = match.Groups[2].Value.Trim();
											itemCount = match.Groups[3].Value.Trim();
											createTime = "";
										}
										else
										{
											regex = new Regex("createTime\":(.+?),\"itemId\":(.+?),\"itemTitle\":(.+?)}.+?orderInfoFoot.+?price\":(.+?),", RegexOptions.IgnoreCase);
											if (regex.IsMatch(html))
											{
												Match match = regex.Match(html);
												itemTitle = match.Groups[1].Value.Trim();
												price = match.Groups[2].Value.Trim();
												itemCount = match.Groups[3].Value.Trim();
											}
											else
											{
												// When no pattern matches, the title becomes this
												// fixed text and createTime is cleared. This row is
												// still written below, so it reaches the update
												// logic.
												itemTitle = "已删除";
												createTime = "";
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Debug mode only shows the extracted fields and never touches the database.
			if (Debug)
			{
				form1.txt_DebugLog.Text = string.Format("{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}", itemId, createTime, itemTitle, price, itemCount);
			}
			else
			{
				SQLiteParameter[] para = new SQLiteParameter[]
				{
					new SQLiteParameter("@OrderId", orderId),
					new SQLiteParameter("@Id", itemId),
					new SQLiteParameter("@createTime", createTime),
					new SQLiteParameter("@ItemTitle", itemTitle),
					new SQLiteParameter("@price", price),
					new SQLiteParameter("@ItemCount", itemCount),
					new SQLiteParameter("@ItemOrgTitle", Regex.Replace(itemTitle, "<[^>]+>", ""))
				};
				// Only a row with this item Id whose createTime is still empty is touched. A row
				// already filled by an earlier detail parse is left alone.
				DataTable dataTable = sqlitehelper.ExecuteQuery("select * from order_tbbaobei where Id = @Id and (createTime is null or createTime ='') limit 0,1", para);
				if (dataTable.Rows.Count > 0)
				{
					string storedTitle = dataTable.Rows[0]["ItemTitle"].ToString();
					string storedCount = dataTable.Rows[0]["ItemCount"].ToString();
					string orderCreateDate = dataTable.Rows[0]["OrderCreateDate"].ToString();
					// A stored title means the row came from a list sync, so the detail fields are
					// simply filled in.
					if (!string.IsNullOrWhiteSpace(storedTitle))
					{
						sqlitehelper.ExecuteNonQuery("update order_tbbaobei SET createTime = @createTime,ItemTitle =@ItemTitle,price=@price,ItemCount=@ItemCount,ItemOrgTitle=@ItemOrgTitle where Id = @Id", para);
					}
					else
					{
						// With no stored title, the code looks for another row whose PayId equals
						// the order key and that already has detail data. If one exists, that row
						// is deleted and a change message is raised. Otherwise the empty row is
						// filled in.
						DataTable payRows = sqlitehelper.ExecuteQuery("select Id,OrderCreateDate,ItemCount,ItemOrgTitle,price,ItemTitle from order_tbbaobei where PayId =@OrderId and createTime is not null and createTime != '' limit 0,1", para);
						string deletedId = string.Empty;
						if (payRows.Rows.Count > 0)
						{
							deletedId = payRows.Rows[0]["Id"].ToString();
							sqlitehelper.ExecuteNonQuery("delete from order_tbbaobei where Id = @DeleteId", new SQLiteParameter[]
							{
								new SQLiteParameter("@DeleteId", deletedId)
							});
							// The message reads
							// "[deletedId]storedCount,orderCreateDate,itemId,createTime", e.g.
							// "[7]2,T,55,C" for those values.
							string message = string.Format("[{0}]{1},{2},{3},{4}", deletedId, storedCount, orderCreateDate, itemId, createTime);
							// OrderCreateDate is passed in the status slot, so the de-duplication
							// key in msgLog is the order key plus that date.
							OrderSync.msgLog(form1, sqlitehelper, orderId, orderCreateDate, message);
							form1.onLog(string.Format("订单号有变化！{0}", message));
						}
						else
						{
							sqlitehelper.ExecuteNonQuery("update order_tbbaobei SET createTime = @createTime,ItemTitle =@ItemTitle,price=@price,ItemCount=@ItemCount,ItemOrgTitle=@ItemOrgTitle where Id = @Id", para);
						}
					}
				}
				// Closed only on the non-debug path, after all queries.
				sqlitehelper.closeConn();
			}
		}
		catch (Exception ex)
		{
			form1.onLog(ex.Message + "\r\n");
		}
	}

	/// <summary>
	/// Returns at once. The work runs on a background thread, which does not keep the process alive
	/// on exit.
	/// </summary>
	public static void getList(string html, string dbpath, Form1 form1, bool Debug = false)
	{
		ArrayList arrayList = new ArrayList();
		// getL reads these back by index, so the order html, dbpath, form, Debug must match there.
		arrayList.Add(html);
		arrayList.Add(dbpath);
		arrayList.Add(form1);
		arrayList.Add(Debug);
		Thread thread = new Thread(new ParameterizedThreadStart(OrderSync.getL));
		thread.IsBackground = true;
		thread.Start(arrayList);
	}

	/// <summary>
	/// Synchronized on a static method locks on the type. Overlapping getList calls therefore run
	/// getL one at a time, which serializes access to LastHtml and the database.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	private static void getL(object obj)
	{
		ArrayList arrayList = (ArrayList)obj;
		string html = arrayList[0].ToString();
		string dbpath = arrayList[1].ToString();
		Form1 form = (Form1)arrayList[2];
		bool debug = (bool)arrayList[3];
		if (!string.IsNullOrWhiteSpace(html))
		{
			// Comparison and JSON parsing use the text with anything tag-like removed.
			string listText = Regex.Replace(html, "<[^>]+>", "");
			// LastHtml is updated before parsing, so a page that fails to parse is still treated
			// as seen next time.
			if (!OrderSync.LastHtml.Equals(listText))
			{
				OrderSync.LastHtml = listText;
				string id = string.Empty;
				string payId = string.Empty;
				string orderItemName = string.Empty;
				string itemTitle = string.Empty;
				string text9 = string.Empty;
				string status = string.Empty;
				string taoYouName = string.Empty;
				string price = string.Empty;
				try
				{
					// Paging info is optional. If model or its keys are missing, the form keeps
					// its previous page numbers.
					try
					{
						form.totalPage = Convert.ToInt32(JObject.Parse(JObject.Parse(listText)["model"].ToString())["totalPage"]);
						form.currentPage = Convert.ToInt32(JObject.Parse(JObject.Parse(listText)["model"].ToString())["currentPage"]);
					}
					catch
					{
					}
					// orderList is required. Without it the outer catch logs a timestamped error
					// and no rows are written.
					JArray orderList = JArray.Parse(JObject.Parse(listText)["orderList"].ToString());
					SQLiteHelper dbHelper = new SQLiteHelper(dbpath);
					// getL runs off the UI thread, so every control update goes through
					// form.Invoke.
					form.Invoke(new MethodInvoker(delegate()
					{
						form.txtStatas.AppendText(string.Format("列表数量：{0} -当前分页：{1}-总共分号：{2}\r\n", orderList.Count.ToString(), form.currentPage, form.totalPage));
					}));
					foreach (JToken order in orderList)
					{
						id = JObject.Parse(order.ToString())["id"].ToString();
						// The first element of the operation array holds a JSON string in its text
						// field, which is parsed again for the pay id, title and price. An empty
						// array throws and ends the whole page through the outer catch.
						string itemStatus = JObject.Parse(JObject.Parse(order.ToString())["defaultOperation"].ToString())["startTime"].ToString().Trim();
						object json = JArray.Parse(JObject.Parse(order.ToString())["operation"].ToString());
						json = ((JArray)json)[0]["text"].ToString();
						payId = JObject.Parse(json.ToString())["id"].ToString().Trim();
						itemTitle = JObject.Parse(json.ToString())["operationName"].ToString().Trim();
						// ToString on a missing key throws, so a missing price becomes an empty
						// name rather than ending the loop.
						try
						{
							orderItemName = JObject.Parse(json.ToString())["price"].ToString().Trim();
						}
						catch
						{
							orderItemName = "";
						}
						// The key names come from StringLookup.ol99ukmDA; json is reused for each
						// nested object in turn.
						json = JObject.Parse(JObject.Parse(order.ToString())[StringLookup.ol99ukmDA(5460)].ToString());
						text9 = JObject.Parse(json.ToString())[StringLookup.ol99ukmDA(5478)].ToString().Trim();
						json = JObject.Parse(JObject.Parse(order.ToString())["statusText"].ToString());
						status = JObject.Parse(json.ToString())["text"].ToString().Trim();
						// For this marker the status is replaced by the first run that starts with
						// 已 and one of the two listed characters and ends in at least five
						// characters outside U+0000 to U+00FF. The search runs over the statusText
						// JSON.
						if (orderItemName.Contains("等待运送"))
						{
							string item = json.ToString();
							Regex regex = new Regex("(已(发货|揽收)(.+?)[^\\u0000-\\u00FF]{5,})");
							if (regex.IsMatch(item))
							{
								status = regex.Match(item).Groups[1].Value.Trim();
							}
						}
						// The closed-order relabel is set first, but price is then always
						// overwritten from orderInfo. Either "60天" or "7天" in price or name
						// replaces the name with the fixed relabel and clears price. A missing
						// orderInfo leaves price empty.
						try
						{
							if (orderItemName.Contains("关单"))
							{
								orderItemName = "已关闭";
								price = "";
							}
							price = JObject.Parse(json.ToString())["orderInfo"].ToString().Trim();
							if (price.Contains("60天") || orderItemName.Contains("60天"))
							{
								orderItemName = "双击宝贝更新";
								price = "";
							}
							else if (price.Contains("7天") || orderItemName.Contains("7天"))
							{
								orderItemName = "双击宝贝更新";
								price = "";
							}
						}
						catch
						{
							price = "";
						}
						// The label depends only on the first character of price: "2…" gives one
						// label, "3…" the other, anything else, including empty, gives none.
						if (price.StartsWith("2"))
						{
							taoYouName = "订单";
						}
						else if (price.StartsWith("3"))
						{
							taoYouName = "退款";
						}
						else
						{
							taoYouName = string.Empty;
						}
						// Debug mode only lists each status and writes nothing.
						if (debug)
						{
							form.Invoke(new MethodInvoker(delegate()
							{
								form.txt_DebugLog.AppendText(status + "\r\n");
							}));
						}
						else
						{
							SQLiteParameter[] para = new SQLiteParameter[]
							{
								new SQLiteParameter("@Id", id),
								new SQLiteParameter("@PayId", payId),
								new SQLiteParameter("@ItemTitle", itemTitle),
								new SQLiteParameter("@OrderItemName", orderItemName),
								new SQLiteParameter(StringLookup.ol99ukmDA(6168), text9),
								new SQLiteParameter("@Status", status),
								new SQLiteParameter("@TaoYouName", taoYouName),
								new SQLiteParameter("@price", price),
								new SQLiteParameter("@ItemStatus", itemStatus),
								new SQLiteParameter("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
								new SQLiteParameter("@StoreName", form.taobaoUser)
							};
							// An unknown Id is inserted with OrderCreateDate set to now and empty
							// display and message columns. A failed insert is logged and the loop
							// moves on.
							DataTable dataTable = dbHelper.ExecuteQuery("select ItemTitle,Status from order_tbbaobei where Id = @Id", para);
							if (dataTable.Rows.Count < 1)
							{
								try
								{
									dbHelper.ExecuteNonQuery("insert into order_tbbaobei(Id,PayId,ItemTitle,ItemTitleDisplay,OrderItemName,price,ItemStatus,TaoYouName,Status,LeaveMsg,OrderCreateDate,StoreName) values(@Id,@PayId,@ItemTitle,'',@OrderItemName,@price,@ItemStatus,@TaoYouName,@Status,'',@now,@StoreName)", para);
									form.Invoke(new MethodInvoker(delegate()
									{
										form.txtStatas.AppendText(string.Format("入库 订单号:{0} {1},{2}\r\n", DateTime.Now.ToString(), id, status));
									}));
								}
								catch (Exception ex)
								{
									form.Invoke(new MethodInvoker(delegate()
									{
										form.txtStatas.AppendText(ex.Message + "\r\n");
									}));
								}
							}
							else if (!dataTable.Rows[0]["Status"].ToString().Equals(status))
							{
								// The fuller update, which also sets LeaveMsg and OrderItemName,
								// runs in two cases. In the first, the stored status is blank and
								// the new one is neither of the two listed values. In the second,
								// the stored one is the listed completed value and the new one is
								// one of three listed values. An equal status reaches none of
								// these updates.
								if ((dataTable.Rows[0]["Status"] == null || string.IsNullOrWhiteSpace(dataTable.Rows[0]["Status"].ToString().Trim())) && !status.Equals("交易关闭") && !status.Equals("等待物流接单"))
								{
									dbHelper.ExecuteNonQuery("update order_tbbaobei SET LeaveMsg = @Status,OrderItemName=@OrderItemName,Status =@Status,ItemStatus =@ItemStatus,update_time = @now where Id = @Id", para);
								}
								else if (dataTable.Rows[0]["Status"] != null && dataTable.Rows[0]["Status"].ToString().Trim().Equals("交易成功") && (status.Equals("快递在途中") || status.Equals("等待物流接单") || status.Equals("买家已付款")))
								{
									dbHelper.ExecuteNonQuery("update order_tbbaobei SET LeaveMsg = @Status,OrderItemName=@OrderItemName,Status =@Status,ItemStatus =@ItemStatus,update_time = @now where Id = @Id", para);
								}
								else
								{
									// Every other status change updates only the status columns
									// and update_time.
									dbHelper.ExecuteNonQuery("update order_tbbaobei SET Status =@Status,ItemStatus =@ItemStatus,update_time = @now where Id = @Id", para);
								}
								// This block runs on the UI thread, including msgLog's database
								// work, and only a row with a stored title raises a change
								// message.
								form.Invoke(new MethodInvoker(delegate()
								{
									form.txtStatas.AppendText(string.Format("{0} 订单号{1}：{2} - {3}\r\n", DateTime.Now.ToString(), id, dataTable.Rows[0]["Status"].ToString(), status));
									string storedTitle = dataTable.Rows[0]["ItemTitle"].ToString();
									if (!string.IsNullOrWhiteSpace(storedTitle))
									{
										string message = string.Format("[{0}]{1},{2},{3},{4}", storedTitle, itemTitle, status, dataTable.Rows[0][StringLookup.ol99ukmDA(20046)].ToString(), dataTable.Rows[0]["Status"].ToString());
										OrderSync.msgLog(form, dbHelper, id, status, message);
										form.onLog(string.Format("订单号有变化！{0}", message));
									}
								}));
							}
						}
					}
					// Not reached when an exception jumps to the catch below.
					dbHelper.closeConn();
				}
				catch (Exception ex)
				{
					form.Invoke(new MethodInvoker(delegate()
					{
						form.txtStatas.AppendText(string.Format("{0} 获取数据出错{1}\r\n", DateTime.Now.ToString(), ex.Message));
					}));
				}
			}
			else
			{
				form.Invoke(new MethodInvoker(delegate()
				{
					form.onLog("列表数据无变化\r\n");
				}));
			}
		}
	}

	/// <summary>
	/// Sends at most one message per order/status pair, keyed on order_msg_records.
	/// </summary>
	private static void msgLog(Form1 form1, SQLiteHelper db, string orderId, string status, string msg)
	{
		SQLiteParameter[] para = new SQLiteParameter[]
		{
			new SQLiteParameter("@ByOrderId", orderId),
			new SQLiteParameter("@OrderStatus", status)
		};
		// Finding an existing record only logs a notice.
		if (Convert.ToInt32(db.ExecuteQuery("select count(*) from order_msg_records where ByOrderId = @ByOrderId and OrderStatus = @OrderStatus", para).Rows[0][0]) > 0)
		{
			form1.onLog("短信记录已存在\r\n");
		}
		else
		{
			// The send runs on its own background thread, so the record below is inserted whatever
			// the send's outcome.
			Thread thread = new Thread(new ParameterizedThreadStart(OrderSync.msgsend));
			thread.IsBackground = true;
			thread.Start(msg);
			SQLiteParameter[] args = new SQLiteParameter[]
			{
				new SQLiteParameter("@ByOrderId", orderId),
				new SQLiteParameter("@OrderStatus", status),
				new SQLiteParameter("@created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
			};
			db.ExecuteNonQuery("insert into order_msg_records(ByOrderId,OrderStatus,created) values(@ByOrderId,@OrderStatus,@created);", args);
		}
	}

	/// <summary>
	/// Every connect or send failure is swallowed, so a missing listener just drops the message.
	/// </summary>
	private static void msgsend(object msg)
	{
		IPAddress address = IPAddress.Parse("127.0.0.1");
		Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		try
		{
			// Connects to the loopback address on port 19730 each time; there is no retry.
			socket.Connect(new IPEndPoint(address, 19730));
			// Sends the UTF-8 bytes of msg.ToString() with no length prefix or terminator, so
			// closing the socket is what marks the end.
			byte[] bytes = Encoding.UTF8.GetBytes(msg.ToString());
			socket.Send(bytes);
		}
		catch
		{
		}
		// Runs after both success and a swallowed failure.
		socket.Close();
		socket.Dispose();
	}
}
