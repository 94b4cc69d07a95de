/*
 * Reads and writes string values in a Windows INI file through the kernel32 private-profile
 * functions, using the file path fixed at construction. Writes pass straight through to the API.
 * Reads copy the returned bytes up to the first zero and decode them with the system default ANSI
 * code page.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;//调用kernel32.dll
using System.Data;

namespace Config
{
    class IniConfig
    {
        private string path;

        #region set value
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        #endregion

        #region get value
        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key, string defVal, byte[] retVal, int size, string filePath);
        #endregion

        public IniConfig(string path)
        {
            this.path = path;
        }

        #region set value
        public void InitWriteValue(string section, string key, string iValue)
        {
            WritePrivateProfileString(section, key, iValue, this.path);
        }
        #endregion
      
        #region get value
        public string IniReadValue(string section, string key) 
        { 
            string _get; 
            // The API fills at most 254 bytes plus a terminating zero, so longer values come back
            // truncated. A missing key yields no characters, so i stays 0 and an empty string is
            // returned.
            byte[] num = new byte [255];
            GetPrivateProfileString(section,key,"",num,255,path);
            int i = 0;
            // Counts the bytes before the zero terminator. For example, a value "57600" fills
            // bytes 0 to 4 and byte 5 is zero, so i ends at 5.
            foreach (byte b in num) 
            {
                if (b.Equals(0)) 
                {
                    break;
                }
                i++;
            }
            byte[] val = new byte[i];
            for (int j = 0; j < i ; j++) 
            {
                val[j] = Convert.ToByte (num[j]);
            }
            _get = Convert.ToString(Encoding.Default.GetString(val));
            return _get;
        }
        #endregion


    }
}
