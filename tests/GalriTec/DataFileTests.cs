using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using GalriTec.InitConfiguration.FileHandle;
using Xunit;

namespace Tests.GalriTec
{
    /// <summary>
    /// The data files GalriTec ships beside its exe (the build copies them here too), read with
    /// the program's own readers and checked against what its pages take from them.
    /// </summary>
    public class DataFileTests
    {
        static readonly string Root = AppDomain.CurrentDomain.BaseDirectory;

        static IniFileOperatoin Ini(string name)
        {
            string path = Path.Combine(Root, "Init", "Config", name);
            Assert.True(File.Exists(path), path);
            return new IniFileOperatoin(path);
        }

        /// <summary>ParamInfoPathLang of each language file App lists: the data folder's name.</summary>
        static List<string> LanguageFolders()
        {
            var folders = new List<string>();
            // Each file is a XAML resource dictionary keyed by x:Key. ToDictionary throws on a
            // repeated key, and two elements without x:Key count as one.
            foreach (string file in Directory.GetFiles(Path.Combine(Root, "Init", "LanguageInit"), "*.xaml"))
            {
                var doc = new XmlDocument();
                doc.Load(file);
                var keys = doc.DocumentElement.ChildNodes.OfType<XmlElement>()
                    .ToDictionary(e => e.GetAttribute("Key", "http://schemas.microsoft.com/winfx/2006/xaml"), e => e.InnerText);
                // The file's name, without .xaml, must equal its LanguageCode entry.
                Assert.Equal(Path.GetFileNameWithoutExtension(file), keys["LanguageCode"]);
                folders.Add(keys["ParamInfoPathLang"]);
            }
            // There must be exactly two languages; a third file fails here before any table is
            // read.
            Assert.Equal(2, folders.Count);
            return folders;
        }

        static DataSet Table(string model, string folder, string kind)
        {
            // For example, model 512, folder Chinese and kind ParameterConfig give
            // File/_512/Chinese/ParameterConfig_512_Chinese.xml.
            string path = Path.Combine(Root, "File", "_" + model, folder, kind + "_" + model + "_" + folder + ".xml");
            Assert.True(File.Exists(path), path);
            DataSet set = new XmlOperation().XmlReadToDataSet(path);
            Assert.True(set != null && set.Tables.Count != 0, path);
            return set;
        }

        /// <summary>A scope channel's scale rule as ch1DimenCom_SelectionChanged takes it: * / + or -
        /// and a number; anything else warns and falls back.</summary>
        static void AssertScaleRule(string rule)
        {
            // The test rule != "" guards rule[0]. The number is read in the current culture, so
            // "*1.5" fails where the decimal separator is a comma.
            Assert.True(rule != "" && "*/+-".IndexOf(rule[0]) >= 0 && double.TryParse(rule.Substring(1), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out _), rule);
        }

        [Fact]
        public void ShippedTablesHoldWhatThePagesRead()
        {
            IniFileOperatoin basic = Ini("BasicInit.ini");
            List<string> models = basic.GetUnKnowStringValueList("AllMachineModel", "MachineModel");
            List<string> multiAxis = basic.GetUnKnowStringValueList("MutiplyServoType", "Machine");
            // Order counts here: 512 must come before 516.
            Assert.Equal(new[] { "512", "516" }, models);
            Assert.Equal(new[] { "516" }, multiAxis);
            foreach (string folder in LanguageFolders())
            {
                foreach (string model in models)
                {
                    bool multi = multiAxis.Contains(model);
                    // Parameter pages: 19 fields (24 with the multi-axis register fields), the
                    // model as DataSetName, and the row filter on the authority and hidden fields.
                    DataSet parameters = Table(model, folder, "ParameterConfig");
                    Assert.Equal(model, parameters.DataSetName);
                    foreach (DataTable group in parameters.Tables)
                    {
                        Assert.Equal(multi ? 24 : 19, group.Columns.Count);
                        // Fields are taken by position, so column order in the file matters. Each
                        // group must keep at least one row visible under this filter.
                        var shown = new DataView(group) { RowFilter = group.Columns[14].ColumnName + " IN ('0', '1', '2') and " + group.Columns[16].ColumnName + " IN ('false')" };
                        Assert.True(shown.Count > 0, group.TableName);
                        foreach (DataRow row in group.Rows)
                        {
                            Assert.Contains("x", row[8].ToString());
                            // Convert.ToUInt16 with base 16 accepts a 0x prefix, so "0x0017" gives
                            // 23. A decimal "23" has no x and fails above.
                            Convert.ToUInt16(row[8].ToString(), 16);
                            // Parsed in the invariant culture, so the files must write "." as the
                            // decimal separator.
                            Convert.ToDouble(row[9], CultureInfo.InvariantCulture);
                            Convert.ToDouble(row[10], CultureInfo.InvariantCulture);
                            Convert.ToInt16(row[13]);
                            // "false" means no list. Otherwise both fields are '#'-separated lists
                            // of equal length; "a#b#c" needs three entries in field 18.
                            if (row[17].ToString() != "false")
                                Assert.Equal(row[17].ToString().Split('#').Length, row[18].ToString().Split('#').Length);
                            if (multi)
                            {
                                // These fields are taken by name, and only multi-axis tables have
                                // them.
                                Convert.ToUInt16(row["RegisterNum"]);
                                Convert.ToBoolean(row["IsRegisterBitsPlace"]);
                                Convert.ToUInt16(row["ShifCount"]);
                            }
                        }
                    }
                    // Monitor pages: nine fields, hex address, width and sign flags, decimals.
                    DataTable monitors = Table(model, folder, "MonitorConfig").Tables[0];
                    Assert.True(monitors.Columns.Count >= 9);
                    foreach (DataRow row in monitors.Rows)
                    {
                        Convert.ToUInt16(row[4].ToString(), 16);
                        Convert.ToBoolean(row[6]);
                        Convert.ToInt16(row[7]);
                        Convert.ToBoolean(row[8]);
                    }
                    // Oscilloscope: every row selectable (the page indexes rows by name order),
                    // byte channel codes, the fields it takes by name, and a scale rule that
                    // turns the raw value into one with the row's decimals.
                    DataTable scope = Table(model, folder, "ScopeConfig").Tables[0];
                    foreach (DataRow row in scope.Rows)
                    {
                        Assert.True(Convert.ToBoolean(row[6]));
                        Convert.ToByte(row[4]);
                        Convert.ToDouble(row[7], CultureInfo.InvariantCulture);
                        int decimals = Convert.ToInt32(row["DeciamlPlace"]);
                        AssertScaleRule(row[5].ToString());
                        // 0 decimals must give "*1", 1 must give "/10", and 2 must give "/100".
                        Assert.Equal(decimals == 0 ? "*1" : "/" + Math.Pow(10, decimals), row[5].ToString());
                        Convert.ToBoolean(row["isNegative"]);
                        Convert.ToBoolean(row["IsIOTrigger"]);
                    }
                    // Filtering on all names must return every row. A name with a single quote
                    // breaks the expression and throws.
                    Assert.Equal(scope.Rows.Count, scope.Select("ParameterName IN ('" + string.Join("', '", scope.Rows.Cast<DataRow>().Select(r => r[1])) + "')").Length);
                    // Alarms: bit0..bit15, one row per status word read, each code described.
                    DataTable words = Table(model, folder, "WarnConfig").Tables[0];
                    // The columns must be exactly bit0 to bit15, in that order.
                    Assert.Equal(Enumerable.Range(0, 16).Select(i => "bit" + i), words.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                    Assert.Equal(multi ? 9 : 7, words.Rows.Count);
                    DataTable info = Table(model, folder, "WarnInformation").Tables[0];
                    Assert.True(info.Columns.Count >= 5);
                    var codes = info.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
                    Assert.Equal(codes.Count, codes.Distinct().Count());
                    foreach (DataRow row in words.Rows)
                        foreach (object code in row.ItemArray.Where(c => c.ToString() != ""))
                            Assert.Contains(code.ToString(), codes);
                    if (multi)
                    {
                        DataTable lamps = Table(model, folder, "MachineStautsSlider").Tables[0];
                        foreach (DataRow row in lamps.Rows)
                        {
                            Convert.ToUInt16(row["Address"].ToString(), 16);
                            Convert.ToUInt16(row["RigisterBits"].ToString(), 16);
                            Assert.NotEqual("", row["Value1Color"].ToString());
                            Assert.NotEqual("", row["Value0Color"].ToString());
                        }
                    }
                }
            }
        }

        [Fact]
        public void ShippedIniFilesHoldWhatTheProgramReads()
        {
            IniFileOperatoin basic = Ini("BasicInit.ini");
            foreach (string key in new[] { "DefaultWriteSleep", "CheckedWriteSleep", "CheckedWriteNum" })
                Convert.ToInt32(basic.ReadValueIniFile("ParameterConfig", key));
            foreach (string key in new[] { "PortReadTimeout", "MaxFailedCount", "OnlineTestTimeout" })
                Convert.ToInt32(basic.ReadValueIniFile("ConnectSystemConfig", key));
            Convert.ToBoolean(basic.ReadValueIniFile("DebugMode", "ParamWriteLog"));
            Convert.ToBoolean(basic.ReadValueIniFile("DebugMode", "MutiPlyAxisFuntion"));
            // Start-up levels stay at the first one; the higher ones sit behind the password.
            Assert.Equal("1", basic.ReadValueIniFile("AuthorityInit", "AuthorityLevel"));
            Assert.Equal("1", basic.ReadValueIniFile("AuthorityInit", "MutiAxisAuthorityLevel"));
            // Count runs the lazy Select, so every entry must parse as a decimal ushort, and there
            // must be exactly eight.
            Assert.Equal(8, basic.GetUnKnowStringValueList("HistoryAlarmAddress512", "hisAddress").Select(a => Convert.ToUInt16(a)).Count());
            Assert.NotEqual("", basic.ReadValueIniFile("AboutConfig", "VersionNum"));

            IniFileOperatoin scope = Ini("ScopeInit.ini");
            // ReadPointNum must be a multiple of 5: 1000 passes, 1002 fails.
            Assert.Equal(0, Convert.ToInt32(scope.ReadValueIniFile("BasicConfig", "ReadPointNum")) % 5);
            foreach (string key in new[] { "TriChSelect", "TriCoSelect", "TriLevelSelect", "TriPreSelect" })
                Convert.ToDouble(scope.ReadValueIniFile("TriggerModeDefault", key), CultureInfo.InvariantCulture);
            List<string> scaleRules = scope.GetUnKnowStringValueList("AllDimension", "dimension");
            Assert.NotEmpty(scaleRules);
            scaleRules.ForEach(AssertScaleRule);
            List<string> rates = scope.GetUnKnowStringValueList("SamFrequencyConfig", "SamFrequency");
            List<string> codes = scope.GetUnKnowStringValueList("SamFrequencyModBus", "FreModBusValue");
            Assert.NotEmpty(rates);
            // Rates and their Modbus codes pair by index, so both lists must be the same length.
            Assert.Equal(rates.Count, codes.Count);
            codes.ForEach(c => Convert.ToUInt16(c));
            // The point-mode default period (15) must be one the period list offers.
            Assert.Contains("15", scope.GetUnKnowStringValueList("SamPeriodConfig", "SamPeriod"));
            Assert.True(scope.GetUnKnowStringValueList("ModeQuickTemp", "NameCh").Count >= 12);
            // Each quick channel set names, by part of the name, a signal of every language's
            // table; channels 3 and 4 take only 16-bit signals.
            foreach (string model in new[] { "512", "516" })
                foreach (string folder in LanguageFolders())
                {
                    DataTable table = Table(model, folder, "ScopeConfig").Tables[0];
                    for (int set = 0; set < 3; set++)
                        for (int channel = 0; channel < 4; channel++)
                        {
                            // Keys run from "0NameCh0" to "2NameCh3" in section "512ModeQuick" or
                            // "516ModeQuick".
                            string part = scope.ReadValueIniFile(model + "ModeQuick", set + "NameCh" + channel);
                            Assert.NotEqual("", part);
                            // The first row whose name contains the part is taken, so a part found
                            // in several names matches the earliest row.
                            DataRow signal = table.Rows.Cast<DataRow>().FirstOrDefault(r => r[1].ToString().Contains(part));
                            Assert.NotNull(signal);
                            if (channel >= 2)
                                Assert.NotEqual("32", signal[2].ToString());
                        }
                }
        }

        [Fact]
        public void SavedParameterFileReadsBackWithItsGroupsAndRows()
        {
            DataSet shipped = Table("516", "Chinese", "ParameterConfig");
            string path = Path.Combine(Path.GetTempPath(), "GalriTecParameters" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // The writer takes its path from XmlPath, while the reader takes it as an
                // argument.
                XmlOperation writer = new XmlOperation { XmlPath = path };
                Assert.True(writer.XmlWriteForDataSet(shipped, "516"));
                DataSet read = new XmlOperation().XmlReadToDataSet(path);
                Assert.Equal("516", read.DataSetName);
                Assert.Equal(shipped.Tables.Cast<DataTable>().Select(t => t.TableName), read.Tables.Cast<DataTable>().Select(t => t.TableName));
                for (int i = 0; i < shipped.Tables.Count; i++)
                {
                    Assert.Equal(shipped.Tables[i].Columns.Cast<DataColumn>().Select(c => c.ColumnName), read.Tables[i].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                    // Every cell of every row, in order, must survive the round trip.
                    Assert.Equal(shipped.Tables[i].Rows.Cast<DataRow>().SelectMany(r => r.ItemArray), read.Tables[i].Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FileLeftBrokenCanBeSavedAgainAfterAFailedRead()
        {
            string path = Path.Combine(Path.GetTempPath(), "GalriTecBroken" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                File.WriteAllText(path, "<SystemConfig><G>");
                // Reading the truncated file must not throw and must leave the file free; a handle
                // left open would make the write below throw IOException.
                new XmlOperation().XmlReadToDataSet(path);
                File.WriteAllText(path, "<SystemConfig Machine=\"512\"><G><r><a>1</a></r></G></SystemConfig>");
                // DataSetName comes from the root's Machine attribute, not from its element name.
                Assert.Equal("512", new XmlOperation().XmlReadToDataSet(path).DataSetName);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void WorkbookWithAnEmptySheetKeepsItsOtherSheets()
        {
            // As Excel saves a workbook: the data on one sheet, another sheet left blank.
            string path = Path.Combine(Path.GetTempPath(), "GalriTecSheets" + Guid.NewGuid().ToString("N") + ".xls");
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            var sheet = book.CreateSheet("Group");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("Name");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("P0");
            // This sheet has no rows, and the reader must leave it out.
            book.CreateSheet("Blank");
            try
            {
                using (var file = File.Create(path))
                {
                    book.Write(file);
                }
                DataSet read = new ExcelOperation().ExcelToDataSet(path);
                Assert.Equal(new[] { "Group" }, read.Tables.Cast<DataTable>().Select(t => t.TableName));
                // Row 0 of the sheet is the header, so P0 is the first data row.
                Assert.Equal("P0", read.Tables[0].Rows[0]["Name"]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedWaveformOpensWithItsSamplesAndChannelNames()
        {
            // As ScopeChartControl.SaveShowData hands it over: the mode notes, "#", then one
            // channel name and one view ("YMin#Height#XMin#Width#decimals") per drawn channel.
            var x = Enumerable.Range(0, 10).Select(i => i * 0.125).ToList();
            var y = new[] { x.Select(v => 1000 * v).ToList(), x.Select(v => -2.5 * v).ToList() };
            var notes = new List<string> { "<Trigger mode> Sample rate:8000Hz", "#", "Speed feedback (SpdFb)", "Torque command (TrqRef)" };
            // One view per drawn channel: YMin -100, Height 1200, XMin 0, Width 1.25, 0 decimals.
            var views = new List<string> { "-100#1200#0#1.25#0", "-5#10#0#1.25#1" };
            string path = Path.Combine(Path.GetTempPath(), "GalriTecWaveform" + Guid.NewGuid().ToString("N") + ".xls");
            try
            {
                Assert.True(new ExcelOperation().ScopeDataToExcel(new List<int> { 0, 2 }, notes, x, y, path, views.ToList()));

                var readX = new List<double>();
                var readY = new List<List<double>>();
                var names = new List<string>();
                var readViews = new List<string>();
                string mode = "";
                Assert.True(new ExcelOperation().ExcelDataToChart(readX, readY, names, readViews, ref mode, path));
                // This is exact double equality, so the file must keep full precision.
                Assert.Equal(x, readX);
                Assert.Equal(y, readY);
                Assert.Equal(new[] { "Speed feedback (SpdFb)", "Torque command (TrqRef)" }, names);
                Assert.Equal(views, readViews);
                // Only the note before "#" comes back as the mode; the notes after it come back as
                // channel names.
                Assert.Equal(notes[0], mode);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
