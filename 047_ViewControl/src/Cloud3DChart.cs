/*
 * Shows one signal's grid of values as a 3D cloud on the parent CloundControl's chart, and exports
 * that grid to text or Excel. Commands sent to ReceiveOperateID add or remove the signal, set the
 * background picture or transparency, and switch the axis layout. AddController first unhooks and
 * forgets any earlier signal, so lstSignalInfo holds at most one entry after it runs.
 * SetAnalysisValue reads the grid size and values from the signal, works out the plotted area and
 * colour range, and draws them; it runs again on the chart's dispatcher each time the signal
 * raises EventDataChanged. SaveLayOut and LoadLayOut store the signal's identity in XML and find
 * it again through an IFindSignal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using System.Windows.Media;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Linq;
using ObdeVio;
using Algorithm;
using DisplayCommon;
using OfficeReport.Excel;
using TallaVio;
using DH3DGlobal;

namespace ViewControl
{
    /// <summary>
    /// Every access to the drawing surface casts m_Parent to CloundControl and uses its Chart, so
    /// this chart expects that kind of parent.
    /// </summary>
    class Cloud3DChart : Display.Chat
    {
        #region axixs

        private int lineCount = 128;                         ///要显示的线数量
        private int maxLineCount = 256;                      ///最大线数量
        private int xDotLen = 2;                             ///组与组之间的间隔(x方向)
        private int yDotLen = 2;                             ///组与组之间的间隔(y方向)
        private int zDotLen = 2;                             ///组与组之间的间隔(z方向)
        /// <summary>
        /// Opacity used for the drawn series and the background. The BKTRP command sets it to 0.25
        /// times an integer level, so level 2 gives 0.5. A series drawn later picks up the new
        /// value.
        /// </summary>
        private double opacity = 1;

        /// <summary>
        /// Set by SetAxisType and passed to the parent's layout handler.
        /// </summary>
        private AxisStyle axisStyle;
        #endregion


        private double m_nPosAfter;
        /// <summary>
        /// Identity records (run serial, type, serial number) of the displayed signal.
        /// DisposeSignals empties it, and Query hands it out.
        /// </summary>
        private List<SignalInfo> lstSignalInfo;
        /// <summary>
        /// Turns stored SignalInfo records back into live Signal objects in DisposeSignals and the
        /// exports. It must be assigned before those run while the list is non-empty.
        /// </summary>
        public IFindSignal m_FindSignal;

        float[] flttemp = new float[]{
80.2539f,
80.64909f,
80.90949f,
80.990875f,
81.18151f,
80.99788f,
80.88379f,
80.58226f,
80.166084f,
80.5717f,
80.93409f,
81.104095f,
81.36334f,
81.560684f,
81.49193f,
81.2396f,
81.096695f,
80.59494f,
80.68808f,
81.394714f,
81.56636f,
81.96644f,
82.086334f,
81.90514f,
81.59125f,
81.35426f,
80.986305f,
80.97108f,
81.42483f,
81.86605f,
82.21011f,
82.41753f,
82.31509f,
82.00985f,
81.42483f,
81.05452f,
81.1046f,
81.66119f,
82.007866f,
82.41753f,
82.544975f,
82.38462f,
82.08892f,
81.62195f,
80.995186f,
81.054306f,
81.6591f,
81.90514f,
82.18247f,
82.35763f,
82.24536f,
81.96644f,
81.6591f,
80.86063f,
80.88379f,
81.31401f,
81.78318f,
82.01141f,
81.9688f,
81.86605f,
81.695595f,
81.37843f,
80.90949f,
80.70322f,
81.14111f,
81.19105f,
81.39563f,
81.640175f,
81.49193f,
81.20559f,
80.91993f,
80.50645f,
80.2411f,
80.63436f,
80.90757f,
81.0279f,
81.13544f,
80.937584f,
80.68808f,
80.50594f,
80.39918f,

 };  

        public Cloud3DChart()
        {
            lstSignalInfo = new List<SignalInfo>();

        }
        public override void DrawAllLine(Graphics graph)
        {
            // Only clears the GDI surface with the panel colour; the cloud itself is drawn by the
            // parent's WPF chart.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// 处理选中的通道
        /// </summary>
        /// <param name="cmd">Receive Command</param>
        /// <returns>true:处理完成    false:未处理</returns>
        public override bool ReceiveOperateID(Display.Command cmd)
        {
            bool bRet = false;
            // IDs not listed return false. The listed cases that do nothing still return true, so
            // the command counts as handled.
            switch (cmd.m_OperateID)
            {
                    //画图形
                case (int)Display.CommandID.ID_CHART_ADD_LINE:
                    // Adding needs a Signal in wParam and a run serial string in lParam. With
                    // other payloads nothing is added, but the command is still reported handled.
                    if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                    {
                        Signal sobj = (Signal)cmd.m_wParam;
                        string serial = cmd.m_lParam as string;
                        AddController(sobj, serial);
                    }
                    bRet = true;
                    break;
                    //删除通道
                case (int)Display.CommandID.ID_CHART_DEL_LINE:
                    if (cmd.m_wParam is Signal)
                    {
                        bRet = true;
                        Signal signal = (cmd.m_wParam as Signal);
                        RemoveController(signal);
                    }
                    bRet = true;
                    break;
                //更新列表值 
                case (int)Display.CommandID.ID_CHART_UP_LINE:
                    {
                        bRet = true;
                    }
                    break;
                case (int)Display.CommandID.ID_SETBACKGROUPICPATH:
                    {
                        // wParam picks the background action: BKPIC treats lParam as a picture
                        // path, and BKTRP treats it as a boxed int transparency level.
                        if (cmd.m_wParam.ToString() == "BKPIC")
                        {
                            (m_Parent as CloundControl).Chart.SetBackPic(cmd.m_lParam.ToString());
                        }
                        else if (cmd.m_wParam.ToString() == "BKTRP")
                        {
                            // The (int) cast needs lParam to be a boxed int; level 4 gives opacity
                            // 1.0.
                            opacity = 0.25 * (int)cmd.m_lParam;
                            (m_Parent as CloundControl).Chart.SetBackTrp(opacity);
                        }
                        bRet = true;
                    }
                    break;

                case (int)Display.CommandID.ID_CHART_SET_POSITION_TYPE:
                    // wParam is a numeric string that is turned into an int and then cast to
                    // AxisStyle.
                    SetAxisType((AxisStyle)ObdeVio.ExtFun.ToInt(cmd.m_wParam as string));
                    bRet = true;
                    break;

                case (int)Display.CommandID.ID_CHART_TREND_UP_SELF:
                    {
                        bRet = true;
                    }
                    break;

                case (int)Display.CommandID.ID_CHART_LINE_LINE:
                    {
                        bRet = true;
                    }
                    break;

                case (int)Display.CommandID.ID_CHART_LINE_POINT:
                    {
                        bRet = true;
                    }
                    break;

                case (int)Display.CommandID.ID_CHART_SET_ANY_VALUE:
                    {
                        bRet = true;
                    }
                    break;

                case (int)Display.CommandID.ID_CHART_AUTO_POINT_TYPE:
                    {
                        bRet = true;
                    }
                    break;

                case (int)Display.CommandID.ID_CHART_SET_AXIS_X_POINT:
                    {
                        bRet = true;
                    }
                    break;

                case (int)Display.CommandID.ID_CHART_SET_AXIS_Y_POINT:
                    {
                        bRet = true;
                    }
                    break;
            }
            return bRet;
        }

        public override bool Query(Display.QueryCommand querycmd)
        {
            bool handle = false;
            switch (querycmd.m_OperateID)
            {
                case (int)Display.QueryCommandID.ID_COMMON_GETCHATESIGNALS://获取图形信息
                    {
                        handle = true;
                        // Hands out the list itself, not a copy, so the caller sees later add and
                        // remove changes.
                        querycmd.m_wParam = lstSignalInfo;

                    }
                    break;

            }
            return handle;

        }

        /// <summary>
        /// Stops refreshing and unsubscribes from the signal so no redraws are queued after
        /// closing.
        /// </summary>
        public override void CloseChat()
        {
            m_bRefresChat = false;
            DisposeSignals();
        }

        private void SetLineCount(int value)
        {
            lineCount = value;
        }

        private void SetDotLen(int value,String axis)
        {
        }


        /// <summary>
        /// Only the sound-matrix and sound-strength-map types are handled; for any other type
        /// success stays false and nothing is drawn. Both paths read rows*columns values from the
        /// start of the signal's data into yData. They differ in how they find the grid size and
        /// the physical area.
        /// </summary>
        private void SetAnalysisValue(Signal s)
        {

            object v;
            bool success = false;
            int columns = 0;
            int rows = 0;
            double length = 0;
            double width = 0;
           
              
            float[] xData=null;
            float[] yData = null;

            if (s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_SOUNDMATRIX)
            {
                s.GetParamValue("RainFlowCoordData",null,out v);
                float[][] rfc = v as float[][];
                // The grid has one fewer cell than each coordinate array has entries. For example,
                // 11 column coordinates and 6 row coordinates give 10 columns by 5 rows, so 50
                // values are read.
                rows = rfc[1].Length-1;
                columns = rfc[0].Length-1;
                int len = rows * columns;                
                 int r= s.ReadBlockDataFromFile(0, 0, len, ref yData, ref xData);
                 success = r > 0;
                 s.GetParamValue("SoundMatrixAreaHeight", null, out v);
                 // The unboxing casts need these parameters to be stored as float.
                 length = ((float)v);

                 s.GetParamValue("SoundMatrixAreaWidth", null, out v);
                 width = (float)v;

            }
            else if (s.GetSignalType() == SIGNAL_TYPE.SIGNAL_SOUNDSTRENGTHMAP)
            {
                if (s.GetParamValue("SoundMapRowCount", null, out v))
                {
                    rows = (int)v;
                    if (s.GetParamValue("SoundMapColumnCount", null, out v))
                    {
                        columns = (int)v;
                         // Each parameter is only read if the one before it was found; if any is
                         // missing, success stays false.
                         if (s.GetParamValue("TestDistance", null, out v))
                        {
                            double testDistance = (double)v;
                            int len = rows * columns;
                            int r = s.ReadBlockDataFromFile(0, 0, len, ref yData, ref xData);                          
                            // Area is grid count times spacing. For example, 20 rows at
                            // TestDistance 0.5 give a length of 10.
                            length = rows * testDistance;
                            width = columns * testDistance;


                            success = r > 0;

                        }

                    }
                }
            }

            // Drawing only happens when the block read returned a positive count.
            if (success)
            {
                var chart = (m_Parent as CloundControl).Chart;
                if (chart == null)
                {
                    return;
                }
                // A grid with zero rows or columns clears the chart instead of drawing.
                if (rows * columns == 0)
                {
                    chart.Clear();
                    return;
                }

                ZCloud2DDataSeries data = new ZCloud2DDataSeries();

                data.Color = System.Windows.Media.Colors.Black;
                data.ShapeType = ShapeType.None;
                data.Legend = "信号";
                data.Columns = columns;
                // The Z range pads the truncated extremes by one. Values from 80.2 to 82.5 give
                // ZMax 83 and ZMin 79.
                data.ZMax = (int)yData.Max() + 1;
                data.ZMin = (int)yData.Min() - 1;
                // Base and sign values both sit at ZMin and are passed with the range to the
                // colour axis.
                data.ZBaseValue = data.ZMin;
                data.ZSignValue = data.ZMin;
                data.Opacity = opacity;
                chart.SetColorAxisProperties(data.ZMax, data.ZMin, data.ZSignValue);                      

                // The plotted area is centred on the origin. A width of 10 and a length of 6 give
                // x from -5 to 5 and y from -3 to 3.
                Range3D range3d = new Range3D(width / 2, -width / 2, length / 2, -length / 2, data.ZMax, data.ZMin);

                // The strength map is drawn with IsReverse false and the sound matrix with
                // IsReverse true.
                if (s.GetSignalType() == SIGNAL_TYPE.SIGNAL_SOUNDSTRENGTHMAP)
                {
                    chart.IsReverse = false;
                }
                else
                {
                    chart.IsReverse = true;
                }
                chart.Draw(data, yData, range3d, DhColor.DhColorAlphaGradient);
            }



        }

        /// <summary>
        /// Replaces whatever was shown: it unhooks old signals, records and subscribes to the new
        /// one, then draws it at once rather than waiting for a data change.
        /// </summary>
        private void AddController(Signal signal, String runSerial)
        {
            DisposeSignals();
            lstSignalInfo.Add(new SignalInfo(signal) { RunSerialNumber = runSerial});
            signal.EventDataChanged += SignalEventDataChanged;

            SetAnalysisValue(signal);
        }

        /// <summary>
        /// Each stored identity is resolved to a live signal so the handler can be removed. Signals
        /// that can no longer be found are skipped, but all records are still cleared.
        /// </summary>
        private void DisposeSignals()
        {
            Signal sobj;
            foreach (var si in lstSignalInfo)
            {
                sobj = m_FindSignal.FindSignal(si.RunSerialNumber, si.SignalType, si.SerialNumber);
                if (sobj != null)
                {
                    sobj.EventDataChanged -= SignalEventDataChanged;
                }
            }
            lstSignalInfo.Clear();
        }

        private void SignalEventDataChanged(object sender, DataChangedEventArgs e)
        {
            var wpfChart = (m_Parent as CloundControl).Chart;
            // BeginInvoke queues the redraw on the chart's dispatcher, so the redraw runs on that
            // thread and the code raising the event does not wait for it.
            wpfChart.Dispatcher.BeginInvoke(new Action(() =>
            {

                SetAnalysisValue(e.datachangesignal);



            }));
        }

        /// <summary>
        /// The signal argument is not compared. Every stored signal is unhooked and the chart is
        /// cleared.
        /// </summary>
        private void RemoveController(Signal signal)
        {
            DisposeSignals();
            var chart = (m_Parent as CloundControl).Chart;
            if (chart != null)
            {
                chart.Clear();
            }
           
        }

        public override void SyncReceiveOperateID(Display.Command cmd)
        {
        }

        public override void RefreshChat()
        {

            base.RefreshChat();

        }

        /// <summary>
        /// 保存视图下的图表信息
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo"></param>
        /// <param name="bSaveData"></param>
        /// <param name="bWordSave"></param>
        public override void SaveLayOut(XmlElement node, Display.ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {

            // Nothing is written when no signal is shown, and LoadLayOut then finds no
            // LineController and returns early.
            if (lstSignalInfo == null || lstSignalInfo.Count == 0)
            {
                return;
            }
            // Only the first entry is saved, which matches the single signal that AddController
            // keeps.
            SignalInfo si = lstSignalInfo[0];

            XmlDocument doc = node.OwnerDocument;
            // The element names here must match the ones LoadLayOut selects.
            XmlElement legendController = doc.CreateElement("LineController");

            XmlElement lineData1Elem = doc.CreateElement("AxisDataCondition");
            lineData1Elem.AddChild("SignalType", si.SignalType);
            lineData1Elem.AddChild("SerialNumber", si.SerialNumber);
            lineData1Elem.AddChild("RunSerialNumber", si.RunSerialNumber);
            lineData1Elem.AddChild("SignalName", si.Name);
            lineData1Elem.AddChild("SignalUnit", si.Unit);

            legendController.AppendChild(lineData1Elem);

            node.AppendChild(legendController);
        }

        /// <summary>
        /// 刷新视图下的图表显示
        /// </summary>
        /// <param name="node"></param>
        /// <param name="findsignal">查找所有图表显示的Signal</param>
        /// <param name="query"></param>
        public override void LoadLayOut(XmlNode node, IFindSignal findsignal = null, ISignalInfoQuery query = null)
        {
            XmlNode legendController = node.SelectSingleNode("LineController");
            if (legendController == null)
            {
                return;
            }
            // An AxisDataCondition child is expected once LineController exists.
            XmlNode lineData1Elem = legendController.SelectSingleNode("AxisDataCondition");

            String runNum = lineData1Elem.GetValue("RunSerialNumber");
            String serialNumber = lineData1Elem.GetValue("SerialNumber");
            String signalType = lineData1Elem.GetValue("SignalType");
            String signalName = lineData1Elem.GetValue("SignalName");
            String signalUnit = lineData1Elem.GetValue("SignalUnit");

            // The lookup uses the findsignal parameter, not m_FindSignal. SignalType was saved as
            // text and is turned back into an int here.
            Signal s = findsignal.FindSignal(runNum, signalType.ToInt(), serialNumber);
            if (s == null)
            {
                return;
            }

            // Going through AddController subscribes to the signal and draws it, just as an add
            // command would.
            AddController(s, runNum);
        }
        /// <summary>
        /// None of the mouse or keyboard handlers act; returning false reports each event as not
        /// handled.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Word save and load are not supported and report false.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        /// Stores the style and has the parent rearrange its layout for it.
        /// </summary>
        private  void SetAxisType(AxisStyle value)
        {
            axisStyle = value;
            (m_Parent as CloundControl).OnLayoutChanged(axisStyle);
        }

        /// <summary>
        /// Uses the same grid-size rules as SetAnalysisValue but does not draw. If a strength-map
        /// parameter is missing, the ref outputs are left as the caller passed them.
        /// </summary>
        private void GetExportData(Signal s,ref float[] yData, ref float[] xData, ref int rowcount, ref int columncount)
        {
            object v;
            if (s.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_SOUNDMATRIX)
            {
                s.GetParamValue("RainFlowCoordData", null, out v);
                float[][] rfc = v as float[][];
                rowcount = rfc[1].Length - 1;
                columncount = rfc[0].Length - 1;
                int len = rowcount * columncount;
                int r = s.ReadBlockDataFromFile(0, 0, len, ref yData, ref xData);

            }
            else if (s.GetSignalType() == SIGNAL_TYPE.SIGNAL_SOUNDSTRENGTHMAP)
            {
                if (s.GetParamValue("SoundMapRowCount", null, out v))
                {
                    rowcount = (int)v;
                    if (s.GetParamValue("SoundMapColumnCount", null, out v))
                    {
                        columncount = (int)v;
                        if (s.GetParamValue("TestDistance", null, out v))
                        {
                           double testDistance = (double)v;
                           int len = rowcount * columncount;
                           int r = s.ReadBlockDataFromFile(0, 0, len, ref yData, ref xData);

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Writes the grid as text, one line per grid row with values separated by tabs. It returns
        /// false when the parent is not a CloundControl or the path is empty.
        /// </summary>
        public bool SaveText(string filePath)
        {
            bool result = false;

            var findSignal = (m_Parent as CloundControl);
            if (findSignal == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            float[] xdata = null;
            float[]  ydata = null;
            int rowCount = 0;
            int columnCount = 0;
            foreach (var si in lstSignalInfo)
            {
                Signal sobj = m_FindSignal.FindSignal(si.RunSerialNumber, si.SignalType, si.SerialNumber);
                GetExportData(sobj, ref ydata, ref xdata, ref rowCount, ref columnCount);

                // The file is opened with append false, so each stored signal rewrites it from
                // scratch.
                StreamWriter sw = new StreamWriter(filePath, false);
                try
                {
                    int line = 1;
                    for (int i = 0; i < ydata.Length; i++)
                    {
                        // A new line starts after every columnCount values. With columnCount 3,
                        // indices 3 and 6 each begin a new line.
                        if (i >= columnCount*line)
                        {
                            sw.WriteLine();
                            line++;
                        }
                        sw.Write("{0}\t\t", ydata[i]);
                    }
                    // Result turns true once a full write finishes. Exceptions are swallowed, so a
                    // failed write leaves result as it was and the file is still closed.
                    if (!result)
                    {
                        result = true;
                    }
                }
                catch
                {
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                        sw.Dispose();
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Writes the grid to the first sheet of a new workbook, one Excel row per grid row, with
        /// the same guards as SaveText.
        /// </summary>
        public bool SaveExcel(string filePath)
        {
            bool result = false;

            var findSignal = (m_Parent as CloundControl);
            if (findSignal == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            float[] xdata = null;
            float[] ydata = null;

            int rowCount = 0;
            int columnCount = 0;
            foreach (var si in lstSignalInfo)
            {
                Signal sobj = m_FindSignal.FindSignal(si.RunSerialNumber, si.SignalType, si.SerialNumber);
                GetExportData(sobj, ref ydata, ref xdata, ref rowCount, ref columnCount);
               

                OfficeReport.Excel.OpenXmlExcel excel = new OfficeReport.Excel.OpenXmlExcel();
                try
                {
                    excel.CreateExcel(filePath, 1);
                    excel.SetSheetIndex(1, null);

                    var rows = new OfficeReport.Excel.Writers.ExcelRowsSet();

                    for (int i = 0; i < rowCount; i++)
                    {
                        var row =new OfficeReport.Excel.Writers.ExcelRow();

                        for (int j = 0; j < columnCount; j++)
                        {
                            // ydata is row-major and cells are 1-based. With columnCount 4, i=1
                            // and j=2 take ydata[6] into row 2, column 3.
                            AddExcelCell(i + 1, j + 1, ydata[i * columnCount + j], ref row);
                        }
                        rows.Add(row);
                    }

                    excel.AddRow(rows);

                    if (!result)
                    {
                        result = true;
                    }
                }
                catch
                {
                }
                finally
                {
                    // Close runs whether or not the write threw; a thrown write is swallowed and
                    // result stays false.
                    excel.Close();
                }
            }

            return result;
        }

       

        /// <summary>
        /// X holds the row index and Y the column index. The cell is added to the row passed by
        /// reference.
        /// </summary>
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref OfficeReport.Excel.Writers.ExcelRow excelRow)
        {
            var excelcell = new OfficeReport.Excel.Writers.ExcelCell();

            excelcell.X = rowIndex;
            excelcell.Y = columnIndex;
            excelcell.Value = val;


            excelRow.Cells.Add(excelcell);

        }
    }
    
}
