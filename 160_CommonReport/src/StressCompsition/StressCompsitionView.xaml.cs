/*
 * A report page that finds the project's active signals of type 99. For each one with exactly
 * three destination signals and two source signals, it reads the full data of the press, force and
 * com outputs and keeps the sample where the press value is largest. The results fill a table in
 * the view with two rows per result. FillData writes them, together with the number and date text,
 * into the export parameters as comma-separated lines. SetParam must run first, because InitUI
 * needs the project, and each call rebuilds the table.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using ExportDataPlugin;

namespace CommonReport.StressCompsition
{
    /// <summary>
    /// StressCompsitionView.xaml 的交互逻辑
    /// </summary>
    public partial class StressCompsitionView : UserControl, IReport
    {
        /// <summary>
        /// This sets the decimal places for the table cells. FillData rounds with its own literal
        /// 4.
        /// </summary>
        private const int Digital = 4;      // 数值精度
        IProject m_Project;
        PreviewControl.CommonChart m_CommonChart;
        PreviewControl.DataPreview dataPreview;

        /// <summary>
        /// Filled by InitUI and read by FillData, this list stays empty until SetParam has run.
        /// </summary>
        List<PressComOutputInfo> lstComForceInfo;

        Style ParagraphStyle;
        Style TableCellStyle;

        public StressCompsitionView()
        {
            InitializeComponent();

            // TryFindResource returns null when a key is missing, and cells then get no style.
            ParagraphStyle = TryFindResource("ParagraphStyle") as Style;
            TableCellStyle = TryFindResource("TableCellStyle") as Style;

            lstComForceInfo = new List<PressComOutputInfo>();
        }

        public void SetParam(IProject _IProject, PreviewControl.CommonChart baseControl, PreviewControl.DataPreview dataPreview)
        {
            m_Project = _IProject;
            this.dataPreview = dataPreview;
            m_CommonChart = baseControl;
            InitUI();
        }
        void ClearRows()
        {
            // ClearRows keeps the fixed rows row1 and row2 and removes every other row. The rows
            // are gathered first because removing from a collection while enumerating it throws.
            TableRowCollection rows = rowGroup.Rows;
            List<TableRow> lstTableRow = new List<TableRow>();

            foreach (TableRow row in rows)
            {
                if (row != row1 && row != row2)
                {
                    lstTableRow.Add(row);
                }
            }
            foreach (TableRow item in lstTableRow)
            {
                rowGroup.Rows.Remove(item);
            }

        }
        void ClearText()
        {
            ParagraphStatName.Inlines.Clear();
        }
        void InitUI()
        {
            // Clearing first means repeated SetParam calls replace the rows and the heading rather
            // than adding to them.
            lstComForceInfo.Clear();
            ClearRows();
            ClearText();
            List<Algorithm.Signal> lstSignal = new List<Signal>();
            List<int> types = new List<int>() { 99 };
            // Only type 99 is requested, and GetPressComOutInfo checks the type again for each
            // signal.
            m_Project.FindActiveRunSignal(types, ref lstSignal, false, false);
            lstComForceInfo = GetPressComOutInfo(lstSignal);



            if (lstComForceInfo == null)
            {
                lstComForceInfo = new List<PressComOutputInfo>();
                return;
            }
            if (lstComForceInfo.Count == 0)
            {
                return;
            }
            // Only the first result's statistic name is shown as the heading.
            ParagraphStatName.Inlines.Add(CreateaRun(lstComForceInfo[0].strStatName));
            for (int i = 0; i < lstComForceInfo.Count; i++)
            {
                PressComOutputInfo info = lstComForceInfo[i];
                // Results are numbered from 1 in the table.
                List<TableRow> lstTableRow = CreateTableRow(info, i + 1);
                for (int j = 0; j < lstTableRow.Count; j++)
                {

                    rowGroup.Rows.Add(lstTableRow[j]);
                }
            }
        }

        List<TableRow> CreateTableRow(PressComOutputInfo info, int index)
        {
            List<TableRow> lstTableRow = new List<TableRow>();

            TableRow row1 = new TableRow();
            // The index cell and the press cell span two rows, so the second row holds only the Y
            // name and value, under the X columns. Example: result 1 gives "1 | X name | X value |
            // press" over "Y name | Y value".
            row1.Cells.Add(CreateTableCell(2, index.ToString()));
            row1.Cells.Add(CreateTableCell(1, info.strXName));
            row1.Cells.Add(CreateTableCell(1, ObdeVio.ExtFun.Round(info.XValue, Digital).ToString()));
            row1.Cells.Add(CreateTableCell(2, ObdeVio.ExtFun.Round(info.PressValue, Digital).ToString()));
            lstTableRow.Add(row1);

            TableRow row2 = new TableRow();
            row2.Cells.Add(CreateTableCell(1, info.strYName));
            row2.Cells.Add(CreateTableCell(1, ObdeVio.ExtFun.Round(info.YValue, Digital).ToString()));
            lstTableRow.Add(row2);
            return lstTableRow;
        }
        private TableCell CreateTableCell(int rowSpan, string str)
        {
            TableCell cell = new TableCell();

            cell.Style = TableCellStyle;
            cell.RowSpan = rowSpan;
            Paragraph para = new Paragraph();
            para.Style = ParagraphStyle;
            para.Inlines.Add(CreateaRun(str));
            cell.Blocks.Add(para);

            return cell;
        }
        private Run CreateaRun(string str)
        {
            Run run = new Run();
            run.Text = str;
            return run;
        }

        #region IReport 成员

        public bool FillData(ExportDataPlugin.ExportUserSelTmpParam param)
        {
            bool IsRight = true;
            List<string> lstForceCom = new List<string>();
            // The number and date are copied as typed, with no checks.
            param.m_FroceComNo = txtNo.Text;
            param.m_ForceComDate = txtDate.Text;
            if (lstComForceInfo != null && lstComForceInfo.Count > 0)
            {
                for (int i = 0; i < lstComForceInfo.Count; i++)
                {
                    PressComOutputInfo pair = lstComForceInfo[i];
                    string strForceCom = "";
                    // Each line holds the statistic name, X name, X value, Y name, Y value, press
                    // name and press value, with numbers rounded to 4 decimals.
                    strForceCom += pair.strStatName + ",";
                    strForceCom += pair.strXName + ",";
                    strForceCom += ObdeVio.ExtFun.Round(pair.XValue, 4).ToString() + ",";
                    strForceCom += pair.strYName + ",";
                    strForceCom += ObdeVio.ExtFun.Round(pair.YValue, 4).ToString() + ",";
                    strForceCom += pair.strPressName + ",";
                    strForceCom += ObdeVio.ExtFun.Round(pair.PressValue, 4).ToString();
                    lstForceCom.Add(strForceCom);
                }
            }
            // The list is always assigned, even when empty, and the method always returns true.
            param.lstForceCom = lstForceCom;
            return IsRight;
        }

        public void Dispose()
        {
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        List<PressComOutputInfo> GetPressComOutInfo(List<Signal> lstSignal)
        {
            List<PressComOutputInfo> lstInfo = new List<PressComOutputInfo>();

            for (int i = 0; i < lstSignal.Count; i++)
            {
                if (lstSignal[i].GetSignalType() == 99)
                {
                    List<Signal> lstDstSignal = lstSignal[i].GetDesSignals();
                    List<Signal> lstSrcSignal = lstSignal[i].GetSourceSignals();

                    // A signal with any other count of destination or source signals adds no
                    // result.
                    if (lstDstSignal.Count == 3 && lstSrcSignal.Count == 2)
                    {
                        Signal signalForce = null;
                        Signal signalCom = null;
                        Signal signalPress = null;
                        string strPressStatType = "";
                        for (int j = 0; j < lstDstSignal.Count; j++)
                        {
                            // A type 99 destination is taken as the press signal. A type 98
                            // destination is force when PressType is 0 and com otherwise. A later
                            // match overwrites an earlier one, and the statistic type comes from
                            // the last type 98 signal that has one.
                            if (lstDstSignal[j].GetSignalType() == 99)
                            {
                                signalPress = lstDstSignal[j];
                            }

                            if (lstDstSignal[j].GetSignalType() == 98)
                            {
                                object objTmp;
                                if (lstDstSignal[j].GetParamValue("PressType", null, out objTmp))
                                {
                                    // PressType must hold a boxed int, or the cast throws.
                                    int nTmp = (int)objTmp;
                                    if (nTmp == 0)
                                    {
                                        signalForce = lstDstSignal[j];
                                    }
                                    else
                                    {
                                        signalCom = lstDstSignal[j];
                                    }
                                }

                                if (lstDstSignal[j].GetParamValue("PressStatType", null, out objTmp))
                                {
                                    strPressStatType = (string)objTmp;
                                }
                            }
                        }

                        if (signalForce != null && signalCom != null && signalPress != null)
                        {
                            long total = signalPress.GetTotalDataCount();
                            // The full length is read. Example: 5000 samples at 1000 Hz gives 5
                            // seconds.
                            double totalTime = total / signalPress.GetSampleFreq();
                            double[] press = null, force = null, com = null;
                            double[] maxMin = null;
                            long c1 = ExportDataProvider.GetDataEx(signalPress, 0, 0, 0, totalTime, 0, total, out press, out maxMin);
                            long c2 = ExportDataProvider.GetDataEx(signalForce, 0, 0, 0, totalTime, 0, total, out force, out maxMin);
                            long c3 = ExportDataProvider.GetDataEx(signalCom, 0, 0, 0, totalTime, 0, total, out com, out maxMin);
                            // All three reads must return the same non-zero count. The loop below
                            // indexes force and com up to press.Length, relying on the matching
                            // counts.
                            if (c1 == c2 && c1 == c3 && c1 != 0)
                            {
                                PressComOutputInfo PressComOutInfo = new PressComOutputInfo();
                                // The X and Y names come from the first and second source signals,
                                // while their values come from the force and com destination
                                // signals.
                                PressComOutInfo.strXName = lstSrcSignal[0].GetName();
                                PressComOutInfo.XValue = force[0];
                                PressComOutInfo.strYName = lstSrcSignal[1].GetName();
                                PressComOutInfo.YValue = com[0];
                                PressComOutInfo.strPressName = signalPress.GetName();
                                PressComOutInfo.PressValue = press[0];
                                // The statistic name is the PressStatType text followed by "max".
                                PressComOutInfo.strStatName = strPressStatType + "max";
                                for (int j = 1; j < press.Length; j++)
                                {

                                    // The strict comparison keeps the first of several equal
                                    // maxima, and X and Y are taken at that same index. Example:
                                    // press values [2, 5, 5] select index 1.
                                    if (press[j] > PressComOutInfo.PressValue)
                                    {
                                        PressComOutInfo.XValue = force[j];
                                        PressComOutInfo.YValue = com[j];
                                        PressComOutInfo.PressValue = press[j];
                                    }
                                }
                                lstInfo.Add(PressComOutInfo);
                            }
                        }
                    }
                }
            }
            return lstInfo;
        }
        #endregion
    }

}
