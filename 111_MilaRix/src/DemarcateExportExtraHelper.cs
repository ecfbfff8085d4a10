/*
 * Exports periodic reports of signal extremes to Word documents from a background thread.
 * CreateExportThread starts DealExportWord, which polls once a second and acts only while sampling
 * runs and the export settings are valid. It then waits until the configured number of hours has
 * passed, or until m_bPrintNow is set. Each cycle, CalDataVal fills the max/min fields of the
 * DemarcateExtraParam through GetStat, then ExportWord writes one row into the current document
 * and starts a new document with a fresh header every ten rows. StopThread raises a stop flag and
 * waits for the worker to clear m_SendThread.
 */
using System;
using System.IO;
using System.Threading;
using Algorithm;
using Common;
using ObdeVio;
using MSOffice;

namespace MilaRix
{
    public class DemarcateExportExtraHelper
    {
        /// <summary>
        /// 每10行生成新表格
        /// </summary>
        private const int DATATIMES = 10;

        /// <summary>
        /// 小数点后位数
        /// </summary>
        private const int DigitalCount = 2;

        /// <summary>
        /// 一次从缓冲区里读取的数据量个数
        /// </summary>
        protected const int DataCountEachTime = 1024 * 1024;
        
        /// <summary>
        /// Holds the settings, signals and results for all exports. CalDataVal writes the computed
        /// max/min values into it, and ExportWord and InsertData read those values plus the save
        /// path, last file name and export counter from it.
        /// </summary>
        private DemarcateExtraParam m_ExportParam;

        /// <summary>
        /// The worker thread; null means none is registered. DealExportWord sets it back to null on
        /// exit only if it still refers to that thread, and StopThread waits for that to happen.
        /// </summary>
        private Thread m_SendThread = null;
        private IMainController m_mainController;
        /// <summary>
        /// Checked at the top of each worker loop pass, so the worker notices it only after any
        /// current one-second sleep or export has finished.
        /// </summary>
        private bool m_bThreadStop = false;

        /// <summary>
        /// When true, the next valid pass exports at once regardless of the interval, and that
        /// export does not restart the interval timer; the worker clears it after the attempt.
        /// </summary>
        public bool m_bPrintNow = false;

        /// <summary>
        /// Start of the current interval; a regular export is due once
        /// m_ExportParam.m_fltAlternationTime hours have passed since this time.
        /// </summary>
        public DateTime m_PrintTime = DateTime.Now;
        
        /// <param name="param"></param>
        /// <param name="mainControl"></param>
        public DemarcateExportExtraHelper(DemarcateExtraParam param, IMainController mainControl)
        {
            // Only stores the references; nothing runs until CreateExportThread is called.
            m_mainController = mainControl;
            m_ExportParam = param;
        }

        /// <summary>
        /// 创建定时导出线程
        /// </summary>
        public void CreateExportThread()
        {
            // Resetting the counter makes the first export start a new document with a header.
            // Resetting the timer means the first regular export comes one full interval after
            // this call.
            m_ExportParam.m_nExportTimes = 0;
            m_PrintTime = DateTime.Now;
            m_bThreadStop = false;
            // If a thread is still registered it is reused: the flag reset above lets it keep
            // looping instead of a second thread being started.
            if (m_SendThread == null)
            {
                m_SendThread = new Thread(DealExportWord);
                // A background thread does not keep the process alive when the application exits.
                m_SendThread.IsBackground = true;
                m_SendThread.Start();
            }
        }

        /// <summary>
        /// 停止定时导出线程
        /// </summary>
        public void StopThread()
        {
            m_bThreadStop = true;

            int nRetryCount = 0;
            // Polls every 100 ms for the worker to clear m_SendThread; after 21 polls, about 2.1
            // s, it stops waiting.
            while (m_SendThread != null)
            {
                Thread.Sleep(100);
                nRetryCount++;
                if (nRetryCount > 20)
                {
                    // After the timeout the reference is dropped anyway, so a later
                    // CreateExportThread starts a new thread and the old one ends after its cycle.
                    m_SendThread = null;
                    return;
                }
            }
        }

        /// <summary>
        /// 计算数值
        /// </summary>
        /// <param name="signal"></param>
        public void GetStat(Signal signal, ref float max, ref float min)
        {
            // With a null signal, max and min are left unchanged, and InsertData leaves that
            // signal's cells blank.
            if (signal != null)
            {
                // Starting at the opposite extremes lets the first chunk's values replace them; if
                // no chunk returns data, they keep these extreme values.
                max = float.MinValue;
                min = float.MaxValue;
                float fs = signal.GetSampleFreq();
                // Number of samples covering the last m_nStatTime seconds, with the frequency
                // truncated to an int first. Example: 10 s at 200,000 Hz gives 2,000,000 samples.
                int dataCount = m_ExportParam.m_nStatTime * (int)fs;
                // Example: 2,000,000 / 1,048,576 = 1, plus 1 gives 2 reads.
                int calcTimes = dataCount / DataCountEachTime + 1; //计算次数
                int nInstantIdx = signal.GetBufferIntantIndex();
                long nTail = signal.GetSerialBufferEndPos();
                float[] dataBuf = null;
                float[] timeBuf = null;
                float tmpMax = 0;
                float tmpMin = 0;

                // Reading ends at the buffer's end position, so the window covers the most recent
                // dataCount samples; when fewer are stored, reading starts at 0.
                long startPos = nTail - dataCount;     //计算起点
                if (startPos < 0)
                {
                    startPos = 0;       //检查起点合法性
                }
                long dataCountPerTime = 0;
                for (int i = 1; i <= calcTimes; i++)
                {
                    // The last read takes the remainder. With 2,000,000 samples, the first read is
                    // 1,048,576 and the last is 2,000,000 % 1,048,576 = 951,424. A zero remainder
                    // means a full chunk.
                    if (i == calcTimes)
                    {
                        //最后一次
                        dataCountPerTime = dataCount % DataCountEachTime;
                        if (dataCountPerTime == 0)
                        {
                            dataCountPerTime = DataCountEachTime;
                        }
                    }
                    else
                    {
                        dataCountPerTime = DataCountEachTime;
                    }

                    //读取数据块
                    long validDataCount = signal.ReadSerialDataFromBuffer(nInstantIdx, startPos, dataCountPerTime,
                                                                          ref dataBuf, ref timeBuf, false);
                    // Chunks that return no data are skipped, so max and min come only from data
                    // actually read.
                    if (validDataCount > 0)
                    {
                        ExtFun.GetMax(dataBuf, out tmpMax);
                        ExtFun.GetMin(dataBuf, out tmpMin);
                        if (tmpMax > max)
                        {
                            max = tmpMax;
                        }
                        if (tmpMin < min)
                        {
                            min = tmpMin;
                        }
                    }

                    // Advances by the requested count, not by validDataCount.
                    startPos += dataCountPerTime;     //移动读取起点
                }

                // Rounded to DigitalCount (2) decimals, e.g. 12.3456 becomes 12.35.
                max = (float)Math.Round((double)max, DigitalCount);
                min = (float)Math.Round((double)min, DigitalCount);
            }
        }
        
        protected void DealExportWord()
        {
            // The loop polls every second. The thread ends when StopThread sets the flag or when
            // it is no longer the export thread.
            while (!m_bThreadStop && m_SendThread == Thread.CurrentThread)
            {
                //未采集或导出参数无效时等待
                if (!m_mainController.IsSampling() ||
                    string.IsNullOrEmpty(m_ExportParam.m_strSavePath) ||
                    m_ExportParam.m_fltAlternationTime <= 0 ||
                    m_ExportParam.m_nStatTime <= 0)
                {
                    // All four conditions are rechecked every second, so exporting resumes as soon
                    // as sampling runs and the settings are valid again.
                    Thread.Sleep(1000);
                    continue;
                }

                if (!m_bPrintNow)
                {
                    // The interval is in hours: with 0.5, an export is due 30 minutes after
                    // m_PrintTime.
                    if ((DateTime.Now - m_PrintTime).TotalHours < m_ExportParam.m_fltAlternationTime)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }
                }

                // CalDataVal must run first, because ExportWord writes the values it stores.
                // ExportWord logs its own errors, so this handler mainly catches failures in
                // CalDataVal and keeps the loop alive.
                try
                {
                    CalDataVal();
                    ExportWord();
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
                }

                // A forced export leaves the timer alone, so the regular schedule is unchanged.
                // The timer also advances after a failed attempt, so the next try waits a full
                // interval.
                if (!m_bPrintNow)
                {
                    m_PrintTime = DateTime.Now;
                }

                m_bPrintNow = false;
            }//end while

            // Cleared only while this thread is still the registered one, so a thread abandoned by
            // StopThread does not erase a newer thread's reference.
            if (m_SendThread == Thread.CurrentThread)
            {
                m_SendThread = null;
            }
        }

        protected void CalDataVal()
        {
            // The hardware header info is stored first. Each signal's extremes are then written
            // straight into the parameter's fields through ref, where InsertData reads them.
            m_ExportParam.SetHeadInfo(m_mainController.GetHardWareCtrl().GetTE1012HeadInfo());

            GetStat(m_ExportParam.ShakeYBSignal, ref m_ExportParam.m_fltShakePowMax, ref m_ExportParam.m_fltShakePowMin);
            GetStat(m_ExportParam.ShakeDisplacementSignal, ref m_ExportParam.m_fltShakeDisplacementMax, ref m_ExportParam.m_fltShakeDisplacementMin);
            GetStat(m_ExportParam.PendulumYBSignal, ref m_ExportParam.m_fltPendulumPowMax, ref m_ExportParam.m_fltPendulumPowMin);
            GetStat(m_ExportParam.PendulumDisplacementSignal, ref m_ExportParam.m_fltPendulumDisplacementMax, ref m_ExportParam.m_fltPendulumDisplacementMin);
            GetStat(m_ExportParam.EccentricitySignal, ref m_ExportParam.m_fltEccentricityMax, ref m_ExportParam.m_fltEccentricityMin);
        }

        protected void ExportWord()
        {
            try
            {
                // The prefix and timestamp format are localized texts; this name is used only when
                // a new document is started.
                string strFileName = string.Format("{0}{1}.doc", MultiLanguage.GetText(53125), DateTime.Now.ToString(MultiLanguage.GetText(53126)));
                string strFilePath = Path.Combine(m_ExportParam.m_strSavePath, strFileName);
                if (!Directory.Exists(m_ExportParam.m_strSavePath))
                {
                    Directory.CreateDirectory(m_ExportParam.m_strSavePath);
                }

                // A new document starts when the counter is a multiple of DATATIMES, or when the
                // last file no longer exists on disk.
                if ((m_ExportParam.m_nExportTimes % DATATIMES) == 0 || !File.Exists(m_ExportParam.m_strLastFileName))
                {
                    CreateTableHeader();
                    //插入数据
                    InsertData(6);

                    //记录文件名
                    m_ExportParam.m_strLastFileName = strFilePath;
                    // The counter returns to 0 and is incremented after saving, so the next append
                    // lands on row 7.
                    m_ExportParam.m_nExportTimes = 0;
                }
                else
                {
                    MSWord.Open(m_ExportParam.m_strLastFileName);
                    // Rows 1 to 5 are the header, so data rows are 6 to 15. With a counter of 3
                    // the row is 3 % 10 + 6 = 9; once the counter reaches 10, the next export
                    // starts a new document.
                    InsertData(m_ExportParam.m_nExportTimes % DATATIMES + 6);
                }

                // Both branches save to m_strLastFileName; the counter advances only when Save
                // returns without throwing.
                MSWord.Save(m_ExportParam.m_strLastFileName);
                m_ExportParam.m_nExportTimes++;
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                // Disposed in every case, including after an error; each export creates or opens
                // the document again.
                MSWord.Dispose();
            }
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        private void InsertData(int rowIdx)
        {
            // Columns 1 and 2 are always filled. Each signal fills its two of columns 3 to 12 only
            // when it exists; otherwise those cells stay blank. Columns 13 to 15 are not filled
            // here.
            string strTimeFormat = MultiLanguage.GetText(53141);
            string strTimeVal = DateTime.Now.ToString(strTimeFormat);
            MSWord.AddTableCellValue(rowIdx, 1, strTimeVal, 7.5f, 1);                                          //时间

            MSWord.AddTableCellValue(rowIdx, 2, m_ExportParam.m_nLoadTimes.ToString(), 7.5f, 1);               //荷载次数

            if (m_ExportParam.ShakeYBSignal != null)
            {
                MSWord.AddTableCellValue(rowIdx, 3, m_ExportParam.m_fltShakePowMax.ToString(), 7.5f, 1);               //激振力油表最大值
                MSWord.AddTableCellValue(rowIdx, 4, m_ExportParam.m_fltShakePowMin.ToString(), 7.5f, 1);               //激振力油表最小值
            }

            if (m_ExportParam.ShakeDisplacementSignal != null)
            {
                MSWord.AddTableCellValue(rowIdx, 5, m_ExportParam.m_fltShakeDisplacementMax.ToString(), 7.5f, 1);               //激振力位移最大值
                MSWord.AddTableCellValue(rowIdx, 6, m_ExportParam.m_fltShakeDisplacementMin.ToString(), 7.5f, 1);               //激振力位移最小值
            }

            if (m_ExportParam.PendulumYBSignal != null)
            {
                MSWord.AddTableCellValue(rowIdx, 7, m_ExportParam.m_fltPendulumPowMax.ToString(), 7.5f, 1);               //摆动力油表最大值
                MSWord.AddTableCellValue(rowIdx, 8, m_ExportParam.m_fltPendulumPowMin.ToString(), 7.5f, 1);               //摆动力油表最小值
            }

            if (m_ExportParam.PendulumDisplacementSignal != null)
            {
                MSWord.AddTableCellValue(rowIdx, 9, m_ExportParam.m_fltPendulumDisplacementMax.ToString(), 7.5f, 1);               //摆动力位移最大值
                MSWord.AddTableCellValue(rowIdx, 10, m_ExportParam.m_fltPendulumDisplacementMin.ToString(), 7.5f, 1);               //摆动力位移最小值
            }

            if (m_ExportParam.EccentricitySignal != null)
            {
                MSWord.AddTableCellValue(rowIdx, 11, m_ExportParam.m_fltEccentricityMax.ToString(), 7.5f, 1);               //偏心最大值
                MSWord.AddTableCellValue(rowIdx, 12, m_ExportParam.m_fltEccentricityMin.ToString(), 7.5f, 1);               //偏心最小值
            }
        }

        private void CreateTableHeader()
        {
            // Builds a new document with one table of DATATIMES + 5 = 15 rows and 15 columns: a
            // title row, two info rows, a two-row column header in rows 4 and 5, and ten data
            // rows.
            MSWord.Create();
            MSWord.PaperOrientation = 1;
            MSWord.CreateTable(DATATIMES + 5, 15, true, true, 8, 1, null);
            MSWord.AddTableCellValue(1, 1, m_ExportParam.m_strExaminationName, 13, 1);
            MSWord.AddTableCellValue(2, 1, string.Format(MultiLanguage.GetText(53131), m_ExportParam.m_strUpPlyWood), 7.5f, 1);
            MSWord.AddTableCellValue(3, 1, string.Format(MultiLanguage.GetText(53132), m_ExportParam.m_strDownPlyWood), 7.5f, 1);
            MSWord.AddTableCellValue(2, 9, string.Format(MultiLanguage.GetText(53133), m_ExportParam.m_strExaminationType), 7.5f, 1);
            // Row 4 holds the group labels and row 5 the max/min labels under each two-column
            // group; the labels in columns 3 and 7 depend on the channel type settings.
            MSWord.AddTableCellValue(4, 1, MultiLanguage.GetText(53106), 7.5f, 1);
            MSWord.AddTableCellValue(4, 2, MultiLanguage.GetText(53134), 7.5f, 1);
            MSWord.AddTableCellValue(4, 3, m_ExportParam.m_nShakeChnType == 0 ? MultiLanguage.GetText(53127) : MultiLanguage.GetText(53128), 7.5f, 1);
            MSWord.AddTableCellValue(5, 3, MultiLanguage.GetText(53135), 7.5f, 1);
            MSWord.AddTableCellValue(5, 4, MultiLanguage.GetText(53136), 7.5f, 1);
            MSWord.AddTableCellValue(4, 5, string.Format(MultiLanguage.GetText(53137), m_ExportParam.m_strDisplacementChnUnit), 7.5f, 1);
            MSWord.AddTableCellValue(5, 5, MultiLanguage.GetText(53135), 7.5f, 1);
            MSWord.AddTableCellValue(5, 6, MultiLanguage.GetText(53136), 7.5f, 1);
            MSWord.AddTableCellValue(4, 7, m_ExportParam.m_nPendulumType == 0 ? MultiLanguage.GetText(53129) : MultiLanguage.GetText(53130), 7.5f, 1);
            MSWord.AddTableCellValue(5, 7, MultiLanguage.GetText(53135), 7.5f, 1);
            MSWord.AddTableCellValue(5, 8, MultiLanguage.GetText(53136), 7.5f, 1);
            MSWord.AddTableCellValue(4, 9, string.Format(MultiLanguage.GetText(53138), m_ExportParam.m_strDisplacementChnUnit), 7.5f, 1);
            MSWord.AddTableCellValue(5, 9, MultiLanguage.GetText(53135), 7.5f, 1);
            MSWord.AddTableCellValue(5, 10, MultiLanguage.GetText(53136), 7.5f, 1);
            MSWord.AddTableCellValue(4, 11, string.Format(MultiLanguage.GetText(53139), m_ExportParam.m_strPowerChnUnit), 7.5f, 1);
            MSWord.AddTableCellValue(5, 11, MultiLanguage.GetText(53135), 7.5f, 1);
            MSWord.AddTableCellValue(5, 12, MultiLanguage.GetText(53136), 7.5f, 1);
            MSWord.AddTableCellValue(4, 13, MultiLanguage.GetText(53104), 7.5f, 1);
            MSWord.AddTableCellValue(4, 14, MultiLanguage.GetText(53102), 7.5f, 1);
            MSWord.AddTableCellValue(4, 15, MultiLanguage.GetText(53140), 7.5f, 1);

            // Merges go from the right-hand columns to the left and from the lower rows up to row
            // 1, so each merge uses cells to the left of or above those already merged.
            MSWord.MergeCell(4, 13, 5, 13, false, 1);
            MSWord.MergeCell(4, 14, 5, 14, false, 1);
            MSWord.MergeCell(4, 15, 5, 15, false, 1);
            MSWord.MergeCell(4, 11, 4, 12, false, 1);
            MSWord.MergeCell(4, 9, 4, 10, false, 1);
            MSWord.MergeCell(4, 7, 4, 8, false, 1);
            MSWord.MergeCell(4, 5, 4, 6, false, 1);
            MSWord.MergeCell(4, 3, 4, 4, false, 1);
            MSWord.MergeCell(4, 2, 5, 2, false, 1);
            MSWord.MergeCell(4, 1, 5, 1, false, 1);
            // This block covers rows 2 and 3 from column 5 onward and includes cell (2,9), where
            // the examination type was written.
            MSWord.MergeCell(2, 5, 3, 15, true, 1);
            MSWord.MergeCell(3, 1, 3, 4, true, 1);
            MSWord.MergeCell(2, 1, 2, 4, true, 1);
            // The title row is merged last, across all 15 columns.
            MSWord.MergeCell(1, 1, 1, 15, false, 1);
        }
    }
}
