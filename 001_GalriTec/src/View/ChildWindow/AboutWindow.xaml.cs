using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

using ZENRETIXWindow.Controls;
using GalriTec.InitConfiguration.FileHandle;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// aboutWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AboutWindow : BlueWindow
    {
        /// <summary>
        /// Reads the version number, description and version notes from BasicInit.ini
        /// [AboutConfig], located under the current working directory.
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent();
            string proFolder = System.Environment.CurrentDirectory;
            string basicInitPath = proFolder + @"\Init\Config\BasicInit.ini";
            IniFileOperatoin basicInitINIfile11 = new IniFileOperatoin(basicInitPath);
            versionTBox.Text = basicInitINIfile11.ReadValueIniFile("AboutConfig", "VersionNum");
            desTBox.Text = basicInitINIfile11.ReadValueIniFile("AboutConfig", "Description");
            VerDesTBox.Text = basicInitINIfile11.ReadValueIniFile("AboutConfig", "VersionDes");
        }
    }
}
