using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace GalriTec.InitConfiguration.FileHandle
{
    /// <summary>
    /// Conversions between Excel workbooks, DataSets and recorded oscilloscope channels, using
    /// NPOI.
    /// </summary>
    class ExcelOperation
    {
        public string[] ColumnTitle { set => columnTitle = value; }

        private string[] columnTitle = new string[] { };

        #region 将Excel文件读入Dataset中
        /// <summary>
        /// 将Excel文件读入Dataset中
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        public DataSet ExcelToDataSet(string path)
        {
            IWorkbook NpoiWorkbook = null;
            DataSet ResultDs = new DataSet();
            int nTable;

            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // The extension decides the format: ".xls" is opened with HSSF, any other
                    // extension with XSSF.
                    if (path.ToLower().EndsWith(".xls"))
                    {
                        NpoiWorkbook = new HSSFWorkbook(fs);
                    }
                    else
                    {
                        NpoiWorkbook = new XSSFWorkbook(fs);
                    }
                }

                // The workbook is fully loaded into memory, so the file can be closed before the
                // sheets are read.
                nTable = NpoiWorkbook.NumberOfSheets;
                for (int i = 0; i < nTable; i++)
                {
                    DataTable dt = new DataTable();
                    ISheet sheet = NpoiWorkbook.GetSheetAt(i);
                    dt.TableName = sheet.SheetName;
                    // A sheet with no row 0 is skipped.
                    IRow headerRow = sheet.GetRow(0);
                    if (headerRow == null)
                    {
                        continue;
                    }
                    int colCount = headerRow.LastCellNum;
                    for (int j = 0; j < colCount; j++)
                    {
                        ICell cell = headerRow.GetCell(j);
                        if (cell != null && cell.ToString() != "")
                            dt.Columns.Add(cell.ToString());
                        else
                        {
                            // Headers "A", "B", "", "D" give two columns; cells to the right of
                            // the blank header are ignored.
                            colCount = j;
                            break;
                        }
                    }
                    for (int j = sheet.FirstRowNum + 1; j <= sheet.LastRowNum; j++)
                    {
                        IRow row = sheet.GetRow(j);
                        // Reading stops at the first missing row, so rows after a gap are dropped.
                        if (row == null) break;
                        DataRow dataRow = dt.NewRow();
                        // The cell index k is used directly as the column index, so data cells
                        // must line up with their headers.
                        for (int k = row.FirstCellNum; k < colCount; k++)
                        {
                            if (row.GetCell(k) != null)
                            {
                                // Formula cells are switched to string type before their text is
                                // read.
                                if (row.GetCell(k).CellType == CellType.Formula)
                                {
                                    row.GetCell(k).SetCellType(CellType.String);
                                    dataRow[k] = row.GetCell(k).ToString();
                                }
                                else
                                    dataRow[k] = row.GetCell(k).ToString();

                            }
                        }
                        dt.Rows.Add(dataRow);
                    }
                    ResultDs.Tables.Add(dt);
                }
                return ResultDs;
            }
            catch (Exception e)
            {
                Console.WriteLine("Read Failed!");
                Console.WriteLine(e.ToString());
                // Any failure gives null, not an exception.
                return null;
            }
        }

        #endregion

        #region 将DataSet转化为Excel

        /// <summary>
        /// 将DataSet转化为Excel
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool DataSetToExcel(DataSet ds, string path)
        {
            MemoryStream ms = new MemoryStream();
            // Always produces the .xls format, whatever extension the path has.
            IWorkbook workbook = new HSSFWorkbook();
            int nTable = ds.Tables.Count;
            try
            {
                for (int i = 0; i < nTable; i++)
                {
                    ISheet sheet = workbook.CreateSheet(ds.Tables[i].TableName);

                    //创建列标题栏
                    IRow header = sheet.CreateRow(0);
                    // One style object per sheet, shared by the header cells and all data cells.
                    ICellStyle style = workbook.CreateCellStyle();   //设置标题样式
                    style.Alignment = HorizontalAlignment.Center;
                    style.VerticalAlignment = VerticalAlignment.Center;
                    foreach (DataColumn column in ds.Tables[i].Columns)
                    {
                        ICell cell = header.CreateCell(column.Ordinal);
                        sheet.AutoSizeColumn(column.Ordinal);//列宽自适应
                        cell.SetCellValue(column.ColumnName);
                        cell.CellStyle = style;
                    }

                    //添加数据
                    int index = 1;
                    foreach (DataRow row in ds.Tables[i].Rows)
                    {
                        IRow tempRow = sheet.CreateRow(index);
                        foreach (DataColumn column in ds.Tables[i].Columns)
                        {
                            ICell tempCell = tempRow.CreateCell(column.Ordinal);
                            tempCell.SetCellValue(row[column].ToString());  //设置单元格内容
                            if (row[column].ToString().Contains("\n"))   //是否换行判断
                            {
                                style.WrapText = true;     //换行
                                tempCell.CellStyle = style;
                            }
                            tempCell.CellStyle = style;   //设置单元格样式
                        }
                        index++;
                    }
                }

                //文件写出
                workbook.Write(ms);
                using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                {
                    byte[] bytes = ms.ToArray();
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Close();
                }
                ms.Close();
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // Any failure gives false.
                return false;
            }
        }

        #endregion

        #region 将excel里的数据转化到datasource
        /// <summary>
        /// 将excel里的数据转化到datasource
        /// </summary>
        /// <param name="XPointQueues"></param>
        /// <param name="YPointQueues"></param>
        /// <param name="channelNames"></param>
        /// <param name="lastView"></param>
        /// <param name="reminder"></param>
        /// <param name="openPath"></param>
        /// <returns></returns>
        public bool ExcelDataToChart(List<double> XPointQueues, List<List<double>> YPointQueues, List<string> channelNames, List<string> lastView, ref string reminder, string openPath)
        {
            try
            {
                IWorkbook xssfworkbook = null;
                using (FileStream fileStream = new FileStream(openPath, FileMode.Open, FileAccess.Read))
                {
                    if (openPath.ToLower().EndsWith(".xls"))
                    {
                        xssfworkbook = new HSSFWorkbook(fileStream);
                    }
                    else
                    {
                        xssfworkbook = new XSSFWorkbook(fileStream);
                    }
                }
                List<string> headerName = new List<string>();
                if (xssfworkbook.NumberOfSheets >= 1)
                {
                    ISheet sheet = xssfworkbook.GetSheetAt(0);
                    int rowCount = sheet.LastRowNum;
                    for (int j = 0; j <= rowCount; j++)
                    {
                        IRow row = sheet.GetRow(j);
                        if (j == 0)
                        {

                            // Only columns 5 to 8 are checked for headers containing "Channel", so
                            // at most four channels are read.
                            for (int i = 5; i < 9; i++)
                            {
                                if (row.GetCell(i) != null)
                                {
                                    string cell = row.GetCell(i).ToString();
                                    if (cell.Contains("Channel"))
                                    {
                                        headerName.Add(row.GetCell(i).ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            // One Y list per channel header is created, once, on the first data
                            // row. A sheet with only a header row adds none.
                            if (j == 1)
                            {
                                for (int i = 0; i < headerName.Count; i++)
                                {
                                    YPointQueues.Add(new List<double>());
                                }
                            }
                            if (row.GetCell(0) != null)
                            {
                                string headStr = row.GetCell(0).ToString();
                                bool isChannel = headStr.Contains("Channel");
                                // A label in column 0 with a value in column 1 takes its channel
                                // name from column 1.
                                if (row.GetCell(1) != null && (headStr.Contains("测量值") || isChannel))
                                {
                                    channelNames.Add(row.GetCell(1).ToString());
                                }
                                else if (isChannel)
                                {
                                    // Takes the text after the "ChannelN:" prefix, using the
                                    // length of the first channel header. For example,
                                    // "Channel3:Torque" with header "Channel1" (8 characters)
                                    // gives "Torque".
                                    channelNames.Add(headStr.Substring(headerName[0].Length + 1).Trim());
                                }
                                else
                                {
                                    // Any other column-0 text is added to reminder with no
                                    // separator.
                                    reminder += row.GetCell(0).ToString();
                                    if (row.GetCell(1) != null && row.GetCell(1).ToString() != "")
                                    {
                                        reminder += row.GetCell(1).ToString();
                                    }
                                }

                            }
                            if (row.GetCell(3) != null)
                            {
                                lastView.Add(row.GetCell(3).ToString());
                            }

                            if (row.GetCell(4) != null)
                            {
                                string xData = row.GetCell(4).ToString();
                                // Non-numeric text throws here, and the method returns false.
                                XPointQueues.Add(Convert.ToDouble(xData.ToString()));
                            }
                            int n = 0;
                            // A data row that is missing any channel cell ends the read with
                            // false. Values already added stay in the caller's lists.
                            for (int i = 5; i < (headerName.Count + 5); i++)
                            {
                                if (row.GetCell(i) != null)
                                {
                                    string yData = row.GetCell(i).ToString();
                                    YPointQueues[n].Add(Convert.ToDouble(yData.ToString()));
                                    n++;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }

                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // These assignments change only the local parameters. The caller's lists keep
                // whatever was added before the exception.
                XPointQueues = null;
                YPointQueues = null;
                channelNames = null;
                return false;
            }
        }

        #endregion

        #region 示波器数据导出dataset到excel
        /// <summary>
        /// 示波器数据导出dataset到excel
        /// </summary>
        /// <param name="chaNameIndex"></param>
        /// <param name="modeExplain"></param>
        /// <param name="XPointQueues"></param>
        /// <param name="YPointQueues"></param>
        /// <param name="savePath"></param>
        /// <param name="lastView"></param>
        /// <returns></returns>
        public bool ScopeDataToExcel(List<int> chaNameIndex, List<string> modeExplain, List<double> XPointQueues, List<double>[] YPointQueues, string savePath, List<string> lastView)
        {
            try
            {
                HSSFWorkbook workbook = new HSSFWorkbook();
                ISheet sheet1 = workbook.CreateSheet("MySheet");
                IRow excelRow = sheet1.CreateRow(0);
                // modeExplain holds general notes, then "#", then one note per channel in
                // chaNameIndex order. For example, ["Mode A", "#", "Speed", "Torque"] with
                // chaNameIndex [0, 2] gives tagIndex 1, two notes, and headers "Channel1" and
                // "Channel3" in columns 5 and 6.
                int tagIndex = modeExplain.IndexOf("#");
                int remarkCount = modeExplain.Count - (tagIndex + 1);
                int exColumnCount = 5 + remarkCount;
                List<string> exRemarks = new List<string>();
                for (int i = tagIndex + 1; i < modeExplain.Count; i++)
                {
                    exRemarks.Add(modeExplain[i]);
                }
                List<int> chaIndex = chaNameIndex.ToList<int>();
                // The number of channel headers equals the number of notes after "#", so
                // chaNameIndex must have at least that many entries.
                for (int i = 0; i < exColumnCount; i++)
                {
                    ICell cell = excelRow.CreateCell(i);
                    if (i == 4)
                    {
                        cell.SetCellValue("Time");
                    }
                    if (i >= 5)
                    {
                        string chaName = "Channel" + (chaIndex[0] + 1).ToString();
                        cell.SetCellValue(chaName);
                        chaIndex.RemoveAt(0);
                    }
                }
                int maxCount;
                // Writes as many rows as the larger of the sample count and the note count, so
                // every note is written even with few samples. YPointQueues must contain at least
                // one list.
                if (modeExplain.Count <= YPointQueues[0].Count)
                {
                    maxCount = YPointQueues[0].Count;
                }
                else
                {
                    maxCount = modeExplain.Count;
                }
                List<int> cnamei = chaNameIndex.ToList<int>();
                for (int i = 0; i < maxCount; i++)
                {
                    IRow rows = sheet1.CreateRow(i + 1);

                    if (i < modeExplain.Count && modeExplain[i] != "#")
                    {
                        ICell remarkCell = rows.CreateCell(0);
                        // Notes after "#" are written as "ChannelN:note" (for example
                        // "Channel3:Torque"), the form ExcelDataToChart strips.
                        if (i > tagIndex)
                        {
                            string chanelNum = "Channel" + (cnamei[0] + 1).ToString() + ":" + modeExplain[i];
                            remarkCell.SetCellValue(chanelNum);
                            cnamei.RemoveAt(0);

                            ICell cellView = rows.CreateCell(3);
                            cellView.SetCellValue(lastView[0]);
                            // Entries are taken from the front of the caller's lastView list, so
                            // the list is shorter after the call. It needs one entry per channel
                            // note.
                            lastView.RemoveAt(0);
                        }
                        else
                        {
                            remarkCell.SetCellValue(modeExplain[i]);
                        }
                    }

                    if (i < XPointQueues.Count)
                    {
                        ICell excelCell1 = rows.CreateCell(4);
                        excelCell1.SetCellValue(XPointQueues[i]);

                        // Each Y list must hold at least as many samples as XPointQueues, or the
                        // index throws and the method returns false.
                        for (int j = 0; j < YPointQueues.Length; j++)
                        {
                            ICell excelCell2 = rows.CreateCell(j + 5);
                            excelCell2.SetCellValue(YPointQueues[j][i]);
                        }
                    }

                }
                using (var file = System.IO.File.Create(savePath))
                {
                    workbook.Write(file);
                    file.Close();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
