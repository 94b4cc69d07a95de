using System;
using GalriTec.InitConfiguration.FileHandle;

namespace GalriTec.InitConfiguration
{
    /// <summary>
    /// Each call opens the INI file again from its path; no file or value is kept between calls.
    /// </summary>
    class AllConfigHandler
    {
        /// <summary>
        /// 写入配置文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="section">区域</param>
        /// <param name="key">键值</param>
        /// <param name="value">写入值</param>
        void WriteSettingFile(string path, string section, string key, string value)
        {
            IniFileOperatoin ini = new IniFileOperatoin(path);
            ini.WriteValueIniFle(section, key, value);
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="section">区域</param>
        /// <param name="key">键值</param>
        /// <returns>值</returns>
        String ReadSettingFile(string path, string section, string key)
        {
            // This initial value is always replaced by what ReadValueIniFile returns.
            string value = "";

            IniFileOperatoin ini = new IniFileOperatoin(path);

            value = ini.ReadValueIniFile(section, key);
            return value;
        }

    }
}
