/*
 * Runs a dialog that adds a new product (machine model) for every configured language. The
 * constructor builds one import button and, for languages other than the main name box's language,
 * one name box per language. ImportNewFile fills a six-slot DataSet array and path array per
 * language from XML or Excel files. okBtn_Click checks that every language has a name and its
 * first four files, then writes the XML files into a folder per language under File\_<code>. It
 * then registers the code in BasicInit.ini, copies quick-mode names into ScopeInit.ini, and writes
 * the name under key "Machine<code>" into each language resource file. If any of this fails, it
 * deletes the folder and ini entries it added. The product code must be entered before importing,
 * because imported file names are matched against it.
 */
using GalriTec.InitConfiguration;
using GalriTec.InitConfiguration.FileHandle;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// SystemAddProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemAddProductWindow
    {
        /// <summary>
        /// All per-language lists and arrays in this class share one index: position i in
        /// languageCodeList, filled in the constructor's loop order.
        /// </summary>
        List<string> languageCodeList;
        List<string> languagePathList;
        /// <summary>
        /// Holds one folder name per language, read from "ParamInfoPathLang". It serves both as the
        /// suffix matched in imported file names and as the subfolder name used on save.
        /// </summary>
        List<string> langNameEnVersionList = new List<string>();
        /// <summary>
        /// 存储通过按语言分类的各种语言
        /// </summary>
        string[] productNameLangVersion;//存储对多语言名称
        /// <summary>
        /// A file's position in this array is its slot in each language's DataSet[6] and path
        /// array. An imported file must be named base + "_" + code + "_" + folder name, so with
        /// code "A1" and folder "F", "ScopeConfig_A1_F" lands in slot 2.
        /// </summary>
        string[] saveNameArray = new[] { "ParameterConfig", "MonitorConfig", "ScopeConfig", "WarnConfig", "WarnInformation", "BasicConfig" };
        List<string> langNameList = new List<string>();
        private bool setReasult;
        /// <summary>
        /// Holds the model codes already listed in section AllMachineModel of BasicInit.ini. It is
        /// used to reject a code that already exists and, by its count, to name the new key.
        /// </summary>
        List<string> machineCodeList;
        /// <summary>
        /// Each language gets a DataSet[6]; a slot stays null until a file with the matching name
        /// is imported.
        /// </summary>
        List<DataSet[]> systemInitFileList = new List<DataSet[]>();
        /// <summary>
        /// Each language gets six path strings, where "" means nothing imported; the description
        /// text shown to the user is rebuilt from these.
        /// </summary>
        List<string[]> systemInitFilePathList = new List<string[]>();
        public SystemAddProductWindow()
        {
            InitializeComponent();
            // ToList makes new lists, so these are copies of the App lists.
            languageCodeList = App.LanguageCodeList.ToList();
            languagePathList = App.LanguagePathList.ToList();
            // The name array is sized to the language count so it can be indexed like the other
            // per-language lists.
            productNameLangVersion = new string[languageCodeList.Count];
            string defaultLangCode = (string)TryFindResource("LanguageCode");
            // The default language code must be in languageCodeList, otherwise IndexOf returns -1
            // and this indexing throws. That slot takes whatever the main name box holds at
            // construction time.
            productNameLangVersion[languageCodeList.IndexOf(defaultLangCode)] = maNameTBox.Text.ToString();
            string fileDesLang = (string)TryFindResource("ImportFileDesLang");
            for (int i = 0; i < languageCodeList.Count; i++)
            {
                //遍历加载各个语言对应的xml的显示
                ResourceDictionary rd1 = new ResourceDictionary();
                // Each language dictionary is loaded from its absolute path here only to read its
                // folder name.
                rd1.Source = new Uri(languagePathList[i], UriKind.Absolute);
                langNameEnVersionList.Add(rd1["ParamInfoPathLang"].ToString());//通过语言加载的时候，取出对应的参数信息的文件夹名称
                // Both arrays are added for every language, so every language has six slots even
                // before any import.
                DataSet[] setArray = new DataSet[6];
                string[] strArray = new string[] { "", "", "", "", "", "" };
                systemInitFileList.Add(setArray);
                systemInitFilePathList.Add(strArray);
                //加载初始的文件导入界面
                TextBlock textBlock = new TextBlock();//文件导入的语言按钮
                // The label text comes from the resource key languageCode + "Lang".
                textBlock.Text = (string)TryFindResource(languageCodeList[i] + "Lang"); ;
                textBlock.Margin = new Thickness(0,0,5,0);//外边距
                Button importBtn = new Button();
                importBtn.Content = (string)TryFindResource("ImportFileLang");
                importBtn.Click += fileImportBtn_Click;
                // The Tag carries the language code, so the single shared click handler knows
                // which language row was pressed.
                importBtn.Tag = languageCodeList[i];
                importBtn.Style = (Style)TryFindResource("newBlueBtnStyle");//样式加载
                importBtn.Margin = new Thickness(0, 0, 20, 0);
                fileSp.Children.Add(textBlock);
                fileSp.Children.Add(importBtn);

                // The language whose code equals maNameTBox.Tag uses the main name box, so it gets
                // no extra box.
                if (languageCodeList[i] != maNameTBox.Tag.ToString())
                {
                    TextBlock displayTBlock = new TextBlock();//多语言名称输入展示
                    string textStr = (string)TryFindResource("ProductName2Lang") + "(" + (string)TryFindResource(languageCodeList[i] + "Lang") + "):";
                    displayTBlock.Text = textStr;
                    displayTBlock.Margin = new Thickness(0, 0, 0, 5);
                    TextBox textBox = new TextBox();
                    // tBox_LostFocus uses this Tag to find the name slot for this box.
                    textBox.Tag = languageCodeList[i];
                    textBox.MinWidth = 100;
                    textBox.Margin = new Thickness(5, 0, 15, 5);
                    textBox.LostFocus += tBox_LostFocus;
                    langWrapPanel.Children.Add(displayTBlock);
                    langWrapPanel.Children.Add(textBox);
                    // An empty string marks a name that has not been entered yet; okBtn_Click
                    // refuses to save while any slot is "".
                    productNameLangVersion[i] = "";
                }
                fileDesLang += "\n" + textBlock.Text + ":";
                // Each header is kept so ImportNewFile can rebuild the whole description from the
                // base text.
                langNameList.Add("\n" + textBlock.Text + ":");
            }
            fileDesTBox.Text = fileDesLang;
            IniFileOperatoin iniFileOperatoin = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
            // This list is read once, when the dialog opens.
            machineCodeList = iniFileOperatoin.GetUnKnowStringValueList("AllMachineModel", "MachineModel");
        }
        /// <summary>
        /// 获取各个语言对应的文件导入按钮点击响应：打开路径选择加载文件
        /// </summary>
        private void fileImportBtn_Click(object sender, RoutedEventArgs e)
        {
            Button importBtn = (Button)sender;
            string langText = importBtn.Tag.ToString();
            // The language code from the button's Tag selects which language's slots the import
            // fills.
            ImportNewFile(langText);//进行文件导入点击响应
        }
        /// <summary>
        /// 根据选择的语言CODE进行指定语言的
        /// </summary>
        /// <param name="languageCode"></param>
        private void ImportNewFile(string languageCode)
        {
            // Any exception during import is caught and ignored, so slots already assigned before
            // it stay assigned.
            try
            {
                //文件导入响应
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog() { Multiselect = true };
                // The same radio button chooses both the file filter and, below, the reader used
                // for each file.
                if (xmlRaBtn.IsChecked == true)
                {
                    //导入xml格式
                    openFileDialog.Filter = "(*.xml)|*.xml";
                }
                else
                {
                    //导入excel格式
                    openFileDialog.Filter = "(*xls, xlsx)|*.xls;*.xlsx";
                }
                // Multiselect lets all files of one language be picked in a single dialog.
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The description is rebuilt from the base text each time, not appended to the
                    // previous text.
                    string fileDesLang = (string)TryFindResource("ImportFileDesLang");
                    //选择文件成功的响应
                    string[] paths = openFileDialog.FileNames;
                    int langIndex = languageCodeList.IndexOf(languageCode);
                    // The suffix uses the code box text at import time. For example, code "A1"
                    // with folder "F" gives "_A1_F", and a file must match base name + suffix
                    // exactly, without its extension.
                    string fileSaveCode = "_" + maCodeTBox.Text + "_" + langNameEnVersionList[langIndex];//保存文件的后缀名：文件代码+语言代码
                    for (int i = 0; i < paths.Length; i++)
                    {
                        string fileName = System.IO.Path.GetFileNameWithoutExtension(paths[i]);
                        XmlOperation xmlOperation = new XmlOperation();
                        ExcelOperation excelOperation = new ExcelOperation();
                        DataSet dataSet;
                        if (xmlRaBtn.IsChecked == true)
                        {
                            dataSet = xmlOperation.XmlReadToDataSet(paths[i]);
                        }
                        else
                        {
                            dataSet = excelOperation.ExcelToDataSet(paths[i]);
                        }
                        // A null DataSet, or one with no tables, counts as unreadable.
                        if (dataSet != null && dataSet.Tables.Count != 0)
                        {
                            // Matching is exact and case-sensitive. Importing a file with the same
                            // name again replaces the slot's data and path.
                            if (fileName == saveNameArray[0] + fileSaveCode)
                            {
                                systemInitFileList[langIndex][0] = dataSet;
                                systemInitFilePathList[langIndex][0] = paths[i];
                            }
                            else if (fileName == saveNameArray[1] + fileSaveCode)
                            {
                                systemInitFileList[langIndex][1] = dataSet;
                                systemInitFilePathList[langIndex][1] = paths[i];
                            }
                            else if (fileName == saveNameArray[2] + fileSaveCode)
                            {
                                systemInitFileList[langIndex][2] = dataSet;
                                systemInitFilePathList[langIndex][2] = paths[i];
                            }
                            else if (fileName == saveNameArray[3] + fileSaveCode)
                            {
                                systemInitFileList[langIndex][3] = dataSet;
                                systemInitFilePathList[langIndex][3] = paths[i];
                            }
                            else if (fileName == saveNameArray[4] + fileSaveCode)
                            {
                                systemInitFileList[langIndex][4] = dataSet;
                                systemInitFilePathList[langIndex][4] = paths[i];
                            }
                            else if (fileName == saveNameArray[5] + fileSaveCode)
                            {
                                systemInitFileList[langIndex][5] = dataSet;
                                systemInitFilePathList[langIndex][5] = paths[i];
                            }
                            else
                            {
                                //根据：_{0}_{1}.xml的名称获取语言对应的文件是否存在
                                for (int j = 0; j < systemInitFilePathList[langIndex].Length; j++)
                                {
                                    systemInitFilePathList[langIndex][j] = "";
                                }
                                ViewHandler viewHandler = new ViewHandler();
                                viewHandler.WarningWindowOpen("NewConfigFileFailedLang");
                                break;
                            }
                        }
                        else
                        {
                            // An unreadable file is handled the same way: this language's paths
                            // are cleared, a warning naming the file is shown, and the loop stops.
                            for (int j = 0; j < systemInitFilePathList[langIndex].Length; j++)
                            {
                                systemInitFilePathList[langIndex][j] = "";
                            }
                            ViewHandler viewHandler = new ViewHandler();
                            string warnStr = System.IO.Path.GetFileName(paths[i]) + "\n" + (string)TryFindResource("InputParaFailedLang");
                            viewHandler.WarnWindowOpen(warnStr);
                            break;
                        }
                    }
                    // The text for every language is rebuilt, listing only the slots whose path is
                    // not empty.
                    for (int i = 0; i < systemInitFileList.Count; i++)
                    {
                        fileDesLang += langNameList[i];
                        fileDesLang += "\n";
                        if (systemInitFilePathList[i][0] != "")
                        {
                            fileDesLang += (string)TryFindResource("ParamSetFileLang") + "\t" + systemInitFilePathList[i][0] + "\n";
                        }
                        if (systemInitFilePathList[i][1] != "")
                        {
                            fileDesLang += (string)TryFindResource("MonitorFileLang") + "\t" + systemInitFilePathList[i][1] + "\n";
                        }
                        if (systemInitFilePathList[i][2] != "")
                        {
                            fileDesLang += (string)TryFindResource("ScopeFileLang") + "\t" + systemInitFilePathList[i][2] + "\n";
                        }
                        if (systemInitFilePathList[i][3] != "")
                        {
                            fileDesLang += (string)TryFindResource("WarnIndexFileLang") + "\t" + systemInitFilePathList[i][3] + "\n";
                        }
                        if (systemInitFilePathList[i][4] != "")
                        {
                            fileDesLang += (string)TryFindResource("WarnInfoFileLang") + "\t" + systemInitFilePathList[i][4] + "\n";
                        }
                        if (systemInitFilePathList[i][5] != "")
                        {
                            fileDesLang += (string)TryFindResource("BasicFileConfigLang") + "\t" + systemInitFilePathList[i][5] + "\n";
                        }
                    }
                    fileDesTBox.Text = fileDesLang;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 获取按语言加载的
        /// </summary>
        private void tBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            string productName = textBox.Text;
            // The name is stored only when the box loses focus, so text typed but never left is
            // not seen by okBtn_Click.
            productNameLangVersion[languageCodeList.IndexOf(textBox.Tag.ToString())] = productName;
        }
        /// <summary>
        /// OK按键操作，将设置好的文件内容进行解析，并更换到相应的文件夹中，修改INI中的机型，并且重启，刷新界面，并且进行加载适配
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewHandler viewHandler = new ViewHandler();
            bool setResult = true;
            bool setSucc = false;
            bool setSucc2 = false;
            bool folderCreated = false;
            string savePath = "";
            string productCode = maCodeTBox.Text;
            string productName = maNameTBox.Text;
            try
            {
                // Both the code and the main name must be non-empty, otherwise saving is refused
                // with a warning.
                if (!string.IsNullOrEmpty(maCodeTBox.Text) && !string.IsNullOrEmpty(maNameTBox.Text))
                {
                    for (int i = 0; i < languageCodeList.Count; i++)
                    {
                        // The loop stops at the first language that fails; setResult stays false
                        // and the warning is shown.
                        if (!setResult) { break; }
                        if (productNameLangVersion[i] == "")
                        {
                            setResult = false;
                            break;
                        }
                        else
                        {
                            setResult = true;
                        }
                        // Only slots 0 to 3 are required here; slots 4 and 5 may stay null and
                        // still pass.
                        for (int j = 0; j < 4; j++)
                        {
                            if (systemInitFileList[i][j] == null)
                            {
                                setResult = false;
                                break;
                            }
                            else
                            {
                                setResult = true;
                            }
                        }
                    }
                }
                else
                {
                    setResult = false;
                }
                if (!setResult)
                {
                    viewHandler.WarningWindowOpen("AddProductFailedLang");
                    return;
                }
                else
                {
                    // Declining this confirmation returns at once, before anything is written, and
                    // the failure cleanup does not run.
                    bool isOK = viewHandler.QuestionWindowOpen("ProductAddSaveLang");
                    if (!isOK) { return; }
                    // If the code is already listed, nothing is written, setSucc stays false, and
                    // the failure branch shows the warning.
                    if (!machineCodeList.Contains(productCode))
                    {
                        bool setSucc1 = false;
                        List<string> fileSavePath = new List<string>();
                        // The model folder is <current directory>\File\_<code>.
                        savePath = Environment.CurrentDirectory + "\\File\\_" + maCodeTBox.Text;
                        // If this folder already exists, nothing is written and setSucc1 stays
                        // false. The failure branch below then leaves the folder in place.
                        if (!System.IO.Directory.Exists(savePath))
                        {
                            System.IO.Directory.CreateDirectory(savePath);
                            // folderCreated records that this call made the folder, so the failure
                            // branch deletes only a folder it created.
                            folderCreated = true;
                            XmlOperation xmlOperation = new XmlOperation();
                            for (int j = 0; j < langNameEnVersionList.Count; j++)
                            {
                                // Each language gets a subfolder named by its folder name, and
                                // each file is named by the same pattern as an import plus ".xml".
                                string accessoriesFileSavePath = savePath + "\\" + langNameEnVersionList[j] + "\\";
                                System.IO.Directory.CreateDirectory(accessoriesFileSavePath);
                                //枚举6种文件
                                for (int i = 0; i < systemInitFileList.Count; i++)
                                {
                                    xmlOperation.XmlWriteForDataSet2(systemInitFileList[j][0], maCodeTBox.Text, accessoriesFileSavePath + saveNameArray[0] + "_" + maCodeTBox.Text + "_" + langNameEnVersionList[j] + ".xml");
                                    xmlOperation.XmlWriteForDataSet2(systemInitFileList[j][1], maCodeTBox.Text, accessoriesFileSavePath + saveNameArray[1] + "_" + maCodeTBox.Text + "_" + langNameEnVersionList[j] + ".xml");
                                    xmlOperation.XmlWriteForDataSet2(systemInitFileList[j][2], maCodeTBox.Text, accessoriesFileSavePath + saveNameArray[2] + "_" + maCodeTBox.Text + "_" + langNameEnVersionList[j] + ".xml");
                                    xmlOperation.XmlWriteForDataSet2(systemInitFileList[j][3], maCodeTBox.Text, accessoriesFileSavePath + saveNameArray[3] + "_" + maCodeTBox.Text + "_" + langNameEnVersionList[j] + ".xml");
                                    xmlOperation.XmlWriteForDataSet2(systemInitFileList[j][4], maCodeTBox.Text, accessoriesFileSavePath + saveNameArray[4] + "_" + maCodeTBox.Text + "_" + langNameEnVersionList[j] + ".xml");
                                    setSucc1 = true;
                                }
                                fileSavePath.Add(accessoriesFileSavePath);
                            }
                        }
                        // setSucc1 is true only when at least one language folder was written,
                        // which is always the case once the folder is newly created and languages
                        // exist.
                        if (setSucc1)
                        {
                            IniFileOperatoin iniFileOperatoin = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
                            IniFileOperatoin iniFileOperatoin2 = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\ScopeInit.ini");
                            // The new key is "MachineModel" followed by the count of existing
                            // codes. With three listed codes, the key becomes "MachineModel3".
                            string machineM = "MachineModel" + machineCodeList.Count;
                            iniFileOperatoin.WriteValueIniFle("AllMachineModel", machineM, productCode);
                            // setSucc2 marks that the code is now listed, so the failure branch
                            // knows to remove the key and the ModeQuick section.
                            setSucc2 = true;
                            //添加适配的machineModel
                            List<string> NameList = iniFileOperatoin2.GetUnKnowStringValueList("ModeQuickTemp", "NameCh");
                            // Exactly 12 values are taken, in three groups of four. GetRange
                            // throws if fewer exist, which jumps to the catch and then to the
                            // failure branch.
                            for (int i = 0; i < 3; i++)
                            {
                                int index = i * 4;
                                List<string> setValue = NameList.GetRange(index, 4);
                                for (int j = 0; j < setValue.Count; j++)
                                {
                                    string NameSectionIndex = productCode + "ModeQuick";//序号一致，只替换开头
                                    // Group i, item j becomes key "{i}NameCh{j}" in section
                                    // <code>ModeQuick. For example, template index 6 gives i=1,
                                    // j=2 and key "1NameCh2".
                                    string NameKeyIndex = string.Format("{0}NameCh{1}", i, j);
                                    iniFileOperatoin2.WriteValueIniFle(NameSectionIndex, NameKeyIndex, setValue[j]);//此部分从开始初始化，每次获取
                                }
                            }
                            //添加对应的
                            for (int i = 0; i < languageCodeList.Count; i++)
                            {
                                // Each language file is reloaded from disk so the new entry is
                                // added to its current content.
                                ResourceDictionary resourceDictionary = new ResourceDictionary() { Source = new Uri(languagePathList[i], UriKind.Absolute) };
                                // maCodeTBox_LostFocus later looks up this same "Machine"+code key
                                // through TryFindResource to show existing names.
                                string readKeyStr = "Machine" + productCode;
                                if (!resourceDictionary.Contains(readKeyStr))
                                {
                                    // A key already present is overwritten rather than added
                                    // twice, since Add would throw on a duplicate.
                                    resourceDictionary.Add(readKeyStr, productNameLangVersion[i]);
                                }
                                else
                                {
                                    resourceDictionary[readKeyStr] = productNameLangVersion[i];
                                }
                                var settings = new System.Xml.XmlWriterSettings() { Indent = true };
                                System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(languagePathList[i], settings);
                                // XamlWriter.Save serializes the whole dictionary back over the
                                // same language file it was read from.
                                System.Windows.Markup.XamlWriter.Save(resourceDictionary, writer);
                                settings.CloseOutput = true;
                                writer.Close();
                            }
                            // setSucc becomes true only after every ini and language write has
                            // finished without an exception.
                            setSucc = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            //重启
            if (setSucc)
            {
                // The user chooses whether to restart now; in either case the dialog closes.
                bool restartOpen = viewHandler.QuestionWindowOpen("ProductAddSuccLang");
                if (restartOpen)
                {
                    Close();
                    // Shutdown is requested here, and MainWindow.isRestart is then set for code
                    // outside this class to read.
                    System.Windows.Application.Current.Shutdown();
                    MainWindow.isRestart = true;
                }
                else
                {
                    Close();
                }
            }
            else
            {
                // This branch runs when the code already existed, the folder already existed, or
                // an exception stopped the save.
                IniFileOperatoin iniFileOperatoin = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
                IniFileOperatoin iniFileOperatoin2 = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\ScopeInit.ini");
                // Only a model folder created here is removed. Once the model was listed in
                // BasicInit.ini, its key and its ModeQuick section in ScopeInit.ini are removed
                // too, so no listed model lacks its folder. Names already written to the language
                // files stay.
                if (folderCreated && System.IO.Directory.Exists(savePath))
                {
                    System.IO.Directory.Delete(savePath, true);
                }
                if (setSucc2)
                {
                    iniFileOperatoin.WriteValueIniFle("AllMachineModel", "MachineModel" + machineCodeList.Count, null);
                    iniFileOperatoin2.DeleteSectionIniFile(productCode + "ModeQuick");
                }
                // The same warning key is used for every failure cause, so the message does not
                // say which step failed.
                viewHandler.WarningWindowOpen("AddProductFailedLang");
            }
        }
        /// <summary>
        /// 取消按钮，点击响应
        /// </summary>
        private void canelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the dialog without writing anything; imported data lives only in this
            // window's fields.
            this.Close();
        }

        /// <summary>
        /// Checks the code when the box loses focus. If the code is already in use, it shows every
        /// existing code with its "Machine"+code name.
        /// </summary>
        private void maCodeTBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (machineCodeList.Contains(maCodeTBox.Text))
            {
                ViewHandler viewHandler = new ViewHandler();
                string str = (string)TryFindResource("ProductCodeFailedLang") + "\n";//存储已经存在的机型编号
                foreach (string str2 in machineCodeList)
                {
                    str += str2 + "：" + (string)TryFindResource("Machine" + str2) + "\n";//已经存在的机型编号：机型名称
                }
                viewHandler.WarnWindowOpen(str);
                // Focus is returned to the code box through the dispatcher at Render priority,
                // after the current focus change has finished, so the user must change the code
                // before leaving the box.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => maCodeTBox.Focus()));
            }
        }
    }
}
