/*
 * Answers ControlLevel's static request events by reading and writing Setting.ini in the
 * application folder, along with Machine.xml and Language.xml. In each XML file the code takes the
 * document's second child node, then that node's first child, whose children are one node per
 * language. The node whose name matches the Language key in Setting.ini is used. Under a language
 * in Machine.xml, each child is a machine group and each grandchild is a machine. The selection is
 * stored as two indexes: MachineTyped for the group and MachineName for the machine. Each handler
 * reopens and reparses its file on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using MachineInterface.Control;
using Config;


namespace MachineInterface.Source.Module
{
    public class Module
    {
        /// <summary>
        /// Raised after a language is saved so that the UI can refresh; invoking it with no handler
        /// throws.
        /// </summary>
        public delegate void UpdataString();//0
        public static event UpdataString UpdataStringEvent;

        /// <summary>
        /// Adds this instance's handlers to ControlLevel's static events, so it must exist before
        /// those events are raised; each further instance adds another set.
        /// </summary>
        public Module()
        {
            ControlLevel.SelsectMachineTypedEvent += new ControlLevel.SelsectMachineTyped(ControlLevel_SelsectMachineTypedEvent);
            ControlLevel.GetMachineListEvent += new ControlLevel.GetMachineList(ControlLevel_GetMachineListEvent);
            ControlLevel.GetStartMachineNameEvent += new ControlLevel.GetStartMachineName(ControlLevel_GetStartMachineNameEvent);
            ControlLevel.GetLanguageListEvent += new ControlLevel.GetLanguageList(ControlLevel_GetLanguageListEvent);
            ControlLevel.SaveLanguageSelectEvent += new ControlLevel.SaveLanguageSelect(ControlLevel_SaveLanguageSelectEvent);
            ControlLevel.GetLanguageIndexEvent += new ControlLevel.GetLanguage(ControlLevel_GetLanguageIndexEvent);
            ControlLevel.GetMachineIndexEvent += new ControlLevel.GetMachineIndex(ControlLevel_GetMachineIndexEvent);
        }


        /// <summary>
        /// Flattens every machine under the current language, group by group, and returns the flat
        /// position of the machine at [MachineTyped][MachineName]. For example, groups of 3 and 2
        /// machines with both indexes at 1 give the second machine of the second group, at flat
        /// index 3 + 1 = 4.
        /// </summary>
        int ControlLevel_GetMachineIndexEvent()
        {
            string StartMachine = "";
            List<string> machineNames = new List<string>();

            string startPath = Application.StartupPath;
            IniConfig languageConfig = new IniConfig(startPath + "\\Setting.ini");
            // int.Parse throws if either stored value is not an integer.
            int index = int.Parse(languageConfig.IniReadValue("Setting", "MachineTyped"));   //获取Machine下标
            int index1 = int.Parse(languageConfig.IniReadValue("Setting", "MachineName"));   //获取Machine下标
            string Langu = languageConfig.IniReadValue("Setting", "Language");      //获取语言后缀


            XmlDocument doc = new XmlDocument();
            // FileMode.Open throws if the file is absent, and ReadWrite access needs write
            // permission even though the file is only read.
            FileStream fl = new FileStream(startPath + "\\Machine.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fl);

            XmlNodeList nodeList = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes;
            foreach (XmlNode myNode in nodeList)
            {
                if (myNode.Name == Langu)
                {
                    foreach (XmlNode parent in myNode.ChildNodes)
                    {
                        foreach (XmlNode sub in parent.ChildNodes)
                        {
                            machineNames.Add(sub.Name);
                        }
                    }
                
                    // Item returns null for an index past the end, so indexes that no longer fit
                    // the file make this line throw NullReferenceException.
                    StartMachine = myNode.ChildNodes.Item(index).ChildNodes.Item(index1).Name;
                    
                }
            }
            fl.Close();

            // IndexOf returns the first match, so a name repeated in an earlier group gives that
            // earlier position. If no language node matches, StartMachine stays empty and the
            // result is -1.
            int returnIndex = machineNames.IndexOf(StartMachine);

            return returnIndex;
        }

        /// <summary>
        /// Returns the position of the current language among the language nodes; the last match
        /// wins, and 0 is returned when none matches.
        /// </summary>
        int ControlLevel_GetLanguageIndexEvent()
        {
            string startPath = Application.StartupPath;
            int index = 0;
            string Langu = "";
            IniConfig languageConfig = new IniConfig(startPath + "\\Setting.ini");
            Langu = languageConfig.IniReadValue("Setting", "language");

            XmlDocument doc = new XmlDocument();
            FileStream fl = new FileStream(startPath + "\\Language.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fl);

            XmlNodeList nodeList = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes;

            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).Name == Langu)
                {
                    index = i;
                }
            }

            fl.Close();
            return index;
        }

        /// <summary>
        /// Turns a list position back into a language node name and stores it as Language in
        /// Setting.ini. An index past the last language node makes Item return null, and the Name
        /// access then throws.
        /// </summary>
        void ControlLevel_SaveLanguageSelectEvent(int languageIndex)
        {
            string startPath = Application.StartupPath;
            XmlDocument doc = new XmlDocument();
            FileStream fl = new FileStream(startPath + "\\Language.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fl);
            string s = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes.Item(languageIndex).Name;
            fl.Close();

            IniConfig languageConfig = new IniConfig(startPath + "\\Setting.ini");
            languageConfig.InitWriteValue("Setting", "Language", s);

            // Raised only after the write, so handlers that reread Setting.ini see the new
            // language.
            UpdataStringEvent();
        }

        /// <summary>
        /// Returns the child names of the current language's node in Language.xml, or an empty list
        /// if no node matches. The language index counts language nodes, so the two line up only if
        /// each language's children follow the order of those nodes.
        /// </summary>
        List<string> ControlLevel_GetLanguageListEvent()   //set language
        {
            List<string> LanguageList = new List<string>();
            XmlDocument doc = new XmlDocument();
            string startPath = Application.StartupPath;

            IniConfig languageConfig = new IniConfig(startPath + "\\Setting.ini");
            string Langu = languageConfig.IniReadValue("Setting", "Language");

            FileStream fl = new FileStream(startPath + "\\Language.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fl);

            XmlNodeList nodeList = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes;

            foreach (XmlNode myNode in nodeList)
            {
                if (myNode.Name == Langu)
                {
                    foreach (XmlNode sub in myNode.ChildNodes)
                    {
                        LanguageList.Add(sub.Name);
                    }
                }
            }
            fl.Close();

            return LanguageList;
        }

        /// <summary>
        /// Returns every machine name under the current language in document order, one group after
        /// another. This is the same flattening the index lookup uses, so its result indexes into
        /// this list.
        /// </summary>
        List<string> ControlLevel_GetMachineListEvent() //set machine
        {
            List<string> MachineList = new List<string>();
            XmlDocument doc = new XmlDocument();
            string startPath = Application.StartupPath;

            IniConfig languageConfig = new IniConfig(startPath + "\\Setting.ini");
            string Langu = languageConfig.IniReadValue("Setting", "Language");

            FileStream fl = new FileStream(startPath + "\\Machine.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fl);

            XmlNodeList machineNodeList = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes;

            foreach (XmlNode machineNode in machineNodeList)
            {
                if (machineNode.Name == Langu)
                {
                    foreach (XmlNode myNode in machineNode.ChildNodes)
                    {
                        foreach (XmlNode sub in myNode.ChildNodes)
                        {
                            MachineList.Add(sub.Name);
                        }
                    }
                }
            }
            fl.Close();

            return MachineList;
        }

        /// <summary>
        /// Stores the group index of name as MachineTyped and its position within that group as
        /// MachineName. The break leaves only the inner loop, so a later group holding the same
        /// name overwrites the indexes. If nothing matches, Setting.ini is left unchanged.
        /// </summary>
        void ControlLevel_SelsectMachineTypedEvent(string name)
        {
            XmlDocument doc = new XmlDocument();
            string startPath = Application.StartupPath;
 
            IniConfig languageConfig = new IniConfig(startPath + "\\Setting.ini");
            string Langu = languageConfig.IniReadValue("Setting", "Language");

            FileStream fl = new FileStream(startPath + "\\Machine.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fl);

            XmlNodeList nodeList = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes;
            int index = 0;
            foreach (XmlNode myNodes in nodeList)
            {
                if (myNodes.Name == Langu)
                {
                    for (int i = 0; i < myNodes.ChildNodes.Count; i++)
                    {
                        for (int j = 0; j < myNodes.ChildNodes.Item(i).ChildNodes.Count; j++)
                        {
                            if (name == myNodes.ChildNodes.Item(i).ChildNodes.Item(j).Name)
                            {
                                languageConfig.InitWriteValue("Setting", "MachineTyped", i.ToString());
                                languageConfig.InitWriteValue("Setting", "MachineName", j.ToString());
                                break;
                            }
                        }
                    }
                    index++;
                }
            }

            fl.Close();
        }


        /// <summary>
        /// Builds the path from the group chosen by MachineTyped alone: a group node named Grp
        /// yields the startup folder + \Grp\Grp.exe. If no language node matches, the startup
        /// folder itself is returned.
        /// </summary>
        string ControlLevel_GetStartMachineNameEvent()
        {
            XmlDocument doc = new XmlDocument();
            string startPath = Application.StartupPath;

            IniConfig languageConfig = new IniConfig(startPath + "\\Setting.ini");

            string index = languageConfig.IniReadValue("Setting", "MachineTyped");
            int ActiveMachine = int.Parse(index);
            string Langu = languageConfig.IniReadValue("Setting", "Language");

            FileStream fl = new FileStream(startPath + "\\Machine.xml", FileMode.Open, FileAccess.ReadWrite);
            doc.Load(fl);

            XmlNodeList nodeList = doc.ChildNodes.Item(1).ChildNodes.Item(0).ChildNodes;

            foreach (XmlNode myNode in nodeList)
            {
                if (myNode.Name == Langu)
                {
                    startPath = startPath + "\\" + myNode.ChildNodes.Item(ActiveMachine).Name
                     + "\\" + myNode.ChildNodes.Item(ActiveMachine).Name + ".exe";
                    break;
                }
            }
            fl.Close();
            return startPath;
        }
    }
}
