/*
 * Connects the start form to the Module data layer through static events. The form raises events
 * that ControlLevel handles, and ControlLevel raises its own request events, some of which return
 * values, for Module to answer from Setting.ini and the XML files. The Module field is created
 * before the constructor body runs. Its handlers are therefore attached when the constructor
 * fetches the machine list, machine index, language list and language index and pushes them to the
 * UI.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using MachineInterface;
using Config;
using MachineInterface.Source.Module;
using MachineInterface.Control;

namespace MachineInterface.Control
{
    public class ControlLevel
    {
        /// <summary>
        /// Win32 WinExec runs a command line; a second argument of 1 is SW_SHOWNORMAL, which shows
        /// the started program's window normally.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int WinExec(string exeName, int operType);

        List<String[]> MachineList = new List<String[]>();
        /// <summary>
        /// Constructing Module subscribes its handlers to this class's static request events, and
        /// field initializers run before the constructor body that raises them.
        /// </summary>
        Module ModuleLevel = new Module();
        int languageNum = 0;
        bool moduleTest = false;

        public ControlLevel()
        {
            // Invoking an event that has no subscriber throws NullReferenceException, so
            // MachineTypedEvent and LanguageListEvent need handlers before a ControlLevel is
            // built.
            int index = GetMachineIndexEvent();

            MachineTypedEvent(GetMachineListEvent(),index);//启动.......................................................1

            List<String> list = GetLanguageListEvent();
            int language = GetLanguageIndexEvent();
            LanguageListEvent(list, language);

            StartForm.StartEvent += new StartForm.Start(StartForm_StartEvent);
            StartForm.ModuleTestEvent += new StartForm.ModuleTest(StartForm_ModuleTestEvent);
            StartForm.AddMachineEvent += new StartForm.AddMachine(StartForm_AddMachineEvent);
            StartForm.SelectTypedEvent += new StartForm.SelectTyped(StartForm_SelectTypedEvent);
            StartForm.LanguageSelectEvent += new StartForm.LanguageSelect(StartForm_LanguageSelectEvent);

            Module.UpdataStringEvent += new Module.UpdataString(Module_UpdataStringEvent);
        }

        /// <summary>
        /// Module raises this after saving a new language; it is passed on unchanged as
        /// UpdataFormEvent.
        /// </summary>
        void Module_UpdataStringEvent()
        {
            UpdataFormEvent();   //更新窗体.......................................................................23
        }

        /// <summary>
        /// The save must come first, because the list and index lookups read the language back from
        /// Setting.ini. The save also triggers UpdataFormEvent before the new lists are pushed.
        /// </summary>
        void StartForm_LanguageSelectEvent(int languageIndex)
        {
            //加载语言
            SaveLanguageSelectEvent(languageIndex); //保存语言类型............................................2
            LanguageListEvent(GetLanguageListEvent(),languageIndex);  //UIText............................. 3
            //加载机型 
            int index = GetMachineIndexEvent();
            MachineTypedEvent(GetMachineListEvent(), index);  //UI机型指示
        }

        /// <summary>
        /// Asks Module for the selected group's full .exe path and launches it, returning true once
        /// WinExec has been called.
        /// </summary>
        bool StartForm_StartEvent()
        {
            bool suc = false;
            string name = GetStartMachineNameEvent();
            // The program reads its files from the working directory, which it inherits: its own folder.
            Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(name);
            WinExec(name, 1);
            suc = true;
            return suc;
        }

        /// <summary>
        /// Module stores the named machine's group and position in Setting.ini; nothing is pushed
        /// to the UI here.
        /// </summary>
        void StartForm_SelectTypedEvent(string name)
        {
            SelsectMachineTypedEvent(name);
        }

        void StartForm_AddMachineEvent()
        {
        }

        void StartForm_ModuleTestEvent(bool check)
        {
            moduleTest = check;
        }

        void Start(object Typed)
        {
        }

        public delegate void LoadSuccess(bool flag);
        public static event LoadSuccess LoadSuccessEvent;

        public delegate void LanguageList(List<string> LanguageList,int languageIndex);//0
        public static event LanguageList LanguageListEvent;
       
        public delegate void UpdataForm();//0
        public static event UpdataForm UpdataFormEvent;

        public delegate void MachineTyped(List<string> MachineName,int index);//1
        public static event MachineTyped MachineTypedEvent;

        /// <summary>
        /// A multicast delegate returns the result of its last handler, so with several subscribers
        /// only the last one's value reaches the caller.
        /// </summary>
        public delegate int GetMachineTyped();
        public static event GetMachineTyped GetMachineTypedEvent;

        public delegate void SelsectMachineTyped(string name);//2
        public static event SelsectMachineTyped SelsectMachineTypedEvent;

        public delegate List<string> GetMachineList();//3
        public static event GetMachineList GetMachineListEvent;

        public delegate int GetMachineIndex();//4
        public static event GetMachineIndex GetMachineIndexEvent;

        public delegate List<string> GetLanguageList();//5
        public static event GetLanguageList GetLanguageListEvent;

        public delegate int GetLanguage();//6
        public static event GetLanguage GetLanguageIndexEvent;

        public delegate string GetStartMachineName();//7
        public static event GetStartMachineName GetStartMachineNameEvent;

        public delegate void SaveLanguageSelect(int languageIndex);//8
        public static event SaveLanguageSelect SaveLanguageSelectEvent;

    }

}
