/*
 * Wraps an XmlDocument loaded from a single file. XmlOperation keeps a read-write FileStream open
 * from construction until XmlClose. It reads element text, nodes and attributes by walking up to
 * four nested XPath names with SelectSingleNode, and writes a new text value by truncating that
 * stream and saving the whole document back into it. XmlSearch only loads a document by path and
 * holds no stream. Both loaders set XmlResolver to null before loading, so external resources are
 * not resolved. A name that matches nothing yields null, and any further lookup or property access
 * on it throws.
 */
using System.Xml;
using System;
using System.IO;

namespace XmlSpace
{
    class XmlOperation
    {
        XmlDocument xmlDoc = new XmlDocument();
        private String docPath;
        FileStream fs;
        #region 初始化
        public XmlOperation(String path)
        {
            try
            {
                // The stream stays open for the lifetime of the object so that writes can rewrite
                // the same file; XmlClose must be called to release it. If opening or loading
                // fails, the stream is released and the error is passed to the caller.
                fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite);
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fs);
                docPath = path;
            }
            catch
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
                throw;
            }
            
        }
        #endregion
        #region 关闭XML文件流
        public void XmlClose()
        {
            // After this the stream is closed, so a later XmlWriteFileValueString call fails when
            // it touches the stream, while reads still work on the in-memory document.
            fs.Close();
            fs.Dispose();
        }
        #endregion
        #region 成员变量
        public int num
        {
            get
            {
                // Counts only the document's top-level nodes, such as an XML declaration and the
                // root element, not the elements inside the root.
                return xmlDoc.ChildNodes.Count;
            }
        }
        #endregion 
        #region 读取XML文件，XmlNode结点方式
        public XmlNode XmlReadFileValueNode(String firstName, String secondName, String thirdName, String fourthName)
        {
            XmlNode xnn1;
            int i = 1;
            String[] name = new String[] { firstName, secondName, thirdName, fourthName };
            // The first name is looked up from the document; the loop then descends through the
            // next three names and stops at the first null. For example, ("Root", "A", null, null)
            // returns Root/A.
            xnn1 = xmlDoc.SelectSingleNode(firstName);
            i = 1;
            while (i < 4 && name[i] != null)
            {
                xnn1 = xnn1.SelectSingleNode(name[i]);
                i++;
            }

            return xnn1;
        }
        public XmlNode XmlReadFileValueNode(XmlNode Node, String firstName)
        {
            XmlNode xnn2;
            XmlElement x2 = (XmlElement)Node;
            // Node must be an XmlElement; the cast throws for any other node type.
            xnn2 = x2.SelectSingleNode(firstName);
            return xnn2;
        }
        #endregion
        #region 读取XML文件，字符串值中带首尾空格字符方式
        public string XmlReadFileValueString(String firstName, String secondName, String thirdName, String fourthName)
        {
            String xInnerText;
            XmlNode xnn1;
            int i = 1;
            String[] name = new String[] { firstName, secondName, thirdName, fourthName };
            // Any failure, including a missing node that makes the next lookup or InnerText throw,
            // becomes a null return.
            try
            {
                xnn1 = xmlDoc.SelectSingleNode(firstName);
                i = 1;
                while (i < 4 && name[i] != null)
                {
                    xnn1 = xnn1.SelectSingleNode(name[i]);
                    i++;
                }
                xInnerText = xnn1.InnerText;
                return xInnerText;
            }
            catch
            {
                xInnerText = null;
                return null;
            }

        }
       
        public string XmlReadFileValueString(XmlNode Node, String Name)
        {
            String xInnerText;
            XmlElement x2 = (XmlElement)Node;
            // Reassigning the parameter does not change the caller's reference; a missing child
            // makes InnerText throw.
            Node = x2.SelectSingleNode(Name);
            xInnerText = Node.InnerText;
            return xInnerText;
        }
        #endregion
        #region 读取XML文件属性
        public String XmlReadFileAttributesString(String root,String Attributes)
        {
            String s;
            XmlNode xnn1 = xmlDoc.SelectSingleNode(root);
            // The indexer gives null when the attribute is absent, so reading Value then throws,
            // and nothing here catches it.
            s = xnn1.Attributes[Attributes].Value;
            return s;
        }
        public String XmlReadFileAttributesString(String root, String firstMenu, String Attributes)
        {
                XmlNode xnn1 = xmlDoc.SelectSingleNode(root);
                xnn1 = xnn1.SelectSingleNode(firstMenu);
                String s = xnn1.Attributes[Attributes].Value;
                return s;
        }
        public String XmlReadFileAttributesString(String root, String firstMenu, String secondMenu, String Attributes)
        {
                // Same lookup as the overloads above, two element levels below root.
                XmlNode xnn1 = xmlDoc.SelectSingleNode(root);
                xnn1 = xnn1.SelectSingleNode(firstMenu);
                xnn1 = xnn1.SelectSingleNode(secondMenu);
                String s = xnn1.Attributes[Attributes].Value;
                return s;
        }
        #endregion
        #region 以字符串方式值写XML文件
        public void XmlWriteFileValueString(String firstName, String secondName, String thirdName, String fourthName, String Value)
        {
            XmlNode xnn1;
            int i = 1;
            String[] name = new String[] { firstName, secondName, thirdName, fourthName };
            xnn1 = xmlDoc.SelectSingleNode(firstName);
            i = 1;
            
            while (i < 4 && name[i] != null)
            {
                xnn1 = xnn1.SelectSingleNode(name[i]);
                i++;
            }
            xnn1.InnerText = Value;
            // Cutting the length to zero drops the old bytes, so a shorter document leaves none of
            // the old content behind, and the position falls back to 0, so Save writes from the
            // start.
            fs.SetLength(0); //清空了流 
            // The whole document is rewritten on every call, even when only one value changes.
            xmlDoc.Save(fs);
        }
        #endregion
    }
    class XmlSearch
    {
        XmlDocument xmlDoc = new XmlDocument();
        private String docPath;
        public XmlSearch(String path)
        {
            xmlDoc.XmlResolver = null;
            // Loading by path reads the file inside Load and keeps no stream, so there is nothing
            // to close afterwards.
            xmlDoc.Load(path);
            docPath = path;
        }
        #region 节点按名字查找
        String[] Search(String Name)
        {
            String[] s=new String[1];
            return s;
        }
        #endregion
    }
}
