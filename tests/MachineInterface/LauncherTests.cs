using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MachineInterface;
using MachineInterface.Control;
using Module = MachineInterface.Source.Module.Module;
using Xunit;

namespace Tests.MachineInterface
{
    public class LauncherTests
    {
        /// <summary>
        /// Module reads its files from Application.StartupPath, which Mono takes from the
        /// process's argv[0]: under the test host, the SDK's folder. Mono's embedding API sets
        /// argv, so each test points it at a folder of its own.
        /// </summary>
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// A new StartForm as at a fresh start: the events are static, so what the forms before it
        /// subscribed is cleared first.
        /// </summary>
        static StartForm Start()
        {
            foreach (Type type in new[] { typeof(StartForm), typeof(ControlLevel), typeof(Module) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
                }
            }
            StartForm form = new StartForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Runs the launcher with a copy of the shipped data files in a temporary folder that
        /// stands for the exe's folder.
        /// </summary>
        static void Launcher(Action<string, StartForm> test)
        {
            string shipped = Path.GetDirectoryName(typeof(StartForm).Assembly.Location);
            string folder = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string name in new[] { "Machine.xml", "Language.xml", "Setting.ini" })
            {
                File.Copy(Path.Combine(shipped, name), Path.Combine(folder, name));
            }
            string[] args = Environment.GetCommandLineArgs();
            string directory = Environment.CurrentDirectory;
            mono_runtime_set_main_args(1, new[] { Path.Combine(folder, "MachineInterface.exe") });
            try
            {
                WinFormsThread.Run(() =>
                {
                    using (StartForm form = Start())
                    {
                        test(folder, form);
                    }
                });
            }
            finally
            {
                mono_runtime_set_main_args(args.Length, args);
                Environment.CurrentDirectory = directory;
                Directory.Delete(folder, true);
            }
        }

        static ListBox Machines(Form form) { return (ListBox)form.Controls["listBoxMachine"]; }
        static ComboBox Languages(Form form) { return (ComboBox)form.Controls["comboBoxLanguage"]; }
        static string[] Items(System.Collections.IList items) { return items.Cast<string>().ToArray(); }

        [Fact]
        public void ChoosingAMachineStoresItsGroupAndPositionInSettingIni()
        {
            Launcher((folder, form) =>
            {
                Assert.Equal(new[] { "单轴-512", "多轴-516" }, Items(Machines(form).Items));
                Assert.Equal(0, Machines(form).SelectedIndex);
                Machines(form).SelectedIndex = 1;
                Assert.Equal(new[] { "[Setting]", "Language=Chinese", "MachineTyped=0", "MachineName=1" },
                    File.ReadAllLines(Path.Combine(folder, "Setting.ini")));
            });
        }

        [Fact]
        public void ChoosingALanguageStoresItAndShowsBothListsInIt()
        {
            Launcher((folder, form) =>
            {
                Assert.Equal(new[] { "中文", "英文" }, Items(Languages(form).Items));
                Machines(form).SelectedIndex = 1;
                Languages(form).SelectedIndex = 1;
                Assert.Contains("Language=English", File.ReadAllLines(Path.Combine(folder, "Setting.ini")));
                Assert.Equal(new[] { "Chinese", "English" }, Items(Languages(form).Items));
                Assert.Equal(1, Languages(form).SelectedIndex);
                Assert.Equal(new[] { "SingleAxis-512", "MultiAxis-516" }, Items(Machines(form).Items));
                Assert.Equal(1, Machines(form).SelectedIndex);
            });
        }

        /// <summary>
        /// Module writes the key "Language" and reads the language's index back as "language".
        /// </summary>
        [Fact]
        public void TheNextStartShowsTheLanguageChosen()
        {
            Launcher((folder, form) =>
            {
                Languages(form).SelectedIndex = 1;
                form.Close();
                using (StartForm next = Start())
                {
                    Assert.Equal("English", Languages(next).SelectedItem);
                    Assert.Equal("SingleAxis-512", Machines(next).SelectedItem);
                }
            });
        }

        [Fact]
        public void TheStartButtonStartsTheChosenGroupsProgram()
        {
            Launcher((folder, form) =>
            {
                // The group GalriTec's program, here a script that notes its path and working directory.
                string program = Path.Combine(folder, "GalriTec", "GalriTec.exe");
                string mark = Path.Combine(folder, "started");
                Directory.CreateDirectory(Path.GetDirectoryName(program));
                File.WriteAllText(program, "#!/bin/sh\necho \"$0\" \"$(pwd)\" > \"" + mark + "\"\n");
                Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();
                ((Button)form.Controls["buttonStart"]).PerformClick();
                for (int i = 0; i < 200 && !(File.Exists(mark) && new FileInfo(mark).Length > 0); i++)
                {
                    System.Threading.Thread.Sleep(50);
                }
                Assert.Equal(program + " " + Path.GetDirectoryName(program), File.ReadAllText(mark).Trim());
                Assert.True(form.IsDisposed);
            });
        }
    }
}
