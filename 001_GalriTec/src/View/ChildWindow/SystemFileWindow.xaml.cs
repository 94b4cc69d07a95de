using GalriTec.InitConfiguration.FileHandle;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// SystemFileWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemFileWindow
    {
        List<string> languageCodeList;
        List<string> languagePathList;
        List<string> machineCodeList = new List<string>();
        public SystemFileWindow()
        {
            InitializeComponent();
            // These are the same list instances App holds, not copies.
            languageCodeList = App.LanguageCodeList;
            languagePathList = App.LanguagePathList;
            //获取机型代码
            InitConfiguration.FileHandle.IniFileOperatoin iniFileOperatoin = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
            machineCodeList = iniFileOperatoin.GetUnKnowStringValueList("AllMachineModel", "MachineModel");
        }

        private void outAllBtn_Click(object sender, RoutedEventArgs e)
        {
            //1、获取文件公共文件
            try
            {
                List<DataSet[]> dataSetList = new List<DataSet[]>();//根据机型，语言两个参数进行获取
                System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string[] setNameArr = { "ParameterConfig", "MonitorConfig", "ScopeConfig", "WarnConfig", "WarnInformation", "BasicConfig" };
                    //存储文件
                    string saveXlsPath = folderBrowserDialog.SelectedPath; //记录文件路径
                    //读取文件
                    XmlOperation xmlOperation = new XmlOperation();
                    ExcelOperation excelOperation = new ExcelOperation();
                    // Format ddhhmm is day, 12-hour clock hour and minute; 9th at 14:05 gives
                    // "090205". Runs that give the same string write into the same folder.
                    string nameD = System.DateTime.Now.ToString("ddhhmm");
                    for (int i = 0; i < languageCodeList.Count; i++)
                    {
                        ResourceDictionary rd1 = new ResourceDictionary();
                        rd1.Source = new Uri(languagePathList[i], UriKind.Absolute);
                        string langPathName = rd1["ParamInfoPathLang"].ToString();  //通过语言加载的时候，取出对应的参数信息的文件夹名称
                        for (int j = 0; j < machineCodeList.Count; j++)
                        {
                            //获取文件夹路径
                            for (int k = 0; k < setNameArr.Length; k++)
                            {
                                // Reads File\_<code>\<langFolder>\<Kind>_<code>_<langFolder>.xml,
                                // the layout SystemAddProductWindow saves. Missing, unreadable or
                                // empty files are skipped without notice.
                                string readPath = Environment.CurrentDirectory + $"\\File\\_{ machineCodeList[j] }\\{ langPathName }\\{ setNameArr[k] + "_" + machineCodeList[j]+ "_" + langPathName }.xml";
                                if (System.IO.File.Exists(readPath))
                                {
                                    DataSet dataSet = xmlOperation.XmlReadToDataSet(readPath);
                                    if (dataSet != null && dataSet.Tables.Count != 0)
                                    {
                                        string pathSave = saveXlsPath + $"\\File{nameD}\\_{ machineCodeList[j] }\\{ langPathName }\\ ";
                                        if (!System.IO.Directory.Exists(pathSave))
                                        {
                                            System.IO.Directory.CreateDirectory(pathSave);
                                        }
                                        string saveFileName = pathSave + $"{ setNameArr[k] + "_" + machineCodeList[j] + "_" + langPathName }.xls";
                                        excelOperation.DataSetToExcel(dataSet, saveFileName);
                                    }
                                }
                            }
                        }
                    }
                    ViewHandler viewHandler = new ViewHandler();
                    // The success message is shown even when no file was exported.
                    string tipStr = (string)TryFindResource("SystemImportSuccLang") + "\n" + saveXlsPath + "\\File" + nameD + "\\";
                    viewHandler.FullReminderWindow(tipStr);
                }
            }
            catch (Exception)
            {
                ViewHandler viewHandler = new ViewHandler();
                viewHandler.WarningWindowOpen("FileTranslateFailedLang");
            }
        }

        private void customOutBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewHandler viewHandler = new ViewHandler();
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog() { Multiselect = true };
                openFileDialog.Filter = "(*.xml)|*.xml";
                string savedir = "";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    //获取要转换的文件的路径名
                    string[] paths = openFileDialog.FileNames;
                    string nameD = System.DateTime.Now.ToString("ddhhmm");
                    //读取xml
                    XmlOperation xmlOperation = new XmlOperation();
                    //设置excel文档
                    ExcelOperation excelOperation = new ExcelOperation();
                    //存储文件
                    for (int i = 0; i < paths.Length; i++)
                    {
                        //读取成功回传，否则按照指定的报错
                        DataSet dataSet = xmlOperation.XmlReadToDataSet(paths[i]);
                        if (dataSet != null && dataSet.Tables.Count != 0)
                        {
                            // Output goes to a timestamped folder beside each source file. When
                            // sources come from several folders, the message shows only the last
                            // one.
                            savedir = System.IO.Path.GetDirectoryName(paths[i]) + "\\" + "ExcelFile" + nameD + "\\";
                            if (!System.IO.Directory.Exists(savedir))
                            {
                                System.IO.Directory.CreateDirectory(savedir);
                            }
                            string saveFileName = savedir + System.IO.Path.GetFileNameWithoutExtension(paths[i]) + ".xls";//模拟保存的文件的名称
                            excelOperation.DataSetToExcel(dataSet, saveFileName);
                        }
                    }
                    //保存成功回复
                    string strText = (string)TryFindResource("TranslateSuccLang") + savedir;
                    viewHandler.FullReminderWindow(strText);
                }
            }
            catch (Exception)
            {
                viewHandler.WarningWindowOpen("FileTranslateFailedLang");
            }
        }

        private void xlsToxmlBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewHandler viewHandler = new ViewHandler();
            try
            {
                // A product code is required because XmlWriteForDataSet2 takes it along with the
                // DataSet.
                if(maCodeTBox.Text!="")
                {
                    nullWarnTBlock.Visibility = Visibility.Collapsed;
                    System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog() { Multiselect = true };
                    openFileDialog.Filter = "(*.xls, *.xlsx)|*.xls;*.xlsx";
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        //获取要转换的文件的路径名
                        string[] paths = openFileDialog.FileNames;
                        string[] safeFilePaths = openFileDialog.SafeFileNames;
                        string nameD = System.DateTime.Now.ToString("ddhhmm");
                        //存储文件
                        string savedir = "";
                        XmlOperation xmlOperation = new XmlOperation();
                        ExcelOperation excelOperation = new ExcelOperation();
                        for (int i = 0; i < paths.Length; i++)
                        {
                            //读取每一个excel文件进行保存
                            DataSet dataSet = excelOperation.ExcelToDataSet(paths[i]);
                            // Unreadable or table-less workbooks are skipped silently, and the
                            // success message still appears.
                            if (dataSet != null && dataSet.Tables.Count != 0)
                            {
                                //同xml导入后存储文件逻辑
                                savedir = System.IO.Path.GetDirectoryName(paths[i]) + "\\";//存储到导入同一文件夹
                                // The XML is written beside the source workbook with the same base
                                // name.
                                string saveFileName = savedir + System.IO.Path.GetFileNameWithoutExtension(paths[i]) + ".xml";//模拟保存的文件的名称
                                xmlOperation.XmlWriteForDataSet2(dataSet, maCodeTBox.Text, saveFileName);
                            }
                        }
                        string tipStr = (string)TryFindResource("TranslateSuccLang") + savedir;
                        viewHandler.FullReminderWindow(tipStr);
                    }
                }
                else
                {
                    nullWarnTBlock.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
                viewHandler.WarningWindowOpen("FileTranslateFailedLang");
            }
        }
    }
}
