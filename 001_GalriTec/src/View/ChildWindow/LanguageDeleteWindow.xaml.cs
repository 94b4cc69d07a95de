/*
 * Lets the user pick installed language packs, other than the one in use, and removes them. The
 * constructor copies the app's language code and path lists, drops the current language from both
 * at the same position, adds one checkbox per remaining code, and reads each remaining pack's
 * ParamInfoPathLang name. On confirmation, okBtn_Click rewrites every kept pack (the current one
 * included) without the chosen "<code>Lang" entries. It then deletes the chosen pack files and
 * their per-model File folders and Help folders, and may shut the app down with a restart flag
 * set.
 */
using GalriTec.InitConfiguration.FileHandle;
using GalriTec.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// LanguageDeleteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LanguageDeleteWindow : ZENRETIXWindow.Controls.BlueWindow
    {
        /// <summary>
        /// Parallel to languagePathList and languageEnList: the same index names the same pack in
        /// all three, which okBtn_Click relies on when it maps a checkbox tag to a path and a
        /// folder name.
        /// </summary>
        private List<string> languageCodeList;//语言程序集简称
        private List<string> languagePathList;//语言程序集路径
        private List<string> machineCodeList = new List<string>();//当前产品型号的全部产品型号的简称列表
        private List<string> languageEnList = new List<string>();//语言程序集的英语名称列表
        /// <summary>
        /// Kept apart so the current pack, though never offered for deletion, is still rewritten
        /// when other languages are removed.
        /// </summary>
        private string currLangPath = "";//当前使用的语言路径
        public LanguageDeleteWindow()
        {
            InitializeComponent();
            this.languageCodeList = App.LanguageCodeList.ToList();
            this.languagePathList = App.LanguagePathList.ToList();
            // Precondition: App.LanguageCode must be in the list, otherwise IndexOf gives -1 and
            // the path lookup below throws.
            int currLangIndex = this.languageCodeList.IndexOf(App.LanguageCode);//查找当前使用的语言是第几个
            this.languageCodeList.Remove(App.LanguageCode);//删除当前使用的语言，不能删我自己
            this.currLangPath = this.languagePathList[currLangIndex];//保存当前语言的路径
            // Removing at the same index keeps the lists aligned; e.g. codes [zh,en,ja] with
            // current en at 1 leave codes [zh,ja], and path entry 1 is dropped too.
            this.languagePathList.RemoveAt(currLangIndex);//删除当前使用的语言，不能删我自己
            IniFileOperatoin initIni = new IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
            // Each model code later forms a folder File\_<model> whose language subfolders are
            // deleted.
            this.machineCodeList = initIni.GetUnKnowStringValueList("AllMachineModel", "MachineModel");//产品型号列表
            for (int i = 0; i < this.languageCodeList.Count; i++)
            {//添加复选框
                CheckBox cb = new CheckBox();
                // The label is the resource keyed "<code>Lang"; if no such resource is found,
                // TryFindResource returns null and the checkbox shows no text.
                cb.Content = (string)this.TryFindResource(this.languageCodeList[i] + "Lang");//写文字
                cb.IsChecked = false;
                cb.Margin = new Thickness(10, 0, 0, 15);
                // The tag carries the code so okBtn_Click can find the matching path and name by
                // position.
                cb.Tag = this.languageCodeList[i];//写简称
                this.wrapSp.Children.Add(cb);
            }
            // One name per path, at the same position; null where the file defines no
            // ParamInfoPathLang.
            for (int i = 0; i < this.languagePathList.Count; i++)
            {//找语言对应的英文简称
                ResourceDictionary dict = new ResourceDictionary { Source = new Uri(this.languagePathList[i], UriKind.Absolute) };
                this.languageEnList.Add(dict["ParamInfoPathLang"] as string);
            }
        }
        /// <summary>
        /// 清空语言包的按钮函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ViewHandler viewHandler = new ViewHandler();
            // Any exception ends the operation with its message in a warning; files already
            // rewritten or deleted stay that way.
            try
            {
                // Despite its name, this holds the packs to keep and rewrite: the current pack
                // plus every unchecked one.
                List<string> willDeleteCode = new List<string>();//需要改写的语言程序集路径
                List<string> willDeleteCodeSimple = new List<string>();//将要删除的简称名称列表
                List<string> willDeletePath = new List<string>();//将要删除的路径列表
                List<string> willDeleteEn = new List<string>();//将要删除的语言文件夹列表
                if (this.currLangPath != "")
                {
                    willDeleteCode.Add(this.currLangPath);//添加当前语言的路径
                }
                string showName = (string)this.TryFindResource("LangDeleteQuesLang") + "\n";//展示给用户看的提示文字
                for (int i = 0; i < this.wrapSp.Children.Count; i++)
                {//遍历复选框
                    CheckBox cb = (CheckBox)this.wrapSp.Children[i];
                    // Looks up by tag rather than by i, so the mapping does not depend on the
                    // order of the panel's children.
                    int index = this.languageCodeList.IndexOf(cb.Tag.ToString());
                    if (cb.IsChecked.Value)
                    {//展示给用户看添加的数据
                        willDeleteCodeSimple.Add(cb.Tag.ToString());
                        willDeletePath.Add(this.languagePathList[index]);
                        // A pack without a ParamInfoPathLang name still has its file deleted but
                        // gets no folder cleanup.
                        if (this.languageEnList[index] != null)
                        {
                            willDeleteEn.Add(this.languageEnList[index]);
                        }
                        showName = showName + cb.Content + "\n";
                    }
                    else
                    {//不删除的数据
                        willDeleteCode.Add(this.languagePathList[index]);
                    }
                }
                // Nothing on disk changes unless the user confirms; with no box checked,
                // confirming just rewrites all kept packs unchanged.
                bool isOk = viewHandler.FullQuestionWindowOpen(showName, false);//展示给用户看需要清除什么
                if (isOk)
                {//判断用户是否点击否，这里点击否或者“X”都不会退出系统，如果用户不想删除则就不会删除了
                    for (int i = 0; i < willDeleteCode.Count; i++)
                    {
                        ResourceDictionary dict = new ResourceDictionary { Source = new Uri(willDeleteCode[i], UriKind.Absolute) };
                        for (int j = 0; j < willDeleteCodeSimple.Count; j++)
                        {
                            // Every pack lists all languages under keys like "jaLang", so dropping
                            // that key from each kept pack removes the deleted language from the
                            // switch list.
                            if (dict.Contains(willDeleteCodeSimple[j] + "Lang"))
                            {//切换语言是靠对应简称+Lang，所以这里删除时也使用简称+Lang进行删除
                                dict.Remove(willDeleteCodeSimple[j] + "Lang");
                            }
                        }
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        // Overwrites the pack file in place with the trimmed dictionary,
                        // serialized as indented XAML.
                        XmlWriter writer = XmlWriter.Create(willDeleteCode[i], settings);
                        XamlWriter.Save(dict, writer);
                        settings.CloseOutput = true;
                        writer.Close();
                    }
                    for (int i = 0; i < willDeletePath.Count; i++)
                    {
                        // Pack files are deleted only after every kept pack has been rewritten.
                        File.Delete(willDeletePath[i]);//删除程序集文件
                    }
                    for (int i = 0; i < willDeleteEn.Count; i++)
                    {
                        for (int j = 0; j < this.machineCodeList.Count; j++)
                        {
                            // For example, model X and name Y give <current directory>\File\_X\Y,
                            // which is deleted recursively if it exists.
                            string productFilePath = Environment.CurrentDirectory + "\\File\\_" + machineCodeList[j] + "\\" + willDeleteEn[i];
                            if (Directory.Exists(productFilePath)) Directory.Delete(productFilePath, true);//删除所有产品的对应语言的文件夹
                        }
                        string productHelpFilePath = Environment.CurrentDirectory + string.Format("\\Help\\{0}\\", willDeleteEn[i]);
                        if (Directory.Exists(productHelpFilePath)) Directory.Delete(productHelpFilePath, true);//删除帮助文件夹
                    }
                    // Yes closes this window, requests shutdown and then sets
                    // MainWindow.isRestart; No only closes the window.
                    if (viewHandler.QuestionWindowOpen("LangDeleteSuccLang"))
                    {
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
                viewHandler.WarnWindowOpen(ex.Message);
            }
        }
        /// <summary>
        /// 取消函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching any pack or folder.
            this.Close();
        }
    }
}
