using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.Collections.Generic;
using GalriTec.Properties;
using GalriTec.InitConfiguration.FileHandle;

namespace GalriTec
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            //1、注册未捕获异常事件
            //2、获取配置文件里面保存的文件
            //3、加载字典文件
            RegisterEvent();
            // The handlers are registered before the base startup and the language load, so errors
            // raised while starting up are logged too.
            base.OnStartup(e);

            // This fills the language lists. It must run before the check below, or every saved
            // language is rejected and zh-CN is used.
            GetLanguageInfo();
            string language = Settings.Default.Language;
            //为空或者列表里面不存在
            if (language == "" || !LanguageCodeList.Contains(language))
            {
                //设置为默认
                language = "zh-CN";
            }
            // Setting the property loads the dictionary. At startup the field is still null, so
            // the setter always acts.
            LanguageCode = language;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            // A failed save must not block exit.
            try
            {
                Settings.Default.Language = languageCode;
                Settings.Default.Save();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This is the working directory at launch, which is not always the program folder.
        /// </summary>
        string RootPath = Environment.CurrentDirectory;
        string LanguageRootPath = Environment.CurrentDirectory + @"\Init\LanguageInit\";

        //注册未捕获异常事件
        private void RegisterEvent()
        {
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            //注册线程未捕获异常
            DispatcherUnhandledException += App_DispatcherUnhandledException;

            //注册异步线程未捕获异常
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                Exception errorMsg = e.Exception;

                if (errorMsg != null)
                {
                    HandleException(errorMsg);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // On .NET 4.0 an unobserved task exception ends the process, so the exception is
                // marked observed even if logging fails.
                e.SetObserved();
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // A thrown object that is not an Exception is not logged.
                Exception errorMsg = e.ExceptionObject as Exception;

                if (errorMsg != null)
                {
                    HandleException(errorMsg);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                HandleException(e.Exception);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // Marking it handled keeps the application running after a UI-thread error.
                e.Handled = true;
            }
        }

        private static void HandleException(Exception ex)
        {
            //写出错日志
            Utils.LogWrite(ex);
        }

        public static List<string> LanguageCodeList = new List<string>();
        public static List<string> LanguagePathList = new List<string>();
        public static Dictionary<string, string> LangNameToPthDic = new Dictionary<string, string>();

        /// <summary>
        /// If the folder is missing, the lists stay empty, so any saved language falls back to
        /// zh-CN and the setter uses the default path.
        /// </summary>
        private void GetLanguageInfo()
        {
            //获取语言目录下的所有文件
            if (Directory.Exists(LanguageRootPath))
            {
                string[] xamlFiles = Directory.GetFiles(LanguageRootPath, "*.xaml");
                IniFileOperatoin file =  new IniFileOperatoin(RootPath + @"\Init\Config\BasicInit.ini");
                foreach (string file_path in xamlFiles)
                {
                    string fileName = Path.GetFileNameWithoutExtension(file_path);
                    // zh-CN is put at index 0 of both lists. The lists stay parallel by index.
                    if(fileName == "zh-CN")
                    {
                        LanguageCodeList.Insert(0, fileName);
                        LanguagePathList.Insert(0, file_path);
                        LangNameToPthDic.Add(fileName, file_path);
                    }
                    else
                    {
                        LanguageCodeList.Add(fileName);
                        LanguagePathList.Add(file_path);
                        LangNameToPthDic.Add(fileName, file_path);
                    }
                }
            }
        }

        private static string languageCode;

        public static string LanguageCode
        {
            get { return languageCode; }
            set
            {
                if (languageCode != value)
                {
                    try
                    {
                        // The field is set before loading. If the load throws, the code still
                        // changes, and setting the same value again does nothing.
                        languageCode = value;
                        string language_folder = Environment.CurrentDirectory + @"\..\..\..\InitConfiguration\Language\SourceDictionary\";
                        if (LanguageCodeList.Contains(languageCode))
                        {
                            ResourceDictionary code = new ResourceDictionary()
                            {
                                Source = new Uri(LangNameToPthDic[languageCode], UriKind.Absolute)
                            };
                            if (code != null)
                            {
                                // The dictionary is added last, so its keys win over the earlier
                                // merged dictionaries.
                                Current.Resources.MergedDictionaries.Remove(code);   //移除
                                Current.Resources.MergedDictionaries.Add(code);      //添加
                            }
                        }
                        else //使用默认的中文
                        {
                            string defaultLanguage = "zh-CN";
                            // For example, this gives "...\SourceDictionary\zh-CN_Default.xaml"
                            // under a folder three levels above the working directory.
                            string xaml = string.Format(language_folder + @"{0}_Default.xaml", defaultLanguage);
                            ResourceDictionary code = new ResourceDictionary()
                            {
                                Source = new Uri(xaml, UriKind.Absolute)
                            };
                            Current.Resources.MergedDictionaries.Remove(code);   //移除
                            Current.Resources.MergedDictionaries.Add(code);      //添加
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// This returns only file names, not full paths, of files whose name contains ".xaml" after
        /// the first character.
        /// </summary>
        private static List<string> GetXamlFile(string folder)
        {
            DirectoryInfo directoryfolder = new DirectoryInfo(folder);
            FileInfo[] file = directoryfolder.GetFiles();
            List<string> pathList = new List<string>();
            foreach (FileInfo ff in file)
            {
                if (ff.Name.IndexOf(".xaml") > 0)
                {
                    pathList.Add(ff.Name);
                }
            }
            return pathList;
        }
    }
}
