using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

using ZENRETIXWindow.Controls;
using GalriTec;
using GalriTec.InitConfiguration.FileHandle;

namespace GalriTec.View.ChildWindow
{
    /// <summary>
    /// triggerModeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TriggerModeWindow : BlueWindow
    {
        /// <summary>
        /// Receives the caller's own array with entries 4–7 overwritten: channel index, condition
        /// index, level text and pre-trigger text. Other entries pass through unchanged.
        /// </summary>
        public delegate void TriggerModeCallBack(string[] scopeModeInfo);
        private ObservableCollection<string> triggerConditionRes = new ObservableCollection<string>();

        public TriggerModeCallBack triModeCallBack;
        string[] historyInfoArray;

        private bool[] isIOTrigger;

        /// <summary>
        /// initData needs at least eight entries. It is edited in place, so the caller sees the
        /// changes.
        /// </summary>
        public TriggerModeWindow(string[] initData, bool[] isIOTri, string samping,bool version)
        {
            InitializeComponent();
            isIOTrigger = isIOTri;
            historyInfoArray = initData;
            ScopeModeShowInit(initData);
        }

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="initData">初始化集合</param>
        private void ScopeModeShowInit(string[] initData)
        {
            // Defaults from ScopeInit.ini are applied first, then the history overrides them. If
            // the history throws, for example on a short array or a non-numeric index, the
            // defaults are applied again.
            try
            {
                //获取默认配置
                DefaultConfiguration();
                //恢复历史状态
                ReadHistoryConfig(initData);
            }
            catch (Exception)
            {
                DefaultConfiguration();
            }
        }

        private void ReadHistoryConfig(string[] initData)
        {
            // The condition index is restored in Loaded, because the condition list is only filled
            // there.
            triChanelCombo.SelectedIndex = Convert.ToInt32(initData[4]);
            triLevelText.Text = initData[6];
            triPreText.Text = initData[7];
        }

        private void AuthorityWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The order of these entries fixes what indices 0–5 in initData[5] mean. A missing
            // resource adds a null entry.
            triggerConditionRes.Add((string)TryFindResource("TriCondi0Lang"));
            triggerConditionRes.Add((string)TryFindResource("TriCondi1Lang"));
            triggerConditionRes.Add((string)TryFindResource("TriCondi2Lang"));
            triggerConditionRes.Add((string)TryFindResource("TriCondi3Lang"));
            triggerConditionRes.Add((string)TryFindResource("TriCondi4Lang"));
            triggerConditionRes.Add((string)TryFindResource("TriCondi5Lang"));
            triConditionCombo.ItemsSource = triggerConditionRes;
            triConditionCombo.SelectedIndex = Convert.ToInt32(historyInfoArray[5]);
        }

        /// <summary>
        /// 获取默认配置
        /// </summary>
        private void DefaultConfiguration()
        {
            string proFolder = System.Environment.CurrentDirectory;
            string defaultIniPath = proFolder + @"\Init\Config\ScopeInit.ini";
            IniFileOperatoin iniFileOpeation = new IniFileOperatoin(defaultIniPath);
            //获取触发设置的默认值
            string chaneSelect = iniFileOpeation.ReadValueIniFile("TriggerModeDefault", "TriChSelect");
            string condiSelect = iniFileOpeation.ReadValueIniFile("TriggerModeDefault", "TriCoSelect");
            string triLevelSelect = iniFileOpeation.ReadValueIniFile("TriggerModeDefault", "TriLevelSelect");
            string triPreSelect = iniFileOpeation.ReadValueIniFile("TriggerModeDefault", "TriPreSelect");
            triChanelCombo.SelectedIndex = Convert.ToInt32(chaneSelect);
            // Loaded always overrides this with initData[5].
            triConditionCombo.SelectedIndex = Convert.ToInt32(condiSelect);
            triLevelText.Text = triLevelSelect;
            triPreText.Text = triPreSelect;
            string conSinPeriodSele = iniFileOpeation.ReadValueIniFile("ConSinPoModeDefault", "ConSinPoSamPeriod");
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            //最终子窗口输入信息
            Dictionary<string, string> setData = new Dictionary<string, string>();
            //判断子窗口输入信息是否符合要求
            bool isRight = false;

            // The indices are stored before the text is checked, so a rejected OK still changes
            // entries 4 and 5 of the caller's array.
            historyInfoArray[4] = triChanelCombo.SelectedIndex.ToString();

            historyInfoArray[5] = triConditionCombo.SelectedIndex.ToString();

            string valueStr = triLevelText.Text;
            // Optional minus, digits, then up to two decimals: "-12.5" passes, while "3." and ".5"
            // fail.
            if (Regex.IsMatch(valueStr, @"^(\-)?\d+(\.\d{1,2})?$"))
            {
                historyInfoArray[6] = valueStr;

            }
            else
            {
                isRight = true;
            }

            string preStr = triPreText.Text;
            // No sign and at most one decimal: "25.5" passes, "25.55" fails.
            if (Regex.IsMatch(preStr, @"^[0-9]+(\.[0-9]{1})?$"))
            {
                historyInfoArray[7] = preStr;
            }
            else
            {
                isRight = true;
            }

            if (!isRight)
            {
                triModeCallBack(historyInfoArray);
                this.Close();
            }
            else
            {
                ViewHandler warnView = new ViewHandler();
                warnView.WarningWindowOpen("ValueErrorLang");
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Minus and period are allowed in both fields; the patterns checked on OK decide validity.
        /// </summary>
        private void inputLimit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                e.Handled = false;
            }
            else if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Decimal)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.Subtract)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.OemMinus)
            {
                e.Handled = false;
            }
            else if (e.Key == Key.OemPeriod)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void triLevelText_GotFocus(object sender, RoutedEventArgs e)
        {
            // Deferred so the selection survives the focus and mouse handling that follows.
            triLevelText.Dispatcher.BeginInvoke(new Action(delegate
            {
                triLevelText.SelectAll();
            }));
        }

        private void triPreText_GotFocus(object sender, RoutedEventArgs e)
        {
            triPreText.Dispatcher.BeginInvoke(new Action(delegate
            {
                triPreText.SelectAll();
            }));
        }
    }
}
