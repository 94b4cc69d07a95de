using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.IO;

namespace GalriTec.InitConfiguration.FileHandle
{
    /// <summary>
    /// Converts between DataSets or dictionaries and the "SystemConfig" XML layout: root element,
    /// then table elements, then row elements, then field elements.
    /// </summary>
    class XmlOperation
    {

        #region xml变量
        /// <summary>
        /// XML文档
        /// </summary>
        private XmlDocument xmlDoc = new XmlDocument();

        private String xmlpath = "";

        public String XmlPath
        {
            get { return xmlpath; }
            set { xmlpath = value; }
        }

        /// <summary>
        /// 根节点(<XML根节点>)孩子字节的个数
        /// </summary>
        public int num
        {
            // Counts the children of the document itself (declaration, root element, and so on),
            // not the children of the root element.
            get { return xmlDoc.ChildNodes.Count; }
        }

        /// <summary>
        /// 存储根节点属性的键值对
        /// </summary>
        public Dictionary<string, string> rootNodeAttributeDic = new Dictionary<string, string>();
        #endregion


        #region xml读写
        /// <summary>
        /// 得到节点下的所有节点的名称组成的集合
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private string[] GetColumn(XmlNode node)
        {
            XmlNode nTemp = null;

            //取node的最后一个子节点
            while (node.HasChildNodes)
            {
                node = node.ChildNodes[0];
            }

            if (node.NodeType == XmlNodeType.Text) //如果是文本节点，则返回它的祖父节点
            {
                // A text leaf belongs to a field, so its grandparent is the row.
                nTemp = node.ParentNode.ParentNode;
            }
            else if (node.NodeType == XmlNodeType.Element) //如果该节点的属性取出所有孩子姐节点
            {
                // An element leaf is an empty field, so its parent is the row.
                nTemp = node.ParentNode;
            }

            if (nTemp != null)
            {
                XmlNodeList xnl = nTemp.ChildNodes;
                string[] Column = new string[xnl.Count];
                int i = 0;
                foreach (XmlElement xn in xnl)
                {
                    Column[i] = xn.Name;
                    i++;
                }
                return Column;
            }

            // Null when the deepest node is neither text nor element, for example a comment.
            return null;
        }

        /// <summary>
        /// 将Dataset(6个表)换成Xml格式
        /// </summary>
        /// <param name="Ds"></param>
        /// <param name="Attribute"></param>
        /// <returns></returns>
        public bool XmlWriteForDataSet(DataSet Ds, string Attribute)
        {
            XmlDocument XmlDoc = new XmlDocument();
            XmlDeclaration dec = XmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlDoc.AppendChild(dec);       //添加:<?xml version="1.0"?>
            XmlElement root = XmlDoc.CreateElement("SystemConfig");
            // The Machine attribute is written only when the text is not empty.
            if (Attribute != "")
            {
                root.SetAttribute("Machine", Attribute);       //增加属性
            }
            XmlDoc.AppendChild(root);      //添加根元素 <SystemConfig Machine="...">
            int tableCount = Ds.Tables.Count;
            List<string> columnName = new List<string>();
            try
            {
                //创建xml文件
                for (int i = 0; i < tableCount; i++)
                {
                    int cn = Ds.Tables[i].Columns.Count;
                    // Spaces are replaced with "_" because XML names cannot contain them. Other
                    // characters not allowed in names make CreateElement throw, and the method
                    // returns false.
                    string temp = Ds.Tables[i].TableName.Replace(" ", "_");
                    XmlElement xt = XmlDoc.CreateElement(temp);
                    root.AppendChild(xt);
                    for (int j = 0; j < cn; j++)
                    {
                        String temp2 = Ds.Tables[i].Columns[j].ToString();
                        columnName.Add(temp2.Replace(" ", "_"));
                    }
                    for (int j = 0; j < Ds.Tables[i].Rows.Count; j++)
                    {
                        // Rows whose first column is empty are skipped.
                        if (!(Ds.Tables[i].Rows[j][0].ToString() == null | Ds.Tables[i].Rows[j][0].ToString() == ""))
                        {
                            // The first-column value becomes an element name, so a value starting
                            // with a digit throws.
                            XmlElement xt2 = XmlDoc.CreateElement(Ds.Tables[i].Rows[j][0].ToString());
                            xt.AppendChild(xt2);
                            for (int k = 0; k < cn; k++)
                            {
                                XmlElement xt3 = XmlDoc.CreateElement(columnName[k]);
                                xt3.InnerText = Ds.Tables[i].Rows[j][k].ToString();
                                xt2.AppendChild(xt3);
                            }
                        }
                    }
                    // The column names are per table, because columnName is indexed from 0 for
                    // each table.
                    columnName.Clear();
                }
                XmlDoc.Save(xmlpath);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// 将Dataset(8个表)换成Xml格式
        /// </summary>
        /// <param name="Ds"></param>
        /// <param name="Attribute"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public bool XmlWriteForDataSet2(DataSet Ds, string Attribute, string savePath)
        {
            XmlDocument XmlDoc = new XmlDocument();
            XmlDeclaration dec = XmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlDoc.AppendChild(dec);       //添加:<?xml version="1.0"?>
            XmlElement root = XmlDoc.CreateElement("SystemConfig");
            if (Attribute != "")
            {
                root.SetAttribute("Machine", Attribute);       //增加属性
            }
            XmlDoc.AppendChild(root);      //添加根元素 <SystemConfig Machine="...">
            int tableCount = Ds.Tables.Count;
            List<string> columnName = new List<string>();
            try
            {
                //创建xml文件
                for (int i = 0; i < tableCount; i++)
                {
                    int cn = Ds.Tables[i].Columns.Count;
                    string temp = Ds.Tables[i].TableName.Replace(" ", "_");
                    XmlElement xt = XmlDoc.CreateElement(temp);
                    root.AppendChild(xt);
                    for (int j = 0; j < cn; j++)
                    {
                        // Made writable so the trimmed key can be stored back into the row.
                        Ds.Tables[i].Columns[j].ReadOnly = false;
                        String temp2 = Ds.Tables[i].Columns[j].ToString().Replace(" ", "_");
                        columnName.Add(temp2);
                    }
                    for (int j = 0; j < Ds.Tables[i].Rows.Count; j++)
                    {
                        if (!(Ds.Tables[i].Rows[j][0].ToString() == null | Ds.Tables[i].Rows[j][0].ToString() == ""))
                        {
                            // The trimmed key is written back into the caller's DataSet, so the
                            // caller's data changes.
                            Ds.Tables[i].Rows[j][0] = Ds.Tables[i].Rows[j][0].ToString().Trim();
                            XmlElement xt2 = XmlDoc.CreateElement(Ds.Tables[i].Rows[j][0].ToString());
                            xt.AppendChild(xt2);
                            for (int k = 0; k < cn; k++)
                            {
                                XmlElement xt3 = XmlDoc.CreateElement(columnName[k]);
                                xt3.InnerText = Ds.Tables[i].Rows[j][k].ToString();
                                xt2.AppendChild(xt3);
                            }
                        }
                    }
                    columnName.Clear();
                }
                XmlDoc.Save(savePath);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// 将datasource数据导出字节点属性对
        /// </summary>
        /// <param name="Ds"></param>
        /// <param name="attributeDic"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public bool XmlWriteForDataSet3(DataSet Ds, Dictionary<string, string> attributeDic, string savePath)
        {
            XmlDocument XmlDoc = new XmlDocument();
            XmlDeclaration dec = XmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            XmlDoc.AppendChild(dec);       //添加:<?xml version="1.0"?>
            XmlElement root = XmlDoc.CreateElement("SystemConfig");
            // Every dictionary entry becomes an attribute of the root element; null means no
            // attributes.
            if (attributeDic != null)
            {
                foreach (KeyValuePair<string, string> item in attributeDic)
                {
                    root.SetAttribute(item.Key, item.Value);       //增加属性
                }
            }
            XmlDoc.AppendChild(root);      //添加根元素 <SystemConfig Machine="...">
            int tableCount = Ds.Tables.Count;
            List<string> columnName = new List<string>();
            try
            {
                //创建xml文件
                for (int i = 0; i < tableCount; i++)
                {
                    int cn = Ds.Tables[i].Columns.Count;
                    string temp = Ds.Tables[i].TableName.Replace(" ", "_");
                    XmlElement xt = XmlDoc.CreateElement(temp);
                    root.AppendChild(xt);
                    for (int j = 0; j < cn; j++)
                    {
                        Ds.Tables[i].Columns[j].ReadOnly = false;
                        String temp2 = Ds.Tables[i].Columns[j].ToString().Replace(" ", "_");
                        columnName.Add(temp2);
                    }
                    for (int j = 0; j < Ds.Tables[i].Rows.Count; j++)
                    {
                        if (!(Ds.Tables[i].Rows[j][0].ToString() == null | Ds.Tables[i].Rows[j][0].ToString() == ""))
                        {
                            // As in XmlWriteForDataSet2, the trimmed key is written back into the
                            // caller's DataSet.
                            Ds.Tables[i].Rows[j][0] = Ds.Tables[i].Rows[j][0].ToString().Trim();
                            XmlElement xt2 = XmlDoc.CreateElement(Ds.Tables[i].Rows[j][0].ToString());
                            xt.AppendChild(xt2);
                            for (int k = 0; k < cn; k++)
                            {
                                XmlElement xt3 = XmlDoc.CreateElement(columnName[k]);
                                xt3.InnerText = Ds.Tables[i].Rows[j][k].ToString();
                                xt2.AppendChild(xt3);
                            }
                        }
                    }
                    columnName.Clear();
                }
                XmlDoc.Save(savePath);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }


        /// <summary>
        /// 读取版本控制表
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public DataSet XmlReadToDataSet(string path)
        {
            int num = 0;
            DataSet ds = new DataSet();
            List<string[]> columns = new List<string[]>();
            // Cleared so attributes from an earlier load do not mix with this file's attributes.
            rootNodeAttributeDic.Clear();
            try
            {
                //创建xml文档
                XmlDocument xd = new XmlDocument();
                // External DTDs and entities are not fetched while loading.
                xd.XmlResolver = null;

                //创建节点用于缓存
                XmlNode xncTemp = null;

                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    xd.Load(fs);  //加载文档
                }

                XmlNode xn = xd.DocumentElement;      //获得根节点

                // The DataSet takes its name from the first root attribute. Only one or two
                // attributes are recorded; with three or more, none are recorded.
                if (xn.Attributes != null && xn.Attributes.Count != 0)
                {
                    if (xn.Attributes.Count == 1)
                    {
                        ds.DataSetName = xn.Attributes[0].Value;  //设置DataSet的名称就是根节点的属性的值

                        rootNodeAttributeDic.Add(xn.Attributes[0].Name, xn.Attributes[0].Value);
                    }
                    else if (xn.Attributes.Count == 2)
                    {
                        ds.DataSetName = xn.Attributes[0].Value;  //设置DataSet的名称就是根节点的属性的值

                        for (int i = 0; i < 2; i++)
                        {
                            rootNodeAttributeDic.Add(xn.Attributes[i].Name, xn.Attributes[i].Value);
                        }
                    }
                }


                XmlNodeList xnl = xn.ChildNodes; //得到根节点的所有一级子节点

                int xnlCount = xnl.Count;

                for (int i = 0; i < xnlCount; i++)
                {
                    xncTemp = xnl[i];
                    num = xncTemp.ChildNodes.Count;
                    string[] columnsName = new string[0];
                    columnsName = GetColumn(xncTemp);   //创建一个每个节点子节点(用于表单中的列)

                    // One table whose columns cannot be found makes the whole read return null.
                    if (columnsName == null)
                    {
                        return null;
                    }
                    columns.Add(columnsName);

                    DataTable dt = new DataTable();    //创建一个datatable准备用于添加

                    for (int j = 0; j < columns[i].Length; j++)
                        dt.Columns.Add(columns[i][j]);

                    //给每一行赋值
                    for (int j = 0; j < num; j++)
                    {
                        DataRow dr = dt.NewRow();

                        XmlNodeList xncl = xncTemp.ChildNodes;

                        for (int k = 0; k < columns[i].Length; k++)
                        {
                            // Fields are matched by position, not by name. Fields missing at the
                            // end of a row become "".
                            if (xncl[j].ChildNodes[k] != null)
                            {
                                dr[k] = xncl[j].ChildNodes[k].InnerText.ToString();
                            }
                            else
                            {
                                dr[k] = "";
                            }
                        }
                        dt.Rows.Add(dr);
                    }
                    ds.Tables.Add(dt);
                    // Tables are renamed after being added. Two table elements with the same name
                    // throw, and the read goes to the catch.
                    ds.Tables[i].TableName = xncTemp.Name;    //告诉系统用哪个元素值作为表名
                }

                return ds;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // On failure the result is not null: any tables already built remain, but with all
                // their rows removed.
                ds.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 读取xml文件至末尾节点属性对，至字典
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public List<Dictionary<string, string>> XmlTree2ReadToDictioanry(string path)
        {
            List<Dictionary<string, string>> paramDic = new List<Dictionary<string, string>>();
            try
            {
                //创建流文件
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);

                //创建xml文档
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.Load(fs);

                //获得根节点
                XmlNode xn = xd.DocumentElement;

                //获得根节点自己点
                XmlNodeList xnl = xn.ChildNodes;
                int xnlCount = xnl.Count;
                foreach (XmlNode xNode in xnl)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    XmlNodeList xnList = xNode.ChildNodes;
                    foreach (XmlNode xn2 in xnList)
                    {
                        String key = xn2.Name;
                        String value = "";
                        // A text or comment child has no attribute collection and throws here, so
                        // the result is an empty list.
                        if (xn2.Attributes.Count != 0)
                        {
                            value = xn2.Attributes[0].Value;
                        }
                        else
                        {
                            value = "";
                        }
                        // A repeated child name throws, so the whole result is empty.
                        dic.Add(key, value);
                    }
                    // Every group must have exactly 16 entries. Otherwise the whole list is
                    // emptied, so an empty result means either failure or no groups.
                    if (dic.Count != 16)
                    {
                        paramDic.Clear();
                        return paramDic;
                    }
                    paramDic.Add(dic);
                }

                fs.Close();
                return paramDic;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                paramDic.Clear();
                return paramDic;
            }

        }

        /// <summary>
        /// 将xml文档写入dataset
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public DataSet XmlReadToDataSet2(string path)
        {
            System.IO.StringReader theReader = null;
            System.Xml.XmlTextReader theReader2 = null;
            try
            {
                DataSet ds = new DataSet();

                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    xd.Load(fs);
                }

                theReader = new System.IO.StringReader(xd.InnerXml);
                theReader2 = new System.Xml.XmlTextReader(theReader);
                // The second parse also fetches no external resources.
                theReader2.XmlResolver = null;
                ds.ReadXml(theReader2);
                return ds;
            }
            catch (Exception e)
            {
                // Unlike the other readers, this one passes the exception on to the caller.
                throw;
            }
        }
        #endregion



    }
}
