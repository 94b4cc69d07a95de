using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace GalriTec.InitConfiguration.FileHandle
{
    /// <summary>
    /// An INI file bound to one path, read and written through the kernel32 private-profile calls.
    /// Sections and keys match without regard to case, as in Windows.
    /// </summary>
    public class IniFileOperatoin
    {
        private string path;

        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern uint GetPrivateProfileString(string section, string key, string defVal, byte[] retVal, int size, string filePath);

        public IniFileOperatoin(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// 读取键值；区域或键不存在时返回空字符串
        /// </summary>
        public string ReadValueIniFile(string section, string key)
        {
            byte[] buffer = new byte[1024];
            GetPrivateProfileString(section, key, "", buffer, buffer.Length, path);
            // The text ends at the first zero byte; the rest of the buffer stays zero.
            int length = Array.IndexOf(buffer, (byte)0);
            return Encoding.Default.GetString(buffer, 0, length < 0 ? buffer.Length : length);
        }

        /// <summary>
        /// 写入键值，文件、区域或键不存在时新建
        /// </summary>
        public void WriteValueIniFle(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, path);
        }

        /// <summary>
        /// 读取列表区域：key0、key1……依次读取，到第一个不存在或为空的键为止
        /// </summary>
        public List<string> GetUnKnowStringValueList(string section, string key)
        {
            List<string> valueList = new List<string>();
            for (int i = 0; ; i++)
            {
                string value = ReadValueIniFile(section, key + i.ToString());
                if (value == "")
                {
                    break;
                }
                valueList.Add(value);
            }
            return valueList;
        }

        /// <summary>
        /// 删除整个区域
        /// </summary>
        public void DeleteSectionIniFile(string section)
        {
            WritePrivateProfileString(section, null, null, path);
        }
    }
}
