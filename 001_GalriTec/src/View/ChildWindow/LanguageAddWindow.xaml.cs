/*
 * Adds a new display language to the application. On opening, it builds two sets of controls: a
 * label and name box for each existing language, from the App language lists, and a label and
 * import button for each machine model listed in BasicInit.ini. Each import button loads XML or
 * Excel files into that model's DataSet list, which is kept in step with a list of the file paths.
 * The start button does the rest in order: it checks the loaded file names against the imported
 * XAML's ParamInfoPathLang value, installs the XAML, adds the new language's name key to every
 * existing language file, writes the model config files and help file, and offers a restart. A
 * separate button exports the current language dictionary to a chosen folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;
using GalriTec.InitConfiguration.FileHandle;
using ZENRETIXWindow.Controls;
using XmlOperation = GalriTec.InitConfiguration.FileHandle.XmlOperation;

namespace GalriTec.View.ChildWindow
{
	public partial class LanguageAddWindow : BlueWindow
	{
		/// <summary>
		/// Set only when OpenFileBtn_Click accepts a path, and reset to empty when it rejects one;
		/// the import step refuses to run while it is empty.
		/// </summary>
		private string importFilePath = "";

		/// <summary>
		/// The imported language file is placed here as the entered code plus ".xaml".
		/// </summary>
		private string languageRootPath = Environment.CurrentDirectory+"\\Init\\LanguageInit\\";

		/// <summary>
		/// languageCodeList and languagePathList are read together by index: entry k of one belongs
		/// to entry k of the other.
		/// </summary>
		private List<string> languageCodeList;

		private List<string> languagePathList;

		/// <summary>
		/// One slot per existing language, indexed like languageCodeList and filled when a name box
		/// loses focus; import will not start while any slot is null or empty.
		/// </summary>
		private string[] langNameArray;

		//返回的所有机型代号
		private List<string> machineCodeList;

		/// <summary>
		/// Allowed first segments for config file names of the form Prefix_MachineCode_Folder.
		/// </summary>
		private string[] saveNameArray = new string[]
		{
			"ParameterConfig",
			"MonitorConfig",
			"ScopeConfig",
			"WarnConfig",
			"WarnInformation",
			"BasicConfig"
		};

		/// <summary>
		/// The outer index follows machineCodeList; each inner list holds the DataSets loaded for
		/// that model, at the same positions as in systemInitFilePathList.
		/// </summary>
		private List<List<DataSet>> systemInitFileList = new List<List<DataSet>>();

		private List<List<string>> systemInitFilePathList = new List<List<string>>();

		public LanguageAddWindow()
		{
			this.InitializeComponent();
			// The lists must be set before LanguageWindowInit, which sizes langNameArray from
			// them.
			this.languageCodeList = App.LanguageCodeList;
			this.languagePathList = App.LanguagePathList;
			this.LanguageWindowInit();
		}

		private void LanguageWindowInit()
		{
			// For example, codes {"zh","en"} give two slots and two label and box pairs.
			this.langNameArray = new string[this.languageCodeList.Count];
			for (int i = 0; i < this.languageCodeList.Count; i++)
			{
				TextBlock langLabel = new TextBlock
				{
					Text = (string)TryFindResource(this.languageCodeList[i] + "Lang"),
					Margin = new Thickness(0.0, 0.0, 5.0, 0.0),
					VerticalAlignment = VerticalAlignment.Center
				};
				// Tag carries the language code so langNameTBox_LostFocus can find this box's
				// slot.
				TextBox textBox = new TextBox
				{
					MinWidth = 80.0,
					Tag = this.languageCodeList[i],
					Margin = new Thickness(0.0, 0.0, 30.0, 3.0)
				};
				textBox.LostFocus += this.langNameTBox_LostFocus;
				this.fileWp.Children.Add(langLabel);
				this.fileWp.Children.Add(textBox);
			}
			GalriTec.InitConfiguration.FileHandle.IniFileOperatoin iniFileOperatoin = new GalriTec.InitConfiguration.FileHandle.IniFileOperatoin(Environment.CurrentDirectory + "\\Init\\Config\\BasicInit.ini");
			//获取所有机型代码列表
			this.machineCodeList = iniFileOperatoin.GetUnKnowStringValueList("AllMachineModel", "MachineModel");
			//BasicInit.ini文件的预生成区域,设置机型和导入按钮.
			for (int j = 0; j < this.machineCodeList.Count; j++)
			{
				TextBlock textBlock = new TextBlock();
				textBlock.Text = (string)this.TryFindResource("Machine" + this.machineCodeList[j]);
				textBlock.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
				Button button = new Button();
				button.Content = (string)this.TryFindResource("ImportFileLang");
				button.Click += this.fileImportBtn_Click;
				button.Tag = this.machineCodeList[j];
				button.Style = (Style)this.TryFindResource("newBlueBtnStyle");
				button.Margin = new Thickness(0.0, 0.0, 20.0, 0.0);
				this.maCodeWp.Children.Add(textBlock);
				this.maCodeWp.Children.Add(button);
				// One empty DataSet list and one empty path list are added per model, so the outer
				// indexes line up with machineCodeList.
				List<DataSet> machineFiles = new List<DataSet>();
				this.systemInitFileList.Add(machineFiles);
				List<string> machineFilePaths = new List<string>();
				this.systemInitFilePathList.Add(machineFilePaths);
			}
		}

		private void langNameTBox_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			// The Tag codes come from languageCodeList itself, so the lookup finds the slot that
			// belongs to this box.
			int index = this.languageCodeList.IndexOf(textBox.Tag.ToString());
			this.langNameArray[index] = textBox.Text;
		}

		private void OpenFileBtn_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
			string str = this.FindResource("LanguageSetLang") as string;
			openFileDialog.Title = str;
			string filePath = "";
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				filePath = openFileDialog.FileName;
				// This is only a substring test, so any path containing ".xaml" is accepted.
				if (filePath.Contains(".xaml"))
				{
					this.fileDesTBox.ToolTip = filePath;
					this.filePathTBox.Text = filePath;
					this.importFilePath = filePath;
				}
				else
				{
					this.importFilePath = "";
					ViewHandler viewHandler = new ViewHandler();
					viewHandler.WarningWindowOpen("ImportXamlWarnLang");
				}
			}
		}

		private void outBtn_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				string path = folderBrowserDialog.SelectedPath;
				string languageCode = App.LanguageCode;
				// The position of the current language code selects its file path from the
				// parallel list.
				int index = this.languageCodeList.IndexOf(languageCode);
				ResourceDictionary resourceDictionary = new ResourceDictionary
				{
					Source = new Uri(this.languagePathList[index], UriKind.Absolute)
				};
				// The name is the code plus day, 12-hour hour and minute; for example, "en" at
				// 15:07 on the 5th gives "en050307.xaml".
				path = path + "\\" + languageCode + DateTime.Now.ToString("ddhhmm") + ".xaml";
				XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
				xmlWriterSettings.Indent = true;
				XmlWriter writer = XmlWriter.Create(path, xmlWriterSettings);
				XamlWriter.Save(resourceDictionary, writer);
				xmlWriterSettings.CloseOutput = true;
				writer.Close();
				ViewHandler viewHandler = new ViewHandler();
				string text = (string)TryFindResource("LangOutSuccLang") + "\n" + path;
				viewHandler.FullReminderWindow(text);
			}
		}

		private void StartImportBtn_Click(object sender, RoutedEventArgs e)
		{
			ViewHandler viewHandler = new ViewHandler();
			// Set only after a language file has been rewritten. If it is true, the user is asked
			// about a restart; if it is false, including when an exception is swallowed, the
			// failure warning is shown instead.
			bool languageFilesRewritten = false;
			// Stays empty if the imported XAML has no ParamInfoPathLang key; it is then both the
			// expected third name segment and the target folder name.
			string serverPaht = "";
			try
			{
				//关键字对应语言类型不为空,导入文件不为空,语言名称不为空,指向的文件存在
				if (langCodeTBox.Text != "" && desPathTBox.Text != "" && importFilePath != "" && !langNameArray.Any(string.IsNullOrEmpty) && File.Exists(filePathTBox.Text))
				{
					ResourceDictionary resourceDictionary = new ResourceDictionary
					{
						Source = new Uri(filePathTBox.Text, UriKind.Absolute)
					};
					//获取导入文件中预存的参数目录文件夹.
					if (resourceDictionary.Contains("ParamInfoPathLang"))
					{
						serverPaht = (string)resourceDictionary["ParamInfoPathLang"];
					}
					// Every loaded file name must have exactly three parts; for model "A1" and
					// folder "V2", "WarnConfig_A1_V2.xml" passes. A model with no loaded files has
					// nothing to check and is accepted.
					bool fileNamesMatch = true;
					for (int i = 0; i < this.systemInitFilePathList.Count; i++)
					{
						string machineCode = this.machineCodeList[i];
						for (int j = 0; j < this.systemInitFilePathList[i].Count; j++)
						{
							if (this.systemInitFilePathList[i][j] != "")
							{
								string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(this.systemInitFilePathList[i][j]);
								string[] nameParts = fileNameWithoutExtension.Split('_');
								if (nameParts.Length == 3 && this.saveNameArray.Contains(nameParts[0]) && nameParts[1] == machineCode && nameParts[2] == serverPaht)
								{
									continue;
								}
								fileNamesMatch = false;
								break;
							}
							else
							{
								fileNamesMatch = false;
								break;
							}
						}
						if (!fileNamesMatch)
						{
							break;
						}
					}
					// On a mismatch this returns early, so neither the restart prompt nor the
					// failure warning below appears.
					if (!fileNamesMatch)
					{
						viewHandler.WarningWindowOpen("NewConfigFileFailedLang");
						return;
					}
					else
					{
						// If the file name differs from the entered code, the file is moved and no
						// longer exists at its source. Otherwise it is copied without overwrite,
						// so an existing target throws, the exception is swallowed, and nothing
						// further is written.
						string importFileName = System.IO.Path.GetFileNameWithoutExtension(filePathTBox.Text);
						if (importFileName != langCodeTBox.Text)
						{
							File.Move(filePathTBox.Text, this.languageRootPath + langCodeTBox.Text + ".xaml");
						}
						else
						{
							File.Copy(filePathTBox.Text, Environment.CurrentDirectory + "\\Init\\LanguageInit\\" + langCodeTBox.Text + ".xaml", false);
						}
						// Each existing language file is reloaded and given the key code+"Lang"
						// with the name typed for that language, unless the key is already there.
						// It is then saved back over its own path; LanguageWindowInit reads this
						// key for its labels.
						for (int k = 0; k < this.languageCodeList.Count; k++)
						{
							ResourceDictionary languageDictionary = new ResourceDictionary
							{
								Source = new Uri(this.languagePathList[k], UriKind.Absolute)
							};
							if (!languageDictionary.Contains(langCodeTBox.Text + "Lang"))
							{
								languageDictionary.Add(langCodeTBox.Text + "Lang", langNameArray[k]);
							}
							XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
							xmlWriterSettings.Indent = true;
							XmlWriter writer = XmlWriter.Create(this.languagePathList[k], xmlWriterSettings);
							XamlWriter.Save(languageDictionary, writer);
							xmlWriterSettings.CloseOutput = true;
							writer.Close();
							languageFilesRewritten = true;
						}
						XmlOperation xmlOperation = new XmlOperation();
						for (int k = 0; k < this.systemInitFilePathList.Count; k++)
						{
							string machineCode = this.machineCodeList[k];
							for (int l = 0; l < this.systemInitFilePathList[k].Count; l++)
							{
								string fileName = System.IO.Path.GetFileName(this.systemInitFilePathList[k][l]);
								// Each model's files go to File\_<model>\<folder>\ under their
								// original names and are written as XML through
								// XmlWriteForDataSet2, even when they were read from Excel.
								string machineFolder = Environment.CurrentDirectory + "\\File\\_" + machineCode + "\\" + serverPaht + "\\";
								Directory.CreateDirectory(machineFolder);
								xmlOperation.XmlWriteForDataSet2(this.systemInitFileList[k][l], machineCode, machineFolder + fileName);
							}
							//尝试添加帮助文件.
							string helpFolder = Environment.CurrentDirectory + string.Format("\\Help\\{0}\\", serverPaht);
							Directory.CreateDirectory(helpFolder);
							if (File.Exists(this.desPathTBox.Text))
							{
								string helpFileName = System.IO.Path.GetFileName(this.desPathTBox.Text);
								File.Copy(this.desPathTBox.Text, helpFolder + helpFileName, true);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			if (languageFilesRewritten)
			{
				// If the user confirms, the window closes, the application shuts down and
				// MainWindow.isRestart is set.
				bool restart = viewHandler.QuestionWindowOpen("ImportSuccessWarnLang");
				if (restart)
				{
					this.Close();
					System.Windows.Application.Current.Shutdown();
					MainWindow.isRestart = true;
				}
				else
				{
					this.Close();
				}
			}
			else
			{
				viewHandler.WarningWindowOpen("ImportFailedWarnLang");
			}
		}

		private void canelBtn_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void fileImportBtn_Click(object sender, RoutedEventArgs e)
		{
			Button button = (Button)sender;
			// The Tag is the machine code assigned in LanguageWindowInit.
			string tag = button.Tag.ToString();
			this.ImportNewFile(tag);
		}

		private void ImportNewFile(string machineCode)
		{
			bool filesLoaded = false;
			try
			{
				System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog
				{
					Multiselect = true
				};
				// The same radio button later decides whether each file is parsed as XML or as
				// Excel.
				if (this.xmlRaBtn.IsChecked.Value)
				{
					openFileDialog.Filter = "(*.xml)|*.xml";
				}
				else
				{
					openFileDialog.Filter = "(*xls, xlsx)|*.xls;*.xlsx";
				}
				if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					string summary = "";
					string[] fileNames = openFileDialog.FileNames;
					int index = this.machineCodeList.IndexOf(machineCode);
					// Earlier picks for this model are cleared first, so a new selection replaces
					// them rather than adding to them.
					this.systemInitFileList[index].Clear();
					this.systemInitFilePathList[index].Clear();
					for (int i = 0; i < fileNames.Length; i++)
					{
						System.IO.Path.GetFileNameWithoutExtension(fileNames[i]);
						XmlOperation xmlOperation = new XmlOperation();
						ExcelOperation excelOperation = new ExcelOperation();
						DataSet dataSet;
						if (this.xmlRaBtn.IsChecked.Value)
						{
							dataSet = xmlOperation.XmlReadToDataSet(fileNames[i]);
						}
						else
						{
							dataSet = excelOperation.ExcelToDataSet(fileNames[i]);
						}
						// The first file that yields null or no tables stops the loop and marks
						// failure; files accepted before it stay in the lists even though the
						// summary is cleared.
						if (dataSet != null && dataSet.Tables.Count != 0 && !fileNames.Contains(machineCode))
						{
							this.systemInitFileList[index].Add(dataSet);
							this.systemInitFilePathList[index].Add(fileNames[i]);
							filesLoaded = true;
						}
						else
						{
							filesLoaded = false;
							break;
						}
					}
					if (filesLoaded)
					{
						// The summary lists every model with all of its current paths, not just
						// the files picked now.
						for (int j = 0; j < this.systemInitFileList.Count; j++)
						{
							summary = summary + (string)this.TryFindResource("Machine" + this.machineCodeList[j]) + ":";
							summary += "\n";
							for (int k = 0; k < this.systemInitFilePathList[j].Count; k++)
							{
								summary = summary + this.systemInitFilePathList[j][k] + "\n";
							}
						}
						this.fileDesTBox.Text = summary;
					}
					else
					{
						this.fileDesTBox.Text = "";
						ViewHandler viewHandler = new ViewHandler();
						viewHandler.WarningWindowOpen("InputParaFailedLang");
					}
				}
			}
			catch (Exception)
			{
				this.fileDesTBox.Text = "";
				ViewHandler viewHandler = new ViewHandler();
				viewHandler.WarningWindowOpen("InputParaFailedLang");
			}
		}

		private void importDesBtn_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
			string str = this.FindResource("LanguageSetLang") as string;
			openFileDialog.Title = str;
			string filePath = "";
			// The chosen path is kept only in desPathTBox; StartImportBtn_Click requires it to be
			// non-empty and copies the file only if it exists.
			openFileDialog.Filter = "(*.chm)|*.chm|(*.pdf)|*.pdf|(*.doc)|*.doc|(*.docx)|*.docx";
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				filePath = openFileDialog.FileName;
				this.desPathTBox.ToolTip = filePath;
				this.desPathTBox.Text = filePath;
			}
		}
	}
}
