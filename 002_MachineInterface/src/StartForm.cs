using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MachineInterface.Control;

namespace MachineInterface
{
    /// <summary>
    /// The launcher's window: the machine list and the language list that ControlLevel pushes, and
    /// the buttons whose static events ControlLevel handles.
    /// </summary>
    public partial class StartForm : Form
    {
        ControlLevel controlLevel;
        /// <summary>
        /// Set while the lists are refilled, so that their selection is not taken for the user's:
        /// a language choice pushes the language list again, which would choose again.
        /// </summary>
        bool refilling = false;

        public StartForm()
        {
            InitializeComponent();

            // The ControlLevel constructor already raises the list events.
            ControlLevel.MachineTypedEvent += new ControlLevel.MachineTyped(ControlLevel_MachineTypedEvent);
            ControlLevel.LanguageListEvent += new ControlLevel.LanguageList(ControlLevel_LanguageListEvent);
            ControlLevel.UpdataFormEvent += new ControlLevel.UpdataForm(ControlLevel_UpdataFormEvent);
            controlLevel = new ControlLevel();
        }

        void ControlLevel_MachineTypedEvent(List<string> MachineName, int index)
        {
            refilling = true;
            listBoxMachine.Items.Clear();
            listBoxMachine.Items.AddRange(MachineName.ToArray());
            listBoxMachine.SelectedIndex = index;
            refilling = false;
        }

        void ControlLevel_LanguageListEvent(List<string> LanguageList, int languageIndex)
        {
            refilling = true;
            comboBoxLanguage.Items.Clear();
            comboBoxLanguage.Items.AddRange(LanguageList.ToArray());
            comboBoxLanguage.SelectedIndex = languageIndex;
            refilling = false;
        }

        /// <summary>
        /// The captions are fixed: no caption text comes from the data files, only the two lists,
        /// which ControlLevel pushes right after this.
        /// </summary>
        void ControlLevel_UpdataFormEvent()
        {
        }

        void listBoxMachine_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!refilling && listBoxMachine.SelectedIndex >= 0)
            {
                SelectTypedEvent((string)listBoxMachine.SelectedItem);
            }
        }

        void comboBoxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!refilling && comboBoxLanguage.SelectedIndex >= 0)
            {
                LanguageSelectEvent(comboBoxLanguage.SelectedIndex);
            }
        }

        /// <summary>
        /// The launcher's work is done once the program has started.
        /// </summary>
        void buttonStart_Click(object sender, EventArgs e)
        {
            if (StartEvent())
            {
                Close();
            }
        }

        void checkBoxModuleTest_CheckedChanged(object sender, EventArgs e)
        {
            ModuleTestEvent(checkBoxModuleTest.Checked);
        }

        void buttonAddMachine_Click(object sender, EventArgs e)
        {
            AddMachineEvent();
        }

        public delegate bool Start();
        public static event Start StartEvent;

        public delegate void ModuleTest(bool check);
        public static event ModuleTest ModuleTestEvent;

        public delegate void AddMachine();
        public static event AddMachine AddMachineEvent;

        public delegate void SelectTyped(string name);
        public static event SelectTyped SelectTypedEvent;

        public delegate void LanguageSelect(int languageIndex);
        public static event LanguageSelect LanguageSelectEvent;
    }
}
