/*
 * Builds an Excel workbook from selected tables of a PlaneChannelParam on a background thread that
 * starts as soon as an Export is constructed. The constructor stores the inputs and starts the
 * thread. The thread routes through the static DealExport into SaveExcel and then Save. Save
 * writes one sheet per requested page index in a fixed 28-row by 11-column layout, then saves to
 * m_filePath and closes the workbook. Each measured value goes through SetCellValue, which
 * compares it with a limit from the same PlaneChannelParam and recolours its font when the value
 * is higher. Progress and completion are reported through IMainController tips, and the outcome is
 * left in the public m_IsSuccess flag.
 */
using System.Threading;
using System.Collections.Generic;
using Common;
using System;

namespace ViewControl
{
    public class Export
    {
        /// <summary>
        /// Supplies the environment header values, the list of tables to export and the per-cell
        /// limits read by SetCellValue.
        /// </summary>
        private PlaneChannelParam m_PlaneChannelParam;
        /// <summary>
        /// Receives the progress tip for each page, the completion tip, and the HideTip call that
        /// always runs when Save ends.
        /// </summary>
        private IMainController m_MainController;

        /// <summary>
        /// Destination path passed to the workbook save once every sheet has been written.
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// Set only by CreateThread and cleared by SaveExcel when the export loop finishes, so a
        /// non-null value means the worker is still running.
        /// </summary>
        private Thread m_Thread;
        /// <summary>
        /// Loop condition for SaveExcel; set true in the constructor and cleared in Save's finally
        /// block.
        /// </summary>
        private bool m_IsExporting;
        /// <summary>
        /// Outcome flag: Save sets it to true before writing and to false if anything inside its
        /// try block throws; it stays false until Save begins.
        /// </summary>
        public bool m_IsSuccess;

        /// <summary>
        /// Indices into m_PlaneChannelParam.m_lstTableParam, not table IDs; each one produces one
        /// sheet, in list order.
        /// </summary>
        private List<int> m_Page;

        /// <summary>
        /// Construction alone triggers the export: the thread starts before the constructor
        /// returns, so every field it reads must be assigned above that call.
        /// </summary>
        public Export(PlaneChannelParam _PlaneChannelParam, List<int> page, string filePath, IMainController _MainController)
        {
            m_PlaneChannelParam = _PlaneChannelParam;
            m_MainController = _MainController;
            m_filePath = filePath;
            m_Page = page;
            // Must be true before the thread starts, or SaveExcel would skip Save entirely.
            m_IsExporting = true;
            CreateThread();
        }

        private void CreateThread()
        {
            // The null check starts at most one worker per instance while a previous run is still
            // active.
            if (m_Thread == null)
            {
                m_Thread = new Thread(DealExport);
                // A background thread does not keep the process alive, so closing the application
                // can end an export mid-write.
                m_Thread.IsBackground = true;
                // The instance is passed as the thread argument because DealExport is static and
                // casts it back.
                m_Thread.Start(this);
            }
        }

        private static void DealExport(object obj)
        {
            // The cast only succeeds because CreateThread always passes an Export; any other
            // argument would throw InvalidCastException on the worker thread.
            Export exportObj = (Export)obj;
            exportObj.SaveExcel();
        }

        public void SaveExcel()
        {
            // Save always clears m_IsExporting in its finally block, whether it succeeds or
            // throws, so this loop body runs exactly once per thread.
            while (m_IsExporting)
                Save();
            // Clearing the reference lets CreateThread start a new worker again on this instance.
            m_Thread = null;
        }

        private void Save()
        {
            // Optimistic start; only the catch block below turns it false.
            m_IsSuccess = true;
            // Opens the workbook that the AddSheet, DelSheet, Save and Close calls below operate
            // on.
            MSOffice.MSExcel.Create(false);
            List<TableParam> lstTableParam= m_PlaneChannelParam.m_lstTableParam;
            try
            {
                // An empty page list adds no sheets, but the sheet deletion and save after the
                // loop still run.
                foreach (var i in m_Page)
                {
                    // The tip shows the index plus one, so index 0 displays as 1.
                    m_MainController.ShowTip(string.Format(ObdeVio.MultiLanguage.GetText(51492), (i + 1)), false);
                    // An index outside the list throws ArgumentOutOfRangeException, which the
                    // catch turns into m_IsSuccess = false.
                    TableParam itt = lstTableParam[i];
                    // Sheets are named from the table's ID, not the page index: a table with ID 0
                    // gets a sheet named "1".
                    MSOffice.MSExcel.AddSheet((itt.ID+1).ToString());
                    // Rows 1 and 2 form the environment header. Labels and the date, temperature,
                    // humidity and atmosphere values sit in merged column ranges, with column 11
                    // holding a single-cell text.
                    MSOffice.MSExcel.SetMergeCellValue(1, 1, 2, ObdeVio.MultiLanguage.GetText(51452));
                    MSOffice.MSExcel.SetMergeCellValue(1, 3, 5, m_PlaneChannelParam.Date);
                    MSOffice.MSExcel.SetMergeCellValue(1, 6, 7, ObdeVio.MultiLanguage.GetText(51453));
                    MSOffice.MSExcel.SetMergeCellValue(1, 8, 10, m_PlaneChannelParam.Temperature);
                    MSOffice.MSExcel.SetCellValue(1, 11, ObdeVio.MultiLanguage.GetText(51495));
                    MSOffice.MSExcel.SetMergeCellValue(2, 1, 2, ObdeVio.MultiLanguage.GetText(51454));
                    MSOffice.MSExcel.SetMergeCellValue(2, 3, 4, m_PlaneChannelParam.Humidity);
                    MSOffice.MSExcel.SetCellValue(2, 5, ObdeVio.MultiLanguage.GetText(51496));
                    MSOffice.MSExcel.SetMergeCellValue(2, 6, 7, ObdeVio.MultiLanguage.GetText(51455));
                    MSOffice.MSExcel.SetMergeCellValue(2, 8, 10, m_PlaneChannelParam.Atmosphere);
                    MSOffice.MSExcel.SetCellValue(2, 11, ObdeVio.MultiLanguage.GetText(51494));
                    // Row 3 is the column header for the table's own fields, and row 4 holds those
                    // values under the same merged ranges.
                    MSOffice.MSExcel.SetCellValue(3, 1, ObdeVio.MultiLanguage.GetText(51482));
                    MSOffice.MSExcel.SetMergeCellValue(3, 2, 4, ObdeVio.MultiLanguage.GetText(51483));
                    MSOffice.MSExcel.SetMergeCellValue(3, 5, 7, ObdeVio.MultiLanguage.GetText(51484));
                    MSOffice.MSExcel.SetMergeCellValue(3, 8, 11, ObdeVio.MultiLanguage.GetText(51485));
                    // Column 1 is merged over rows 4 to 28, so the sequence number spans all three
                    // measurement blocks below.
                    MSOffice.MSExcel.SetMergeRowValue(4, 28, 1, itt.SequenceNumber);
                    MSOffice.MSExcel.SetMergeCellValue(4, 2, 4, itt.Number);
                    MSOffice.MSExcel.SetMergeCellValue(4, 5, 7, itt.Posion);
                    MSOffice.MSExcel.SetMergeCellValue(4, 8, 11, itt.Attribute);
                    //Left
                    MSOffice.MSExcel.SetMergeRowValue(5, 6, 2, ObdeVio.MultiLanguage.GetText(51464));
                    // Rows 5 to 12 form the first block. Two header rows have columns 2 and 3
                    // merged vertically and a title merged across columns 4 to 11, followed by two
                    // groups of three data rows.
                    MSOffice.MSExcel.SetMergeRowValue(5, 6, 3, ObdeVio.MultiLanguage.GetText(51465));
                    MSOffice.MSExcel.SetMergeCellValue(5, 4, 11, ObdeVio.MultiLanguage.GetText(51466));
                    MSOffice.MSExcel.SetCellValue(6, 4, ObdeVio.MultiLanguage.GetText(51469));
                    MSOffice.MSExcel.SetCellValue(6, 5, ObdeVio.MultiLanguage.GetText(51470));
                    MSOffice.MSExcel.SetCellValue(6, 6, ObdeVio.MultiLanguage.GetText(51471));
                    MSOffice.MSExcel.SetCellValue(6, 7, ObdeVio.MultiLanguage.GetText(51472));
                    MSOffice.MSExcel.SetCellValue(6, 8, ObdeVio.MultiLanguage.GetText(51473));
                    MSOffice.MSExcel.SetCellValue(6, 9, ObdeVio.MultiLanguage.GetText(51474));
                    MSOffice.MSExcel.SetCellValue(6, 10, ObdeVio.MultiLanguage.GetText(51475));
                    MSOffice.MSExcel.SetCellValue(6, 11, ObdeVio.MultiLanguage.GetText(51476));
                    // Each group's column 2 label is derived from the table ID: the first group
                    // gets ID*2+1 and the second ID*2+2. For ID 3 that gives "7*" and "8*".
                    MSOffice.MSExcel.SetMergeRowValue(7, 9, 2, (itt.ID * 2 + 1).ToString() + "*");
                    MSOffice.MSExcel.SetCellValue(7, 3, ObdeVio.MultiLanguage.GetText(51477));
                    MSOffice.MSExcel.SetCellValue(8, 3, ObdeVio.MultiLanguage.GetText(51478));
                    MSOffice.MSExcel.SetCellValue(9, 3, ObdeVio.MultiLanguage.GetText(51479));
                    // The last two arguments pick the limit: block 0 for this section, and the
                    // column offset 0 to 7 that matches columns 4 to 11.
                    SetCellValue(7, 4, itt.Left_1X_0, 0, 0);
                    SetCellValue(7, 5, itt.Left_1X_1, 0, 1);
                    SetCellValue(7, 6, itt.Left_1X_2, 0, 2);
                    SetCellValue(7, 7, itt.Left_1X_3, 0, 3);
                    SetCellValue(7, 8, itt.Left_1X_4, 0, 4);
                    SetCellValue(7, 9, itt.Left_1X_5, 0, 5);
                    SetCellValue(7, 10, itt.Left_1X_6, 0, 6);
                    SetCellValue(7, 11, itt.Left_1X_7, 0, 7);

                    SetCellValue(8, 4, itt.Left_1Y_0, 0, 0);
                    SetCellValue(8, 5, itt.Left_1Y_1, 0, 1);
                    SetCellValue(8, 6, itt.Left_1Y_2, 0, 2);
                    SetCellValue(8, 7, itt.Left_1Y_3, 0, 3);
                    SetCellValue(8, 8, itt.Left_1Y_4, 0, 4);
                    SetCellValue(8, 9, itt.Left_1Y_5, 0, 5);
                    SetCellValue(8, 10, itt.Left_1Y_6, 0, 6);
                    SetCellValue(8, 11, itt.Left_1Y_7, 0, 7);

                    SetCellValue(9, 4, itt.Left_1SUM_0, 0, 0);
                    SetCellValue(9, 5, itt.Left_1SUM_1, 0, 1);
                    SetCellValue(9, 6, itt.Left_1SUM_2, 0, 2);
                    SetCellValue(9, 7, itt.Left_1SUM_3, 0, 3);
                    SetCellValue(9, 8, itt.Left_1SUM_4, 0, 4);
                    SetCellValue(9, 9, itt.Left_1SUM_5, 0, 5);
                    SetCellValue(9, 10, itt.Left_1SUM_6, 0, 6);
                    SetCellValue(9, 11, itt.Left_1SUM_7, 0, 7);

                    // Second group of the first block, with the same three-row label pattern and
                    // the ID*2+2 label.
                    MSOffice.MSExcel.SetMergeRowValue(10, 12, 2, (itt.ID * 2 + 2).ToString() + "*");
                    MSOffice.MSExcel.SetCellValue(10, 3, ObdeVio.MultiLanguage.GetText(51477));
                    MSOffice.MSExcel.SetCellValue(11, 3, ObdeVio.MultiLanguage.GetText(51478));
                    MSOffice.MSExcel.SetCellValue(12, 3, ObdeVio.MultiLanguage.GetText(51479));
                    SetCellValue(10, 4, itt.Left_2X_0, 0, 0);
                    SetCellValue(10, 5, itt.Left_2X_1, 0, 1);
                    SetCellValue(10, 6, itt.Left_2X_2, 0, 2);
                    SetCellValue(10, 7, itt.Left_2X_3, 0, 3);
                    SetCellValue(10, 8, itt.Left_2X_4, 0, 4);
                    SetCellValue(10, 9, itt.Left_2X_5, 0, 5);
                    SetCellValue(10, 10, itt.Left_2X_6, 0, 6);
                    SetCellValue(10, 11, itt.Left_2X_7, 0, 7);

                    SetCellValue(11, 4, itt.Left_2Y_0, 0, 0);
                    SetCellValue(11, 5, itt.Left_2Y_1, 0, 1);
                    SetCellValue(11, 6, itt.Left_2Y_2, 0, 2);
                    SetCellValue(11, 7, itt.Left_2Y_3, 0, 3);
                    SetCellValue(11, 8, itt.Left_2Y_4, 0, 4);
                    SetCellValue(11, 9, itt.Left_2Y_5, 0, 5);
                    SetCellValue(11, 10, itt.Left_2Y_6, 0, 6);
                    SetCellValue(11, 11, itt.Left_2Y_7, 0, 7);

                    SetCellValue(12, 4, itt.Left_2SUM_0, 0, 0);
                    SetCellValue(12, 5, itt.Left_2SUM_1, 0, 1);
                    SetCellValue(12, 6, itt.Left_2SUM_2, 0, 2);
                    SetCellValue(12, 7, itt.Left_2SUM_3, 0, 3);
                    SetCellValue(12, 8, itt.Left_2SUM_4, 0, 4);
                    SetCellValue(12, 9, itt.Left_2SUM_5, 0, 5);
                    SetCellValue(12, 10, itt.Left_2SUM_6, 0, 6);
                    SetCellValue(12, 11, itt.Left_2SUM_7, 0, 7);
                    //Right
                    MSOffice.MSExcel.SetMergeRowValue(13, 14, 2, ObdeVio.MultiLanguage.GetText(51464));
                    // Rows 13 to 20 repeat the first block's structure with block index 1 for the
                    // limits and a different title text.
                    MSOffice.MSExcel.SetMergeRowValue(13, 14, 3, ObdeVio.MultiLanguage.GetText(51465));
                    MSOffice.MSExcel.SetMergeCellValue(13, 4, 11, ObdeVio.MultiLanguage.GetText(51467));
                    MSOffice.MSExcel.SetCellValue(14, 4, ObdeVio.MultiLanguage.GetText(51469));
                    MSOffice.MSExcel.SetCellValue(14, 5, ObdeVio.MultiLanguage.GetText(51470));
                    MSOffice.MSExcel.SetCellValue(14, 6, ObdeVio.MultiLanguage.GetText(51471));
                    MSOffice.MSExcel.SetCellValue(14, 7, ObdeVio.MultiLanguage.GetText(51472));
                    MSOffice.MSExcel.SetCellValue(14, 8, ObdeVio.MultiLanguage.GetText(51473));
                    MSOffice.MSExcel.SetCellValue(14, 9, ObdeVio.MultiLanguage.GetText(51474));
                    MSOffice.MSExcel.SetCellValue(14, 10, ObdeVio.MultiLanguage.GetText(51475));
                    MSOffice.MSExcel.SetCellValue(14, 11, ObdeVio.MultiLanguage.GetText(51476));

                    // Both groups' labels repeat the first block's values, so for the same table,
                    // rows 7, 15 and 23 carry identical text.
                    MSOffice.MSExcel.SetMergeRowValue(15, 17, 2, (itt.ID * 2 + 1).ToString() + "*");
                    MSOffice.MSExcel.SetCellValue(15, 3, ObdeVio.MultiLanguage.GetText(51477));
                    MSOffice.MSExcel.SetCellValue(16, 3, ObdeVio.MultiLanguage.GetText(51478));
                    MSOffice.MSExcel.SetCellValue(17, 3, ObdeVio.MultiLanguage.GetText(51479));
                    // Limits for this section come from block index 1, with the same column
                    // offsets 0 to 7.
                    SetCellValue(15, 4, itt.Right_1X_0, 1, 0);
                    SetCellValue(15, 5, itt.Right_1X_1, 1, 1);
                    SetCellValue(15, 6, itt.Right_1X_2, 1, 2);
                    SetCellValue(15, 7, itt.Right_1X_3, 1, 3);
                    SetCellValue(15, 8, itt.Right_1X_4, 1, 4);
                    SetCellValue(15, 9, itt.Right_1X_5, 1, 5);
                    SetCellValue(15, 10, itt.Right_1X_6, 1, 6);
                    SetCellValue(15, 11, itt.Right_1X_7, 1, 7);

                    SetCellValue(16, 4, itt.Right_1Y_0, 1, 0);
                    SetCellValue(16, 5, itt.Right_1Y_1, 1, 1);
                    SetCellValue(16, 6, itt.Right_1Y_2, 1, 2);
                    SetCellValue(16, 7, itt.Right_1Y_3, 1, 3);
                    SetCellValue(16, 8, itt.Right_1Y_4, 1, 4);
                    SetCellValue(16, 9, itt.Right_1Y_5, 1, 5);
                    SetCellValue(16, 10, itt.Right_1Y_6, 1, 6);
                    SetCellValue(16, 11, itt.Right_1Y_7, 1, 7);

                    SetCellValue(17, 4, itt.Right_1SUM_0, 1, 0);
                    SetCellValue(17, 5, itt.Right_1SUM_1, 1, 1);
                    SetCellValue(17, 6, itt.Right_1SUM_2, 1, 2);
                    SetCellValue(17, 7, itt.Right_1SUM_3, 1, 3);
                    SetCellValue(17, 8, itt.Right_1SUM_4, 1, 4);
                    SetCellValue(17, 9, itt.Right_1SUM_5, 1, 5);
                    SetCellValue(17, 10, itt.Right_1SUM_6, 1, 6);
                    SetCellValue(17, 11, itt.Right_1SUM_7, 1, 7);
                    // Second group of this block, rows 18 to 20.
                    MSOffice.MSExcel.SetMergeRowValue(18, 20, 2, (itt.ID * 2 + 2).ToString() + "*");
                    MSOffice.MSExcel.SetCellValue(18, 3, ObdeVio.MultiLanguage.GetText(51477));
                    MSOffice.MSExcel.SetCellValue(19, 3, ObdeVio.MultiLanguage.GetText(51478));
                    MSOffice.MSExcel.SetCellValue(20, 3, ObdeVio.MultiLanguage.GetText(51479));
                    SetCellValue(18, 4, itt.Right_2X_0, 1, 0);
                    SetCellValue(18, 5, itt.Right_2X_1, 1, 1);
                    SetCellValue(18, 6, itt.Right_2X_2, 1, 2);
                    SetCellValue(18, 7, itt.Right_2X_3, 1, 3);
                    SetCellValue(18, 8, itt.Right_2X_4, 1, 4);
                    SetCellValue(18, 9, itt.Right_2X_5, 1, 5);
                    SetCellValue(18, 10, itt.Right_2X_6, 1, 6);
                    SetCellValue(18, 11, itt.Right_2X_7, 1, 7);

                    SetCellValue(19, 4, itt.Right_2Y_0, 1, 0);
                    SetCellValue(19, 5, itt.Right_2Y_1, 1, 1);
                    SetCellValue(19, 6, itt.Right_2Y_2, 1, 2);
                    SetCellValue(19, 7, itt.Right_2Y_3, 1, 3);
                    SetCellValue(19, 8, itt.Right_2Y_4, 1, 4);
                    SetCellValue(19, 9, itt.Right_2Y_5, 1, 5);
                    SetCellValue(19, 10, itt.Right_2Y_6, 1, 6);
                    SetCellValue(19, 11, itt.Right_2Y_7, 1, 7);

                    SetCellValue(20, 4, itt.Right_2SUM_0, 1, 0);
                    SetCellValue(20, 5, itt.Right_2SUM_1, 1, 1);
                    SetCellValue(20, 6, itt.Right_2SUM_2, 1, 2);
                    SetCellValue(20, 7, itt.Right_2SUM_3, 1, 3);
                    SetCellValue(20, 8, itt.Right_2SUM_4, 1, 4);
                    SetCellValue(20, 9, itt.Right_2SUM_5, 1, 5);
                    SetCellValue(20, 10, itt.Right_2SUM_6, 1, 6);
                    SetCellValue(20, 11, itt.Right_2SUM_7, 1, 7);
                    //Double
                    MSOffice.MSExcel.SetMergeRowValue(21, 22, 2, ObdeVio.MultiLanguage.GetText(51464));
                    // Rows 21 to 28 repeat the structure once more with block index 2. The row-22
                    // column headers use their own text set instead of the one used in rows 6 and
                    // 14.
                    MSOffice.MSExcel.SetMergeRowValue(21, 22, 3, ObdeVio.MultiLanguage.GetText(51465));
                    MSOffice.MSExcel.SetMergeCellValue(21, 4, 11, ObdeVio.MultiLanguage.GetText(51468));
                    MSOffice.MSExcel.SetCellValue(22, 4, ObdeVio.MultiLanguage.GetText(51501));
                    MSOffice.MSExcel.SetCellValue(22, 5, ObdeVio.MultiLanguage.GetText(51502));
                    MSOffice.MSExcel.SetCellValue(22, 6, ObdeVio.MultiLanguage.GetText(51503));
                    MSOffice.MSExcel.SetCellValue(22, 7, ObdeVio.MultiLanguage.GetText(51504));
                    MSOffice.MSExcel.SetCellValue(22, 8, ObdeVio.MultiLanguage.GetText(51505));
                    MSOffice.MSExcel.SetCellValue(22, 9, ObdeVio.MultiLanguage.GetText(51506));
                    MSOffice.MSExcel.SetCellValue(22, 10, ObdeVio.MultiLanguage.GetText(51507));
                    MSOffice.MSExcel.SetCellValue(22, 11, ObdeVio.MultiLanguage.GetText(51508));
                    // The column 2 merge for the first group ends at row 25, and the second
                    // group's merge ends at row 28, the same row where column 1's merge ends.
                    MSOffice.MSExcel.SetMergeRowValue(23, 25, 2, (itt.ID * 2 + 1).ToString() + "*");
                    MSOffice.MSExcel.SetCellValue(23, 3, ObdeVio.MultiLanguage.GetText(51477));
                    MSOffice.MSExcel.SetCellValue(24, 3, ObdeVio.MultiLanguage.GetText(51478));
                    MSOffice.MSExcel.SetCellValue(25, 3, ObdeVio.MultiLanguage.GetText(51479));
                    // Limits for this section come from block index 2.
                    SetCellValue(23, 4, itt.Double_1X_0, 2, 0);
                    SetCellValue(23, 5, itt.Double_1X_1, 2, 1);
                    SetCellValue(23, 6, itt.Double_1X_2, 2, 2);
                    SetCellValue(23, 7, itt.Double_1X_3, 2, 3);
                    SetCellValue(23, 8, itt.Double_1X_4, 2, 4);
                    SetCellValue(23, 9, itt.Double_1X_5, 2, 5);
                    SetCellValue(23, 10, itt.Double_1X_6, 2, 6);
                    SetCellValue(23, 11, itt.Double_1X_7, 2, 7);

                    SetCellValue(24, 4, itt.Double_1Y_0, 2, 0);
                    SetCellValue(24, 5, itt.Double_1Y_1, 2, 1);
                    SetCellValue(24, 6, itt.Double_1Y_2, 2, 2);
                    SetCellValue(24, 7, itt.Double_1Y_3, 2, 3);
                    SetCellValue(24, 8, itt.Double_1Y_4, 2, 4);
                    SetCellValue(24, 9, itt.Double_1Y_5, 2, 5);
                    SetCellValue(24, 10, itt.Double_1Y_6, 2, 6);
                    SetCellValue(24, 11, itt.Double_1Y_7, 2, 7);

                    SetCellValue(25, 4, itt.Double_1SUM_0, 2, 0);
                    SetCellValue(25, 5, itt.Double_1SUM_1, 2, 1);
                    SetCellValue(25, 6, itt.Double_1SUM_2, 2, 2);
                    SetCellValue(25, 7, itt.Double_1SUM_3, 2, 3);
                    SetCellValue(25, 8, itt.Double_1SUM_4, 2, 4);
                    SetCellValue(25, 9, itt.Double_1SUM_5, 2, 5);
                    SetCellValue(25, 10, itt.Double_1SUM_6, 2, 6);
                    SetCellValue(25, 11, itt.Double_1SUM_7, 2, 7);
                    // Final group; row 28 is the last row written on each sheet.
                    MSOffice.MSExcel.SetMergeRowValue(26, 28, 2, (itt.ID * 2 + 2).ToString() + "*");
                    MSOffice.MSExcel.SetCellValue(26, 3, ObdeVio.MultiLanguage.GetText(51477));
                    MSOffice.MSExcel.SetCellValue(27, 3, ObdeVio.MultiLanguage.GetText(51478));
                    MSOffice.MSExcel.SetCellValue(28, 3, ObdeVio.MultiLanguage.GetText(51479));
                    SetCellValue(26, 4, itt.Double_2X_0, 2, 0);
                    SetCellValue(26, 5, itt.Double_2X_1, 2, 1);
                    SetCellValue(26, 6, itt.Double_2X_2, 2, 2);
                    SetCellValue(26, 7, itt.Double_2X_3, 2, 3);
                    SetCellValue(26, 8, itt.Double_2X_4, 2, 4);
                    SetCellValue(26, 9, itt.Double_2X_5, 2, 5);
                    SetCellValue(26, 10, itt.Double_2X_6, 2, 6);
                    SetCellValue(26, 11, itt.Double_2X_7, 2, 7);

                    SetCellValue(27, 4, itt.Double_2Y_0, 2, 0);
                    SetCellValue(27, 5, itt.Double_2Y_1, 2, 1);
                    SetCellValue(27, 6, itt.Double_2Y_2, 2, 2);
                    SetCellValue(27, 7, itt.Double_2Y_3, 2, 3);
                    SetCellValue(27, 8, itt.Double_2Y_4, 2, 4);
                    SetCellValue(27, 9, itt.Double_2Y_5, 2, 5);
                    SetCellValue(27, 10, itt.Double_2Y_6, 2, 6);
                    SetCellValue(27, 11, itt.Double_2Y_7, 2, 7);

                    SetCellValue(28, 4, itt.Double_2SUM_0, 2, 0);
                    SetCellValue(28, 5, itt.Double_2SUM_1, 2, 1);
                    SetCellValue(28, 6, itt.Double_2SUM_2, 2, 2);
                    SetCellValue(28, 7, itt.Double_2SUM_3, 2, 3);
                    SetCellValue(28, 8, itt.Double_2SUM_4, 2, 4);
                    SetCellValue(28, 9, itt.Double_2SUM_5, 2, 5);
                    SetCellValue(28, 10, itt.Double_2SUM_6, 2, 6);
                    SetCellValue(28, 11, itt.Double_2SUM_7, 2, 7);
                }
                // Runs only after every requested sheet has been added, and it removes the sheet
                // at position 1 of the workbook.
                MSOffice.MSExcel.DelSheet(1);
                // Writing the file, closing the workbook and showing the completion tip happen
                // only if no sheet step threw. A failure anywhere before this point skips all
                // three.
                MSOffice.MSExcel.Save(m_filePath, true);
                MSOffice.MSExcel.Close();
                m_MainController.ShowTip(ObdeVio.MultiLanguage.GetText(7002), false);
            }
            catch
            {
                // Any exception from the table lookup, the Excel calls or the text lookups ends
                // the export here with no retry, and the exception itself is discarded.
                m_IsSuccess = false;
            }
            finally
            {
                // Runs on success and on failure, so the tip is always hidden and the loop in
                // SaveExcel always ends.
                m_MainController.HideTip();
                m_IsExporting = false;
            }
        }

        /// <summary>
        /// Writes a float using its default ToString formatting, then highlights it when it is
        /// above the limit for its block and column.
        /// </summary>
        private void SetCellValue(int rowIdx, int columnIdx, float value, int bigProjectIdx, int smallProjectIdx)
        {
            MSOffice.MSExcel.SetCellValue(rowIdx, columnIdx, value.ToString());
            // bigProjectIdx selects the block (0, 1 or 2) and smallProjectIdx the column offset (0
            // to 7). Both are passed straight through to GetCliqueValue.
            float cliqueValue = m_PlaneChannelParam.GetCliqueValue(bigProjectIdx, smallProjectIdx);
            // The comparison is strict: with a limit of 5.0, a value of 5.2 is recoloured but a
            // value of exactly 5.0 keeps its default colour.
            if (value > cliqueValue)
            {
                // Only the font colour changes; the written value is the same whether or not the
                // limit is exceeded.
                MSOffice.MSExcel.SetCellFontColor(rowIdx, columnIdx, 3);
            }
        }

    }
}
