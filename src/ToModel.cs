/*
 * Converts an object's public properties into a flat XML string under a Model root, one child
 * element per property holding its ToString text. It also maps such XML back onto an existing
 * sample object by matching element names to property names. The two file methods wrap this with
 * UTF-8 reads and writes and turn any exception into false or null.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

/// <summary>
/// 对象序列化工具,主要实现把数据对象变换成XML格式的字符串。
/// </summary>
public class ToModel
{
    //把数据对象变换成XML格式的字符串
    public static string ModelToXML(object model)
    {
        XmlDocument doc = new XmlDocument();

        //创建根节点
        XmlElement root = doc.CreateElement("Model");
        doc.AppendChild(root);

        // A null model yields only the empty Model root. Null property values are written as empty
        // text, which XMLToModel turns back into null.
        if (model != null)
        {
            //获取model的类型，通过反射获取属性类表
            System.Reflection.PropertyInfo[] pro = model.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo p in pro)
            {
                //为根节点添加子元素
                XmlElement temp = doc.CreateElement(p.Name);

                //给子元素赋值
                if (p.GetValue(model, null) != null)
                    temp.InnerText = p.GetValue(model, null).ToString();
                else
                    temp.InnerText = "";

                //添加
                root.AppendChild(temp);
            }
        }
        return doc.OuterXml;
    }

    //把XML格式的字符串装换成数据对象
    public static object XMLToModel(string xml, object SampleModel)
    {
        // Null or empty input returns the sample unchanged.
        if (string.IsNullOrEmpty(xml))
            return SampleModel;

        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs and entities named in the text are not fetched.
        doc.XmlResolver = null;
        //加载XML文件
        doc.LoadXml(xml);

        //找出Model下所有的子元素（节点）
        XmlNodeList nodes = doc.SelectSingleNode("Model").ChildNodes;

        //遍历子元素
        foreach (XmlNode node in nodes)
        {
            //把节点的名称和样例对象的原始属性名称做匹配
            foreach (System.Reflection.PropertyInfo p in SampleModel.GetType().GetProperties())
            {
                // Names match case-sensitively, and elements with no matching property are
                // skipped. The sample object is filled in place and returned.
                if (node.Name == p.Name)
                {
                    if (node.InnerText != "")
                    {
                        // A nullable property takes its underlying type. Guid and enums have their
                        // own branches because Convert.ChangeType cannot turn a string into either.
                        Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                        if (type == typeof(Guid))
                            p.SetValue(SampleModel, new Guid(node.InnerText), null);
                        else if (type.IsEnum)
                            p.SetValue(SampleModel, Enum.Parse(type, node.InnerText), null);
                        else
                            p.SetValue(SampleModel, Convert.ChangeType(node.InnerText, type), null);
                    }
                    else p.SetValue(SampleModel, null, null);
                }

            }
        }
        return SampleModel;
    }

    //把对象保存为XML文件
    public static bool ModelToXMLSave(string path, object model)
    {
        string xml = ToModel.ModelToXML(model);
        // Any write error, such as a missing folder, returns false instead of throwing.
        try
        {
            //指定UTF-8格式存储XML文件
            File.WriteAllText(path, xml, Encoding.UTF8);
            return true;
        }
        catch
        {
            return false;
        }
    }

    //把XML文件读取成对象
    public static object XMLToModelRead(string path, object model)
    {
        // Any read or parse failure returns null rather than the sample object.
        try
        {
            //指定UTF-8格式读取XML文件
            string xml = File.ReadAllText(path, Encoding.UTF8);
            return ToModel.XMLToModel(xml, model);
        }
        catch
        {
            return null;
        }

    }
}
