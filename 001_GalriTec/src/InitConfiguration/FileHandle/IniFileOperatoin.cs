using System.Collections.Generic;
using Config;

namespace GalriTec.InitConfiguration.FileHandle
{
    /// <summary>
    /// An INI file bound to one path, on 004's IniConfig (the kernel32 private-profile calls).
    /// Sections and keys match without regard to case, as in Windows.
    /// </summary>
    public class IniFileOperatoin
    {
        private IniConfig ini;

        public IniFileOperatoin(string path)
        {
            this.ini = new IniConfig(path);
        }

        /// <summary>
        /// 读取键值；区域或键不存在时返回空字符串
        /// </summary>
        public string ReadValueIniFile(string section, string key)
        {
            return ini.IniReadValue(section, key);
        }

        /// <summary>
        /// 写入键值，文件、区域或键不存在时新建
        /// </summary>
        public void WriteValueIniFle(string section, string key, string value)
        {
            ini.InitWriteValue(section, key, value);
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
        /// 删除整个区域：没有键的写入删除区域
        /// </summary>
        public void DeleteSectionIniFile(string section)
        {
            ini.InitWriteValue(section, null, null);
        }
    }
}
