using System;
using System.IO;

namespace GalriTec
{
    public static class Utils
    {
        /// <summary>
        /// 写出错日志：每个异常追加到程序目录下 Log\ErrorLog.txt，带时间
        /// </summary>
        public static void LogWrite(Exception ex)
        {
            string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
            // The exception's ToString text follows the timestamp, so the stack trace and inner
            // exceptions are kept. A blank line separates entries.
            string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine + ex + Environment.NewLine + Environment.NewLine;
            File.AppendAllText(Path.Combine(logDir, "ErrorLog.txt"), text);
        }
    }
}
