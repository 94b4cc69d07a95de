using GalriTec.InitConfiguration.FileHandle;
using GalriTec.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// SystemDeleteProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemDeleteProductWindow : ZENRETIXWindow.Controls.BlueWindow
    {
        private List<string> languageCodeList;//语言程序集简称
        private List<string> languagePathList;//语言程序集路径
        private List<string> machineCodeList = new List<string>();//当前产品型号的全部产品型号的简称列表
        /// <summary>
        /// One check box per model in BasicInit.ini, labelled with the code and the
        /// "Machine&lt;code&gt;" resource text.
        /// </summary>
        public SystemDeleteProductWindow()
        {
            InitializeComponent();
            this.languageCodeList = App.LanguageCodeList.ToList();
            this.languagePathList = App.LanguagePathList.ToList();
            IniFileOperatoin initIni = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
            this.machineCodeList = initIni.GetUnKnowStringValueList("AllMachineModel", "MachineModel");
            for (int i = 0; i < this.machineCodeList.Count; i++)
            {
                CheckBox cb = new CheckBox();
                cb.Content = this.machineCodeList[i] + "：" + (string)this.TryFindResource("Machine"+ this.machineCodeList[i]);
                cb.IsChecked = false;
                cb.Margin = new Thickness(10, 0, 0, 5);
                cb.Tag = this.machineCodeList[i];
                this.wrapSp.Children.Add(cb);
            }
        }
        /// <summary>
        /// 清空产品的按钮函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewHandler viewHandler = new ViewHandler();
            try
            {
                List<string> willDelete = new List<string>();//将要删除的型号
                string showName = (string)this.TryFindResource("ProductDeleteLang") + "\n";//告诉用户的型号
                //判断添加哪些将要删除的型号
                for (int i = 0; i < this.wrapSp.Children.Count; i++)
                {
                    CheckBox cb = (CheckBox)this.wrapSp.Children[i];
                    if (cb.IsChecked.Value)
                    {
                        willDelete.Add(cb.Tag.ToString());
                        showName = showName + cb.Content + "\n";
                    }
                }
                bool isOk = viewHandler.FullQuestionWindowOpen(showName, false);//询问是否要删除
                if (isOk)
                {//进行删除操作
                    IniFileOperatoin BasicInit = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
                    IniFileOperatoin ScopeInit = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\ScopeInit.ini");
                    // This is the same list object as machineCodeList, not a copy, so the Remove
                    // below changes the field too.
                    List<string> machineCodeLocation = this.machineCodeList;
                    string machinePath = Environment.CurrentDirectory + "\\File\\_";//产品型号的文件存储路径
                    for (int i = 0; i < willDelete.Count; i++)
                    {//删除产品型号对应文件夹
                        string filePath = machinePath + willDelete[i];
                        // A model is dropped from the list only when its folder existed; models
                        // without a folder stay in the ini.
                        if (Directory.Exists(filePath))
                        {
                            Directory.Delete(filePath, true);
                            machineCodeLocation.Remove(willDelete[i]);
                        }
                    }
                    // The section is cleared and rewritten with keys renumbered from 0. For
                    // example, remaining [A, C] gives MachineModel0=A and MachineModel1=C.
                    BasicInit.DeleteSectionIniFile("AllMachineModel");//删除所有产品型号
                    for (int i = 0; i < machineCodeLocation.Count; i++)
                    {//添加剩下的产品型号
                        BasicInit.WriteValueIniFle("AllMachineModel", "MachineModel" + i.ToString(), machineCodeLocation[i]);
                    }
                    // languageCodeList only supplies the count here; the paths are read by the
                    // same index. Every language file loses the "Machine<code>" entries of deleted
                    // models.
                    for (int i = 0; i < this.languageCodeList.Count; i++)
                    {
                        ResourceDictionary dict = new ResourceDictionary { Source = new Uri(this.languagePathList[i], UriKind.Absolute) };//语言程序集转为资源字典
                        for (int j = 0; j < willDelete.Count; j++)
                        {
                            // The "<code>ModeQuick" section in ScopeInit.ini holds that model's
                            // quick-stroke data.
                            ScopeInit.DeleteSectionIniFile(willDelete[j] + "ModeQuick");//删除快捷行程的数据
                            string machineName = "Machine" + willDelete[j];//语言程序集中对应的产品型号名称
                            if (dict.Contains(machineName))
                            {
                                dict.Remove(machineName);
                            }
                        }
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        XmlWriter writer = XmlWriter.Create(this.languagePathList[i], settings);
                        XamlWriter.Save(dict, writer);
                        settings.CloseOutput = true;
                        writer.Close();
                    }
                    // With no models left, hisMachineNum keeps its previous value.
                    if (machineCodeLocation.Count != 0)
                    {
                        Settings.Default.hisMachineNum = machineCodeLocation[0];
                    }
                    if (viewHandler.QuestionWindowOpen("ProductDeleteSuccLang"))
                    {//提示用户重启软件
                        this.Close();
                        App.Current.Shutdown();
                        MainWindow.isRestart = true;
                    }
                    else
                    {
                        this.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure shows the error and closes the dialog; steps already done are not
                // undone.
                viewHandler.WarnWindowOpen(ex.Message);
                this.Close();
            }
        }
        /// <summary>
        /// 清空取消函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
