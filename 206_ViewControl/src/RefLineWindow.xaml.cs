/*
 * Edits a set of reference lines, each a named, coloured list of points, in a dialog that shows
 * one line at a time. RefLines holds every line and cmbRefLines lists their names. Choosing a name
 * makes that line m_CurrentLine and copies its point objects into RefLinePoints, the grid's
 * source, so every change to the grid list must also be made to m_CurrentLine.Points. Callers pass
 * lines in through SetParam and read them back with GetRefLines once OK has passed CheckValid.
 * Lines can also be imported from or exported to XML or a workbook with one sheet per line. A
 * point's PropertyChanged handler appends a blank row and copies an edited X or Y to the other
 * selected rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;
using FenbeVel;
using System.Drawing;
using OfficeReport.Excel;
using OfficeReport.Excel.Reader;
using OfficeReport.Excel.Writers;

namespace ViewControl
{
    /// <summary>
    /// 参考线编辑窗口
    /// </summary>
    public partial class RefLineWindow : DHWindow
    {
        /// <summary>
        /// Line whose points fill the grid; cmbRefLines_SelectionChanged sets it by name, and
        /// btnAdd_Click, RemovePoints, CheckValid and the colour picker work through it. It starts
        /// out null.
        /// </summary>
        public WpfRefLine m_CurrentLine
        {
            get;
            set;
        }
        
        /// <summary>
        /// 所有线
        /// </summary>
        private ObservableCollection<WpfRefLine> RefLines;
        /// <summary>
        /// 当前线的所有点
        /// </summary>
        private ObservableCollection<WpfRefLinePoint> RefLinePoints;
        /// <summary>
        /// Colour given to lines made by btnAddLine_Click and SetSeaRouteInit; it starts as black
        /// and is changed only by clicking the colour label.
        /// </summary>
        private System.Drawing.Color m_CurrentColor;

        /// <summary>
        /// When true, CheckValid skips the X-order check, Excel import keeps only the first sheet's
        /// line, and SetSeaRouteInit disables adding and deleting lines.
        /// </summary>
        private bool m_IsSeaRouteXY = false;//是否航线设置页面

        public RefLineWindow()
         {
            InitializeComponent();
            // Handlers are attached before the collections exist, which works because they touch
            // RefLines and RefLinePoints only when a button is clicked.
            AddEvent();
            RefLines = new ObservableCollection<WpfRefLine>();
            RefLinePoints = new ObservableCollection<WpfRefLinePoint>();

            m_CurrentColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// 初始化参考线
        /// </summary>
        public void SetParam(List<Display.ReferenceLine> lstRefSpec,bool isSeaRouteXY=false)
        {
            // Only RefLines is cleared here; combo entries and grid points stay, which is why
            // btnLoad_Click clears cmbRefLines and RefLinePoints before calling this.
            RemoveAllLines();
            if (lstRefSpec != null && lstRefSpec.Count > 0)
            {
                for (int ii = 0; ii < lstRefSpec.Count; ++ii)
                {
                    Display.ReferenceLine line = lstRefSpec[ii];
                    WpfRefLine refL = WpfRefLine.CreateRefLine(line);
                    this.AddLine(refL);
                    // Each combo entry is the line's name, and cmbRefLines_SelectionChanged maps
                    // it back to the first line with that name, so duplicate names resolve to the
                    // first such line.
                    cmbRefLines.Items.Add(line.Name);

                }
            }
            // Selecting index 0 is what makes the first line current and fills the grid, when
            // cmbRefLines_SelectionChanged handles the change.
            cmbRefLines.SelectedIndex = 0;
            // Besides numbering rows, SetId attaches the PropertyChanged handler to every grid
            // point, which is how points of loaded lines get it.
            SetId();

            m_IsSeaRouteXY = isSeaRouteXY;
            // Runs after the lines are added, so the default sea-route line is created only when
            // none were passed in.
            SetSeaRouteInit();
        }

        /// <summary>
        /// 获取参考线
        /// </summary>
        public List<Display.ReferenceLine> GetRefLines()
        {
            // Each WpfRefLine converts itself back with GetRefLine, in the order the lines are
            // held.
            List<Display.ReferenceLine> lstRefLine = new List<Display.ReferenceLine>();
            for (int ii = 0; ii < RefLines.Count; ++ii)
            {
                WpfRefLine refLine = RefLines[ii];
                Display.ReferenceLine line = refLine.GetRefLine();
                lstRefLine.Add(line);
            }
            return lstRefLine;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            btnAdd.Click += new RoutedEventHandler(this.btnAdd_Click);
            btnRemove.Click += new RoutedEventHandler(this.btnRemove_Click);
            btnSure.Click += new RoutedEventHandler(this.btnSure_Click);
            btnCancel.Click += new RoutedEventHandler(this.btnCancel_Click);
            btnExport.Click += new RoutedEventHandler(this.btnExport_Click);
            btnLoad.Click += new RoutedEventHandler(this.btnLoad_Click);
            btnAddLine.Click += new RoutedEventHandler(this.btnAddLine_Click);
            btnDelLine.Click += new RoutedEventHandler(this.btnDelLine_Click);
        }

        /// <summary>
        /// 事件移除
        /// </summary>
        private void RemoveEvent()
        {
            // Removing a newly created delegate works because delegates to the same instance
            // method on the same object compare equal, so each -= detaches the handler added in
            // AddEvent.
            btnAdd.Click -= new RoutedEventHandler(this.btnAdd_Click);
            btnRemove.Click -= new RoutedEventHandler(this.btnRemove_Click);
            btnSure.Click -= new RoutedEventHandler(this.btnSure_Click);
            btnCancel.Click -= new RoutedEventHandler(this.btnCancel_Click);
            btnExport.Click -= new RoutedEventHandler(this.btnExport_Click);
            btnLoad.Click -= new RoutedEventHandler(this.btnLoad_Click);
            btnAddLine.Click -= new RoutedEventHandler(this.btnAddLine_Click);
            btnDelLine.Click -= new RoutedEventHandler(this.btnDelLine_Click);
        }

        /// <summary>
        /// 导入参考线
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            List<Display.ReferenceLine> lstRefSpec = null;
            // The current lines and combo entries are cleared once a file has been chosen.
            WpfUtil.OpenFile(2718, ValteRio.Desktop, filePath =>
            {
                RefLines.Clear();
                RefLinePoints.Clear();
                cmbRefLines.Items.Clear();
                // LoadFromFile picks XML or workbook parsing by file extension.
                lstRefSpec = LoadFromFile(filePath);
                // The current mode is passed back unchanged, so reloading keeps the sea-route
                // setting.
                SetParam(lstRefSpec, m_IsSeaRouteXY);
            }, 0);
        }

        /// <summary>
        /// 导出参考线
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string error;
            // Export runs the same validation as OK, which also trims the trailing blank row from
            // every line.
            if (!CheckValid(out error))
            {
                DHMsgBox.Show(error);
                return;
            }
            bool isSuccess = false;
            string fileName = "";
            // isSuccess and fileName are set inside the callback and read after SaveFile returns;
            // if the callback has not run by then, isSuccess stays false and the error box is
            // shown.
            WpfUtil.SaveFile(2718, ValteRio.Desktop, filePath =>
                {
                    fileName = filePath;
                    List<Display.ReferenceLine> lstLine = new List<Display.ReferenceLine>();
                    foreach (WpfRefLine line in RefLines)
                    {
                        lstLine.Add(line.GetRefLine());
                    }
                    isSuccess = ExportToFile(filePath, lstLine);
                }, 4066, false);
            if (isSuccess)
            {
                if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question))
                {
                    // Process.Start with a file path opens the file with the program associated to
                    // its type.
                    System.Diagnostics.Process.Start(fileName);
                }
            }
            else
            {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Error);
            }
        }

        private bool ExportToFile(string filePath, List<Display.ReferenceLine> lstLine)
        {
            bool result = false;
            // Any path not ending in .xml, in any letter case, is written as a workbook.
            if (filePath.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
            {
                result = Display.ReferenceLine.SaveToFile(filePath, lstLine);
            }
            else
            {
                result = this.SaveToExcel(filePath, lstLine);
            }
            return result;
        }

        private bool SaveToExcel(string filePath, List<Display.ReferenceLine> lstLine)
        {
            bool result = false;
            try
            {
                OpenXmlExcel excel = new OpenXmlExcel();
                var header = lstLine.Select(param => param.Name).ToList();
                // CreateExcel gets the list of line names; the loop then writes line ii to sheet
                // ii + 1, so sheets are counted from 1 in list order.
                excel.CreateExcel(filePath, header);
               

                excel.SetSheetIndex(1);
                for (int ii = 0; ii < lstLine.Count; ++ii)
                {
                    excel.SetSheetIndex(ii + 1);
                    List<ExcelRow> lstRow = new List<ExcelRow>();
                    ExcelRow row1 = new ExcelRow();
                    // Sheet layout, read back by LoadFromFile: row 1 holds the name, row 2 the
                    // word Color and the ARGB value as a signed integer, row 3 column titles, and
                    // each point from row 4 down, x in column 1 and y in column 2. Black, for
                    // example, is written as -16777216.
                    AddExcelCell(1, 1, lstLine[ii].Name, ref row1);
                    lstRow.Add(row1);

                    ExcelRow row2 = new ExcelRow();
                    AddExcelCell(2, 1, "Color", ref row2);
                    AddExcelCell(2, 2, lstLine[ii].LineColor.ToArgb().ToString(), ref row2);
                    lstRow.Add(row2);

                    ExcelRow row3 = new ExcelRow();
                    AddExcelCell(3, 1, "StartValue", ref row3);
                    AddExcelCell(3, 2, "EndValue", ref row3);
                    lstRow.Add(row3);
                    for (int jj = 0; jj < lstLine[ii].Points.Count; ++jj)
                    {
                        ExcelRow row4 = new ExcelRow();
                        // Point jj lands on row jj + 4; a line with two points fills rows 4 and 5.
                        AddExcelCell(jj + 4, 1, lstLine[ii].Points[jj].x, ref row4);
                        AddExcelCell(jj + 4, 2, lstLine[ii].Points[jj].y, ref row4);
                        lstRow.Add(row4);
                    }
                    // Rows without cells are left out, and rows are written for the sheet only if
                    // at least one row has cells.
                    bool hasContent = false;
                    ExcelRowsSet rowSet = new ExcelRowsSet();
                    for (int jj = 0; jj < lstRow.Count; ++jj)
                    {
                        if (lstRow[jj].Cells.Count > 0)
                        {
                            hasContent = true;
                            rowSet.Add(lstRow[jj]);
                        }
                    }

                    if (hasContent)
                    {
                        excel.AddRow(rowSet);
                        lstRow = new List<ExcelRow>();
                    }
                }
                excel.Close();
                result = true;
            }
            catch
            {
                // Any exception while creating, writing or closing the workbook becomes a false
                // result, and btnExport_Click then shows its error box.
                result = false;
            }
            return result;
        }
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref ExcelRow excelRow)
        {
            ExcelCell cell = new ExcelCell();
            // X is the row and Y the column, both counted from 1 as the callers pass them.
            cell.X = rowIndex;
            cell.Y = columnIndex;
            cell.Value = val;
            excelRow.Cells.Add(cell);
        }

        private List<Display.ReferenceLine> LoadFromFile(string filePath)
        {
            List<Display.ReferenceLine> lstLine = null;
            if (filePath.EndsWith(".xml", StringComparison.CurrentCultureIgnoreCase))
            {
                // XML files are parsed by Display.ReferenceLine itself.
                lstLine = Display.ReferenceLine.LoadFromFile(filePath);
            }
            else
            {
                lstLine = new List<Display.ReferenceLine>();
                try
                {
                    OfficeReport.Excel.Reader.ExcelDataParser excelParser = new OfficeReport.Excel.Reader.ExcelDataParser();
                    // Each dictionary is one sheet, indexed by row then column with the cell text
                    // as value; a missing row or column key throws and ends the import in the
                    // catch below, keeping the lines already read.
                    List<Dictionary<int, Dictionary<int, string>>> lstResult = excelParser.ParserSheets(filePath,null);
                    if (lstResult != null || lstResult.Count < 3)
                    {
                        foreach(var result in lstResult)
                        {
                            Display.ReferenceLine line = new Display.ReferenceLine();
                            line.Name = result[1][1];
                            int val = 0;
                            // A colour cell that does not parse leaves val at 0, which
                            // Color.FromArgb turns into fully transparent black.
                            int.TryParse(result[2][2], out val);
                            line.LineColor = System.Drawing.Color.FromArgb(val);
                            double dv=0.0;
                            string v = string.Empty;
                            // Points start at row 4, matching SaveToExcel; running to result.Count
                            // means the sheet's rows are expected to be numbered without gaps.
                            for (int ii = 4; ii <= result.Count; ++ii)
                            {
                                Display.DbPOS dp = default(Display.DbPOS);
                                v = result[ii][1];
                                // A failed parse sets dv to 0, so a bad x or y becomes 0 rather
                                // than stopping the import.
                                double.TryParse(v, out dv);
                                dp.x = dv;

                                v = result[ii][2];
                                double.TryParse(v, out dv);
                                dp.y = dv;
                                line.Points.Add(dp);
                            }
                            lstLine.Add(line);

                            // In sea-route mode only the first sheet's line is kept.
                            if (m_IsSeaRouteXY)
                            {
                                break;
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            // After an exception the lines read so far are still returned, since lstLine was
            // created before the try.
            return lstLine;
        }

        /// <summary>
        /// 取消对话框
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 确定对话框
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            string error;
            // Invalid lines keep the dialog open with the error text; by the time DialogResult is
            // set, the check has already dropped trailing blank rows from every line.
            if (!CheckValid(out error))
            {
                DHMsgBox.Show(error);
                return;
            }
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 移除
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Selected grid items are the same objects held by m_CurrentLine.Points, so removing
            // them by reference works on both lists.
            List<WpfRefLinePoint> lstRef = GetSelectRefLinePoints();
            // Points are removed from the grid list and the current line, then renumbered.
            RemovePoints(lstRef);
            SetId();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            List<WpfRefLinePoint> lstRef = GetSelectRefLinePoints();

            WpfRefLine line = m_CurrentLine;
            WpfRefLinePoint point = WpfRefLinePoint.CreateRefLinePoint();
            if(line == null || string.IsNullOrEmpty(line.Name))
            {
                return;
            }
            // The new blank point goes just after the last entry of the grid's selection list, or
            // at the end when nothing is selected.
            if (lstRef != null && lstRef.Count > 0)
            {
                WpfRefLinePoint row = lstRef[lstRef.Count-1];
                // The grid index is reused for line.Points because RefLinePoints is filled from
                // that list in the same order; with four points and row 2 the last selected, the
                // new point becomes index 2 in both lists and SetId numbers it 3.
                int index = RefLinePoints.IndexOf(row);
                RefLinePoints.Insert(index + 1, point);
                line.Points.Insert(index + 1, point);
            }
            else
            {
                RefLinePoints.Add(point);
                line.Points.Add(point);
            }
            // Attaching here lets edits to the new row trigger the append and copy logic; SetId
            // detaches before it attaches, so the handler stays attached once.
            this.AddPropertyChangedEvent(point);
            SetId();
        }

        /// <summary>
        /// 检查合法性
        /// </summary>
        private bool CheckValid(out string errorStr)
        {
            // Lines are checked one by one; a later line with an empty name can replace the
            // message, and an X-order error returns at once.
            errorStr="";
            bool result = true;
            var lines = RefLines;
            if (lines != null && lines.Count > 0)
            {
                foreach (var line in lines)
                {
                    if (string.IsNullOrEmpty(line.Name))
                    {
                        result = false;
                        errorStr = MultiLanguage.GetText(33851);
                    }
                    // The point count is tested before the trailing blank row is trimmed.
                    if (result && line.Points.Count == 0)
                    {
                        result = false;
                        errorStr =string.Format(MultiLanguage.GetText(33852), line.Name);  
                    }
                    // This call runs for every line whatever result is, so validation also removes
                    // each line's trailing blank row.
                    var items = this.GetItemsBesideLastIfItIsNotModifyed(line);
                    // Sea-route lines skip the X check, so their points are accepted in any order.
                    if (!m_IsSeaRouteXY)
                    {
                        if (result)
                        {
                            double temp = 0.0;
                            for (int ii = 0; ii < items.Count; ++ii)
                            {
                                if (ii == 0)
                                {
                                    // The first X only has to parse; it becomes the lower bound
                                    // for the next one.
                                    if (!double.TryParse(items[ii].X, out temp))
                                    {
                                        result = false;
                                        errorStr = string.Format(MultiLanguage.GetText(33853), line.Name);
                                        return result;
                                    }
                                }
                                else
                                {
                                    double value;
                                    // Each later X must parse and be strictly greater than the one
                                    // before: 1, 2.5, 4 passes, while 1, 3, 3 fails at the third
                                    // point because 3 <= 3. Y values are not checked.
                                    if (!double.TryParse(items[ii].X, out value) || value <= temp)
                                    { 
                                        result = false;
                                        errorStr = string.Format(MultiLanguage.GetText(33853), line.Name);
                                        return result; 
                                    }
                                    temp = value;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Removes at most one trailing point, and only if it has no value yet, which is the blank
        /// row the grid keeps for typing. line.Points is returned as the same list, so the removal
        /// changes the line itself, even when called only for validation, and the grid list too
        /// when it is the current line.
        /// </summary>
        private List<WpfRefLinePoint> GetItemsBesideLastIfItIsNotModifyed(WpfRefLine line)
        {
            var items = line.Points;
            if (items != null && items.Count > 0)
            {
                var last = items[items.Count - 1];
                if (!last.IsHaveValue())
                {
                    items.Remove(last);
                    if (line == m_CurrentLine)
                    {
                        RefLinePoints.Remove(last);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// 移除所有参考线
        /// </summary>
        private void RemoveAllLines()
        {
            //由于移除时源中对象发生变化，因此先将源中对象拷贝到新列表再移除
            RemoveLines(RefLines.ToList());
        }

        /// <summary>
        /// 移除参考线
        /// </summary>
        private void RemoveLines(List<WpfRefLine> lstRef)
        {
            if (lstRef == null || lstRef.Count == 0)
            {
                return;
            }
            foreach (var monitorData in lstRef)
            {
                // Only RefLines is changed; combo entries and grid points of removed lines are
                // left as they are.
                RefLines.Remove(monitorData);
            }
        }

        /// <summary>
        /// 移除参考点
        /// </summary>
        private void RemovePoints(List<WpfRefLinePoint> lstRef)
        {
            if (lstRef == null || lstRef.Count == 0)
            {
                return;
            }
            foreach (var monitorData in lstRef)
            {
                // Each point leaves both the grid list and the current line, keeping them in step;
                // removing an item that is not present does nothing.
                RefLinePoints.Remove(monitorData);
                if (m_CurrentLine != null)
                {
                    m_CurrentLine.Points.Remove(monitorData);
                }
            }
        }
        

        /// <summary>
        /// Adds only to RefLines; callers add the combo entry themselves.
        /// </summary>
        private void AddLine(WpfRefLine wpfRefLine)
        {
            RefLines.Add(wpfRefLine);
        }

        /// <summary>
        /// Appends to the grid list first, then to m_CurrentLine.Points and the handler only when
        /// the current line has a name; m_CurrentLine is dereferenced, so a current line is
        /// required.
        /// </summary>
        private void AddPoint(WpfRefLinePoint wpfRefLinePoint)
        {
            RefLinePoints.Add(wpfRefLinePoint);
            var items = GetSelectRefLinePoints();
            WpfRefLine line = m_CurrentLine;
            WpfRefLinePoint point = WpfRefLinePoint.CreateRefLinePoint();
            if(string.IsNullOrEmpty(line.Name))
            {
                return;
            }
            line.Points.Add(wpfRefLinePoint);
            AddPropertyChangedEvent(wpfRefLinePoint);
        }

        private void AddPropertyChangedEvent(WpfRefLinePoint point)
        {
            if (point != null)
            {
                point.PropertyChanged += wpfRefLinePoint_PropertyChanged;
            }
        }

        private void RemovePropertyChangedEvent(WpfRefLinePoint point)
        {
            if (point != null)
            {
                point.PropertyChanged -= wpfRefLinePoint_PropertyChanged;
            }
        }

        /// <summary>
        /// Runs for each property change of a grid point that has the handler attached, including
        /// changes made in the grid cells.
        /// </summary>
        private void wpfRefLinePoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            String name = e.PropertyName;
            WpfRefLinePoint point = sender as WpfRefLinePoint;
            if (point == null)
            {
                return;
            }
            
            // Only when the edited point passes IsFillAllValues is the last grid row inspected,
            // and a new blank point is appended when that row already has a value, leaving an
            // empty row to type into.
            if(point.IsFillAllValues())
            {
                //如果最后一个点被赋值，则需要在列表的下一行新建一个点
                var last = RefLinePoints[RefLinePoints.Count - 1];
                if(last.IsHaveValue())
                {
                    var newPoint = WpfRefLinePoint.CreateRefLinePoint();
                    this.AddPoint(newPoint);
                } 
                // SetId numbers the appended row and makes sure it has the handler.
                this.SetId();
            }

            // Other selected rows receive the same X or Y, with the handler detached while each is
            // written so the write does not run this method again and spread further. Selecting
            // rows 2, 3 and 5 and typing 7 as row 3's X sets X to 7 in rows 2 and 5; other
            // property names are not copied.
            var items = GetSelectRefLinePoints();
            if (items != null)
            { 
                foreach (var monitorData in items)
                {
                    if (monitorData != point)
                    {
                        this.RemovePropertyChangedEvent(monitorData);
                        switch (name)
                        {
                            case "X":
                                {
                                    monitorData.X = point.X;
                                }
                                break;
                            case "Y":
                                {
                                    monitorData.Y = point.Y;
                                }
                                break;
                        }
                        this.AddPropertyChangedEvent(monitorData);
                    }
                }
            }
            
        }

        private List<WpfRefLinePoint> GetSelectRefLinePoints()
        {
            List<WpfRefLinePoint> lstRef = new List<WpfRefLinePoint>();
            // SelectedItems is copied into a new list so callers can change the grid collection
            // while walking the result.
            foreach (WpfRefLinePoint data in this.dataGrid.SelectedItems)
            {
                lstRef.Add(data);
            }
            return lstRef;
        }

        /// <summary>
        /// Detaches the button handlers and empties RefLines and the grid list; cmbRefLines entries
        /// are left.
        /// </summary>
        public void Dispose()
        {
            this.RemoveEvent();
            this.RemoveAllLines();
            this.RefLinePoints.Clear();
        }

        /// <summary>
        /// 添加线
        /// </summary>
        private void btnAddLine_Click(object sender, RoutedEventArgs e)
        {
            var adLine = WpfRefLine.CreateRefLine();

            if (cmbRefLines.Items.Count > 0)
            {
                // The new number is one more than the number left in the last combo entry after
                // removing the text from MultiLanguage.GetText(33854): if "3" remains, the new
                // name ends in 4; if nothing numeric remains, ii is 0 and the name ends in 1.
                string ll = cmbRefLines.Items[cmbRefLines.Items.Count - 1].ToString();
                int ii;
                int.TryParse(ll.Replace(MultiLanguage.GetText(33854), ""), out ii);
                adLine.Name += (ii+1).ToString();
            }
            else
            {
                adLine.Name += "1";
            }

            adLine.LineColor = m_CurrentColor;

            RefLines.Add(adLine);         
            cmbRefLines.Items.Add(adLine.Name);
            cmbRefLines.SelectedItem = adLine.Name;

            // btnAdd_Click adds its point to m_CurrentLine, so it relies on the selection above
            // having made the new line current.
            btnAdd_Click(btnAdd,null);
        }

        /// <summary>
        /// 删除线
        /// </summary>
        private void btnDelLine_Click(object sender, RoutedEventArgs e)
        {
            if (cmbRefLines.SelectedValue == null)
            {
                return;
            }
            // The combo entry is removed by name but the line removed is m_CurrentLine, so this
            // holds only when m_CurrentLine was set from this selection.
            string name = cmbRefLines.SelectedValue.ToString();
            int idx = cmbRefLines.Items.IndexOf(name);
            cmbRefLines.Items.RemoveAt(idx);
            this.RefLines.Remove(m_CurrentLine);
            // After a deletion the first remaining line is selected; when none remain, no new
            // selection is made.
            if (RefLines.Count > 0)
            {
                cmbRefLines.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Numbers grid rows 1, 2, 3 in grid order and reattaches the point handler to every row;
        /// the handler is off while Id is set, so any change notice for Id does not run
        /// wpfRefLinePoint_PropertyChanged.
        /// </summary>
        private void SetId()
        {
            for (int ii = 0; ii < RefLinePoints.Count; ++ii)
            {
                WpfRefLinePoint p = RefLinePoints[ii];
                this.RemovePropertyChangedEvent(p);
                p.Id = ii + 1;
                this.AddPropertyChangedEvent(p);
            }
        }

        /// <summary>
        /// 点击颜色按钮
        /// </summary>
        private void lblColor_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int rgb = 0;
            // GetColorBrush fills rgb through the ref parameter and returns null when no brush is
            // chosen, in which case nothing changes.
            System.Windows.Media.SolidColorBrush newBrush = ElriTix.GetColorBrush(ref rgb, lblColor.Background);
            if (newBrush != null)
            {
                lblColor.Background = newBrush;
                // The colour is kept for lines made later and, if a line is current, applied to it
                // at once.
                m_CurrentColor = System.Drawing.Color.FromArgb(rgb);
                if (this.m_CurrentLine != null)
                {
                    this.m_CurrentLine.LineColor = m_CurrentColor;
                }
            }
        }

        /// <summary>
        /// 选中参考线变化
        /// </summary>
        private void cmbRefLines_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbRefLines.SelectedItem == null)
            {
                return;
            }
            string name = cmbRefLines.SelectedItem.ToString();
            if (!string.IsNullOrEmpty(name))
            {
                // FirstOrDefault gives the first line with that name, or null when none matches.
                this.m_CurrentLine = RefLines.Where(s => s.Name == name).FirstOrDefault();
                var newBrush = ElriTix.GetColorBrush(m_CurrentLine.LineColor);
                lblColor.Background = newBrush;

                if (m_CurrentLine != null)
                {
                    // The grid list is refilled with the same point objects, not copies, so edits
                    // in the grid change the line directly and both lists share one order.
                    this.RefLinePoints.Clear();
                    foreach (var point in m_CurrentLine.Points)
                    {
                        this.RefLinePoints.Add(point);
                    }

                    dataGrid.ItemsSource = this.RefLinePoints;
                }
            }
            // SetId runs even when no name is selected, renumbering whatever the grid list holds.
            SetId();
        }

        /// <summary>
        /// 航线联动初始化
        /// </summary>
        private void SetSeaRouteInit()
        {
            if (m_IsSeaRouteXY)
            {
                // Only existing lines can be chosen; adding and deleting lines is switched off in
                // this mode.
                cmbRefLines.IsEnabled = true;
                this.btnAddLine.IsEnabled = false;
                this.btnDelLine.IsEnabled = false;
                // A fixed-name line in the current colour is created when nothing was loaded, and
                // selecting it makes it the line the grid edits.
                if (RefLines.Count == 0)
                {
                    var line = WpfRefLine.CreateRefLine();
                    line.Name = "自定义航线";
                    line.LineColor = m_CurrentColor;
                    RefLines.Add(line);
                    cmbRefLines.Items.Add(line.Name);
                    cmbRefLines.SelectedItem = line.Name;
                }
            }
        }
    
    }


}
