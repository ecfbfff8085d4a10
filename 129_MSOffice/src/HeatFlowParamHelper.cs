/*
 * Loads five secondary-instrument workbooks, merges their rows per channel into a heat-flow list
 * and a pressure list, and writes edited values back to those workbooks. The five workbooks are
 * sensor connection setup, data-collection system info, heat-flow calibration, pressure
 * calibration and parameter template. Read fills one raw list per workbook, either one after
 * another or with one thread per file plus a one-second timer that waits for all of them.
 * CombineData then joins the raw lists by outlet and line ID, channel name and sensor ID, records
 * the rows that failed each join, and raises ReadCompleate. The instance lists are the state
 * shared by the readers, CombineData and the GetExcelData/GetErrorData accessors. The static
 * methods work directly on files through the shared MSExcel workbook in the fixed five-file order
 * that Get8301Files and GetRun8301Files produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Timers;
using ObdeVio;
using FenbeVel;
using DHIWD;
using System.Data.OleDb;

namespace MSOffice
{
    /// <summary>
    /// One instance holds the results of a single read at a time: every Read empties all list
    /// fields, including lists earlier handed out through GetExcelData or GetErrorData, because
    /// those are the same objects.
    /// </summary>
    public class HeatFlowParamHelper
    {
        /// <summary>
        /// Size of a workbook set; the path builders return this many names in the order 0 sensor
        /// setup, 1 data-collection system info, 2 heat-flow calibration, 3 pressure calibration, 4
        /// parameter template, and several static methods reject arrays of any other length.
        /// </summary>
        public const int FileCount = 5;
        private Action<string, bool> ShowTipDelegate;
        private Action HideTipDelegate;
        /// <summary>
        /// Display names indexed by the integer value of SecondAmpMeasureType; GetMeasureType falls
        /// back to an empty string when the array is null or too short.
        /// </summary>
        private string[] m_MeasureType;//测量类型定义

        /// <summary>
        /// Raised at the end of CombineData with the final heat-flow and pressure lists; in
        /// multi-threaded mode it runs on the timer's thread-pool thread rather than the thread
        /// that called Read.
        /// </summary>
        public Action<List<MeasureTempChanInfo>, List<MeasureTempChanInfo>> ReadCompleate;//读取完成后执行的事件

        //通道传感器连接配置
        private List<MeasureTempChanInfo> lstSensorSetup = new List<MeasureTempChanInfo>();
        //数据采集通道系统信息表
        private List<MeasureTempChanInfo> lstSystemInfo = new List<MeasureTempChanInfo>();
        //热流传感器标定信息表
        private List<MeasureTempChanInfo> lstHeatDemarcate = new List<MeasureTempChanInfo>();
        //压力传感器标定信息表
        private List<MeasureTempChanInfo> lstPressDemarcateInfo = new List<MeasureTempChanInfo>();
        //8301.0参数模板
        private List<MeasureTempChanInfo> lstParamTemplateInfo = new List<MeasureTempChanInfo>();

        //合并后的热流传感器信息
        private List<MeasureTempChanInfo> lstTemperatureInfo = new List<MeasureTempChanInfo>(); 
        //合并后的压力传感器信息
        private List<MeasureTempChanInfo> lstPressInfo = new List<MeasureTempChanInfo>();
        //出错的传感器信息
        private List<MeasureTempChanInfo> lstErrorInfo = new List<MeasureTempChanInfo>();

        //相同传感器ID信息
        private List<List<MeasureTempChanInfo>> lstlstSameSensorIdInfo = new List<List<MeasureTempChanInfo>>();

        //未找到的热流传感器和压力传感器标定在SensorSetup中信息数据
        private List<MeasureTempChanInfo> lstNotFeatchDemarcateInfo = new List<MeasureTempChanInfo>();
        //未找到的数据采集系统信息状态在SensorSetup中信息数据
        private List<MeasureTempChanInfo> lstNotFeatchDataCollectInfo = new List<MeasureTempChanInfo>();
        //未找到的参数模板信息
        private List<MeasureTempChanInfo> lstNotFeatchParamTemplateInfo = new List<MeasureTempChanInfo>();

        /// <summary>
        /// One thread per file name in multi-threaded mode, created inside a thread-pool work item;
        /// timer_Elapsed and StopThreads inspect it, and Dispose nulls its slots after the merge.
        /// </summary>
        private Thread[] m_Threads = null;
        /// <summary>
        /// Created only in multi-threaded mode, to check once a second whether all reader threads
        /// have ended.
        /// </summary>
        private System.Timers.Timer timer = null;


        /// <summary>
        /// 构造函数
        /// </summary>
        public HeatFlowParamHelper(Action<string, bool> showTip, Action hideTip, string[] measureType)
        {
            // Both callbacks may be null; ShowTip and HideTip test them before every call.
            this.ShowTipDelegate = showTip;
            this.HideTipDelegate = hideTip;
            this.m_MeasureType = measureType;
        }
        //显示提示信息
        private void ShowTip(string tipStr)
        {
            // Empty tip texts are dropped, and this helper passes false as the second argument on
            // every call.
            if (this.ShowTipDelegate != null && !string.IsNullOrEmpty(tipStr))
            {
                this.ShowTipDelegate(tipStr, false);
            }
        }
        //隐藏提示信息
        private void HideTip()
        {
            if (this.HideTipDelegate != null)
            {
                this.HideTipDelegate();
            }
        }
        //获取测量类型
        private string GetMeasureType(SecondAmpMeasureType measureType)
        {
            // The enum value is used directly as an array index. Example: with three names and a
            // measure type whose integer value is 4, the length check fails and "" is returned,
            // which leaves MeasureName empty.
            int index = (int)measureType;
            if (m_MeasureType != null && m_MeasureType.Length > index)
            {
                return m_MeasureType[index];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 读取二次仪表的所有数据库文件，并提取出相应的数据。
        /// </summary>
        /// <param name="fileNames">二次仪表的所有数据库文件名</param>
        /// <param name="isMultiThread">是否使用多线程</param>
        public void Read(string[] fileNames, bool isMultiThread)
        {
            // Emptying every result list first means a read that fails, or is stopped, leaves no
            // data from an earlier read behind.
            lstSensorSetup.Clear();
            lstSystemInfo.Clear();
            lstHeatDemarcate.Clear();
            lstPressDemarcateInfo.Clear();
            lstParamTemplateInfo.Clear();
            lstTemperatureInfo.Clear();
            lstPressInfo.Clear();
            lstErrorInfo.Clear();
            lstNotFeatchDemarcateInfo.Clear();
            lstNotFeatchDataCollectInfo.Clear();
            lstlstSameSensorIdInfo.Clear();
            lstNotFeatchParamTemplateInfo.Clear();
            // With no file names nothing is read, no tip is shown and ReadCompleate is not raised.
            if (fileNames == null || fileNames.Length == 0)
            {
                return;
            }
            // The tip stays up until HideTip runs after the merge in timer_Elapsed, at the end of
            // sequential mode, or in StopThreads.
            ShowTip(ObdeVio.MultiLanguage.GetText(18105));
            // Multi-threaded mode returns at once and the merge happens later on the timer.
            // Sequential mode blocks until everything, ReadCompleate included, is done.
            if (isMultiThread)
            {
                //开启多线程
                ThreadPool.QueueUserWorkItem(delegate(object o)
                    {
                        //IPC通道传感器设置
                        m_Threads = new Thread[fileNames.Length];
                        // Thread i reads fileNames[i] with the reader from GetFun(i), so the array
                        // has to follow the fixed five-file order.
                        for (int i = 0; i < m_Threads.Length; i++)
                        {
                            // Invoke of the Action<object> fits ParameterizedThreadStart, and
                            // Start hands the file name to it as the object that OpenExcel
                            // validates.
                            m_Threads[i] = new Thread(new ParameterizedThreadStart(GetFun(i).Invoke));
                            m_Threads[i].Start(fileNames[i]);
                        }
                    });
                //定时器
                timer = new System.Timers.Timer();
                // Elapsed of System.Timers.Timer is raised on a thread-pool thread, so the merge
                // started in timer_Elapsed runs there too.
                timer.Interval = 1000;
                timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                timer.Start();
            }
            else
            {
                //通道传感器连接配置
                SensorSetup(fileNames[0]);
                //数据采集通道系统信息表
                DataCollectSystemInfo(fileNames[1]);
                //热流传感器标定信息表
                HeatFlowSensorDemarcate(fileNames[2]);
                //压力传感器标定信息表
                PressSensorDemarcateInfo(fileNames[3]);
                //8301.0参数模板
                ParamTemplateInfo(fileNames[4]);
                //合并信息
                CombineData();
                // Sequential mode needs at least five file names, indexed 0 to 4 in the fixed
                // order. The readers run one after another, and CombineData has already raised
                // ReadCompleate before the tip is hidden.
                HideTip();
            }
        }
        /// <summary>
        /// 终止线程
        /// </summary>
        public void StopThreads()
        {
            // Stopping the timer first keeps further Elapsed events from merging half-filled lists
            // while the threads are being aborted.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            // Without threads, as in sequential mode, hiding the tip is all that is left to do.
            if (m_Threads == null || m_Threads.Length <= 0)
            {
                HideTip();
                return;
            }
            //关闭线程
            for (int i = 0; i < m_Threads.Length; i++)
            {
                if (m_Threads[i] != null && m_Threads[i].IsAlive)
                {
                    try
                    {
                        // Exceptions from Abort are swallowed so that every remaining slot is
                        // still visited and cleared.
                        m_Threads[i].Abort();
                    }
                    catch
                    {

                    }
                }
                // Slots are nulled whether or not the thread was alive, so IsHaveActiveThread
                // reports false afterwards. CombineData is not run here, so the merged lists stay
                // as Read cleared them.
                m_Threads[i] = null;
            }
            HideTip();
        }
        /// <summary>
        /// 是否有未退出的线程
        /// </summary>
        public bool IsHaveActiveThread
        {
            get
            {
                // Becomes true as soon as one non-null slot holds a live thread; null slots, such
                // as those cleared by Dispose or StopThreads, count as ended.
                bool isHaveActiveThread = false;
                if (m_Threads != null && m_Threads.Length > 0)
                {
                    foreach (Thread thread in m_Threads)
                    {
                        if (thread == null)
                        {
                            continue;
                        }
                        if (thread.IsAlive)
                        {
                            isHaveActiveThread = true;
                            break;
                        }
                    }
                }
                return isHaveActiveThread;
            }
        }
        //定时器
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With no thread array there is nothing to wait for, so the timer stops and the tip is
            // hidden without any merge.
            if (m_Threads == null || m_Threads.Length == 0)
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                HideTip();
                return;
            }
            // A null slot or a thread that has finished counts as ended; one live thread postpones
            // the merge to the next tick.
            bool isAllThreadsEnd = true;
            for (int i = 0; i < m_Threads.Length; i++)
            {
                if (m_Threads[i] != null && m_Threads[i].IsAlive)
                {
                    isAllThreadsEnd = false;
                }
            }
            if (isAllThreadsEnd)
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                // CombineData reads all five raw lists, so it may only run after every reader has
                // finished; ReadCompleate is raised from here on the timer thread.
                CombineData();
                // Clearing the slots after the merge makes IsHaveActiveThread false and lets a
                // later StopThreads skip the abort loop.
                Dispose();
                HideTip();
            }
        }
        //线程释放
        private void Dispose()
        {
            // Only the thread references are dropped; stopping the timer is left to the caller,
            // which timer_Elapsed does before calling.
            if (m_Threads == null || m_Threads.Length <= 0)
            {
                return;
            }
            for (int i = 0; i < m_Threads.Length; i++)
            {
                m_Threads[i] = null;
            }
        }
        /// <summary>
        /// 创建ExcelHelper对象
        /// </summary>
        /// <returns></returns>
        private ExcelHelp CreateExcelHelper()
        {
            // A new ExcelHelp is created per call, so each reader thread works on its own workbook
            // object, unlike the static MSExcel used by the static methods.
            ExcelHelp excelHelper = new ExcelHelp();
            return excelHelper;
        }
        //获取对应的数据读取函数
        private Action<object> GetFun(int index)
        {
            // The index order matches the file order in Read and Get8301Files; any index outside 0
            // to 4 also gets the parameter-template reader.
            switch (index)
            {
                case 0:
                    return SensorSetup;
                case 1:
                    return DataCollectSystemInfo;
                case 2:
                    return HeatFlowSensorDemarcate;
                case 3:
                    return PressSensorDemarcateInfo;
                case 4:
                    return ParamTemplateInfo;
            }
            return ParamTemplateInfo;
        }
        //打开二次仪表的数据库文件
        private ExcelHelp OpenExcel(object fn)
        {
            string fileName;
            // Returns null for a non-string, blank or missing path, or when ExcelHelp.Open reports
            // failure. The reader then returns without touching its list, which stays empty after
            // Read's Clear.
            if (!IsRightFileName(fn, out fileName))
            {
                return null;
            }
            ExcelHelp excelHelper = CreateExcelHelper();
            if (!excelHelper.Open(fileName))
            {
                return null;
            }
            return excelHelper;
        }

        #region 读取二次仪表数据库相关数据
        //通道传感器连接配置
        private void SensorSetup(object fn)
        {
            // Reads the sensor connection table into lstSensorSetup, one entry per data row.
            // Zero-based columns: 0 tag, 1 point position, 2 point ID, 3–5 coordinates, 6 sensor
            // ID, 7 model face, 8 serial type, 9 outlet, 10 line ID, 11 Rand, 12–14 the three
            // gains.
            ExcelHelp excelHelper = OpenExcel(fn);
            if (excelHelper == null)
            {
                return;
            }
            try
            {
                // This list is written only by this reader, so the readers running in parallel
                // never touch it.
                lstSensorSetup.Clear();

                int rowCount = 0, clounmCount = 0;
                excelHelper.GetUsedRange(ref rowCount, ref clounmCount);
                // A used range of one row holds only the header. The early return still passes
                // through finally, which disposes the workbook.
                if (rowCount < 2)
                    return;
                // Example: a used range of 6 rows gives 5 data rows, taken from sheet row 2 onward
                // and walked as i = 0 to 4.
                int otherRowCount = rowCount - 1;//不包含表头

                // The block starts at sheet row 2, column 1, and spans all used columns; the
                // indexes below assume at least 15 columns.
                string[,] arrTemp = excelHelper.GetRangeValue(2, 1, otherRowCount, clounmCount);
                if (arrTemp == null || arrTemp.Length == 0)
                    return;

                for (int i = 0; i < otherRowCount; i++)
                {
                    MeasureTempChanInfo chanInfo = new MeasureTempChanInfo();
                    
                    chanInfo.OutLet = arrTemp[i, 9];
                    chanInfo.LineId = arrTemp[i, 10];
                    // The first row whose outlet and line ID are both empty ends the table, and
                    // any rows below it are ignored even if they are filled.
                    if (string.IsNullOrEmpty(chanInfo.OutLet) && string.IsNullOrEmpty(chanInfo.LineId))
                    {
                        break;
                    }

                    chanInfo.Tag = arrTemp[i, 0];
                    chanInfo.PointPosition = arrTemp[i, 1];
                    chanInfo.PointId = arrTemp[i, 2];
                    chanInfo.CoordinateX = arrTemp[i, 3].ToFloat();
                    chanInfo.CoordinateY = arrTemp[i, 4].ToFloat();
                    chanInfo.CoordinateZ = arrTemp[i, 5].ToFloat();
                    chanInfo.SensorID = arrTemp[i, 6];
                    chanInfo.ModelFaceConvert = arrTemp[i, 7];
                    chanInfo.SerialType = arrTemp[i, 8];

                    chanInfo.Rand = arrTemp[i, 11];
                    float p = arrTemp[i, 12].ToFloat();
                    // Each gain is assigned only when its parsed value is above zero; zero or a
                    // negative value leaves the property at its initial value.
                    if (p > 0)
                    {
                        chanInfo.PrefixPlus = p;
                    }
                    p = arrTemp[i, 13].ToFloat();
                    if (p > 0)
                    {
                        chanInfo.PostPlus = p;
                    }
                    p = arrTemp[i, 14].ToFloat();
                    if (p > 0)
                    {
                        chanInfo.Pluse = p;
                    }

                    lstSensorSetup.Add(chanInfo);
                }
            }
            catch (Exception ex)
            {

                // Any exception, such as a row with fewer columns than the indexes above, is
                // logged and ends the read, keeping the rows added so far.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                // Runs on every path, the early returns inside try included.
                excelHelper.Dispose();
            }
        }
        //数据采集通道系统信息表
        private void DataCollectSystemInfo(object fn)
        {
            // Reads the data-collection system table: column 0 channel name, 1 outlet, 2 line ID,
            // 3 lead resistance, 4 initial pressure, 5 initial resistance.
            ExcelHelp excelHelper = OpenExcel(fn);
            if (excelHelper == null)
            {
                return;
            }
            try
            {
                lstSystemInfo.Clear();

                int rowCount = 0, clounmCount = 0;
                excelHelper.GetUsedRange(ref rowCount, ref clounmCount);
                if (rowCount < 2)
                    return;
                int otherRowCount = rowCount - 1;//不包括表头

                string[,] arrTemp = excelHelper.GetRangeValue(2, 1, otherRowCount, clounmCount);
                if (arrTemp == null || arrTemp.Length == 0)
                    return;

                for (int i = 0; i < otherRowCount; i++)
                {
                    MeasureTempChanInfo chanInfo = new MeasureTempChanInfo();

                    chanInfo.ChannelName = arrTemp[i, 0];
                    // An empty channel name ends the table.
                    if (string.IsNullOrEmpty(chanInfo.ChannelName))
                    {
                        break;
                    }

                    int machineID, chanID;
                    // Machine and channel IDs are derived from the channel name. The return value
                    // is not checked here, so whatever the method writes to the out parameters is
                    // stored.
                    MeasureTempChanInfo.GetMachineIdChannelId(chanInfo.ChannelName, out machineID, out chanID);
                    chanInfo.MachineID = machineID;
                    chanInfo.ChanID = chanID;

                    // Outlet and line ID form the key CombineData uses to attach this row to a
                    // sensor setup row.
                    chanInfo.OutLet = arrTemp[i, 1];
                    chanInfo.LineId = arrTemp[i, 2];
                    chanInfo.LeadResis = arrTemp[i, 3].ToFloat();
                    chanInfo.InitPressure = arrTemp[i, 4].ToFloat();
                    chanInfo.InitResis = arrTemp[i, 5].ToFloat();

                    lstSystemInfo.Add(chanInfo);
                }
            }
            catch (Exception ex)
            {

                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                excelHelper.Dispose();
            }
        }
        //热流传感器标定信息表
        private void HeatFlowSensorDemarcate(object fn)
        {
            // Reads the heat-flow calibration table: column 0 sensor ID, 1 Coief, 2 SensorPCK.
            // CombineData matches these rows by sensor ID.
            ExcelHelp excelHelper = OpenExcel(fn);
            if (excelHelper == null)
            {
                return;
            }
            try
            {
                lstHeatDemarcate.Clear();

                int rowCount = 0, clounmCount = 0;
                excelHelper.GetUsedRange(ref rowCount, ref clounmCount);
                if (rowCount < 2)
                    return;

                int otherRowCount = rowCount - 1;
                // rowCount - 1 equals otherRowCount, so this reads the same range as the other
                // readers.
                string[,] arrTemp = excelHelper.GetRangeValue(2, 1, rowCount - 1, clounmCount);
                if (arrTemp == null || arrTemp.Length == 0)
                    return;

                for (int i = 0; i < otherRowCount; i++)
                {
                    MeasureTempChanInfo chanInfo = new MeasureTempChanInfo();

                    chanInfo.SensorID = arrTemp[i, 0];
                    // An empty sensor ID ends the table.
                    if (string.IsNullOrEmpty(chanInfo.SensorID))
                    {
                        break;
                    }

                    chanInfo.Coief = arrTemp[i, 1].ToFloat();
                    chanInfo.SensorPCK = arrTemp[i, 2].ToFloat();

                    lstHeatDemarcate.Add(chanInfo);
                }
            }
            catch (Exception ex)
            {

                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                excelHelper.Dispose();
            }
        }
        //压力传感器标定信息表
        private void PressSensorDemarcateInfo(object fn)
        {
            // Reads the pressure calibration table: column 0 sensor ID, 1 bridge pressure, 2
            // slope, 3 intercept, 4 calibration date as a day number, 6 unit. Column 5 is not
            // read.
            ExcelHelp excelHelper = OpenExcel(fn);
            if (excelHelper == null)
            {
                return;
            }
            try
            {
                lstPressDemarcateInfo.Clear();

                int rowCount = 0, clounmCount = 0;
                excelHelper.GetUsedRange(ref rowCount, ref clounmCount);
                if (rowCount < 2)
                    return;
                int otherRowCount = rowCount - 1;//不包括表头

                string[,] arrTemp = excelHelper.GetRangeValue(2, 1, otherRowCount, clounmCount);
                if (arrTemp == null || arrTemp.Length == 0)
                    return;

                // This is the day-zero base of OLE Automation and Excel serial dates, so a cell
                // holding n becomes the date n days after it.
                DateTime dt1899 = new DateTime(1899, 12, 30);

                for (int i = 0; i < otherRowCount; i++)
                {
                    MeasureTempChanInfo chanInfo = new MeasureTempChanInfo();

                    chanInfo.SensorID = arrTemp[i, 0];
                    if (string.IsNullOrEmpty(chanInfo.SensorID))
                    {
                        break;
                    }

                    chanInfo.BridgePress = arrTemp[i, 1];

                    chanInfo.SensorSlope = arrTemp[i, 2].ToFloat();
                    chanInfo.SensorInter = arrTemp[i, 3].ToFloat();
                    // The date is kept as text in the form yyyy/MM/dd, and GetPressString later
                    // writes it out unchanged.
                    chanInfo.DemarcateData =
                        dt1899.AddDays(arrTemp[i, 4].ToInt()).ToString("yyyy/MM/dd");
                    string pressUnitStr = "";
                    // The unit column is optional: with fewer than seven columns, PressUnit stays
                    // empty.
                    if (clounmCount >= 7)
                    {
                        string unitFull = arrTemp[i, 6];
                        if (!string.IsNullOrEmpty(unitFull))
                        {
                            // For a value "x/y" only the part after the first slash is kept,
                            // giving "y". A value without a slash is used whole, and "a/b/c" still
                            // gives "b".
                            if (unitFull.Contains("/"))
                            {
                                string[] arrUnitFull = unitFull.Split('/');
                                pressUnitStr = arrUnitFull[1];
                            }
                            else
                            {
                                pressUnitStr = unitFull;
                            }
                        }
                    }
                    chanInfo.PressUnit = pressUnitStr;

                    lstPressDemarcateInfo.Add(chanInfo);
                }
            }
            catch (Exception ex)
            {

                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                excelHelper.Dispose();
            }
        }
        //8301.0参数模板
        private void ParamTemplateInfo(object fn)
        {
            // Reads the parameter template table: column 0 channel name, 1 up frequency, 2 down
            // frequency, 3 filter, 4 blow-up channel name.
            ExcelHelp excelHelper = OpenExcel(fn);
            if (excelHelper == null)
            {
                return;
            }
            try
            {
                lstParamTemplateInfo.Clear();

                int rowCount = 0, clounmCount = 0;
                excelHelper.GetUsedRange(ref rowCount, ref clounmCount);
                if (rowCount < 2)
                    return;
                int otherRowCount = rowCount - 1;

                string[,] arrTemp = excelHelper.GetRangeValue(2, 1, otherRowCount, clounmCount);
                if (arrTemp == null || arrTemp.Length == 0)
                    return;

                for (int i = 0; i < otherRowCount; i++)
                {
                    MeasureTempChanInfo chanInfo = new MeasureTempChanInfo();

                    chanInfo.ChannelName = arrTemp[i, 0];
                    // An empty channel name ends the table.
                    if (string.IsNullOrEmpty(chanInfo.ChannelName))
                    {
                        break;
                    }

                    chanInfo.UpFreq = arrTemp[i, 1];
                    chanInfo.DownFreq = arrTemp[i, 2];
                    chanInfo.Filter = arrTemp[i, 3];

                    chanInfo.BlowUpChannelName = arrTemp[i, 4];
                    // Trimmed so it compares equal with the trimmed names that
                    // FillChannelNameByBlowUpChannelName reads from the same column.
                    chanInfo.BlowUpChannelName = chanInfo.BlowUpChannelName.Trim();

                    lstParamTemplateInfo.Add(chanInfo);
                }
            }
            catch (Exception ex)
            {

                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                excelHelper.Dispose();
            }
        }
        #endregion

        //根据传感器标志填充测量类型和爆管机
        private void FillMeasureTypeAndBlowupType(ref MeasureTempChanInfo info)
        {
            // All outputs start as empty strings or false and are written back unconditionally at
            // the end. A channel with an empty or unrecognized tag therefore has MeasureName,
            // BlowUpMacWorkType, Intergral and InputMode cleared and every flag set to false.
            string measureType = "";
            string blowUpMacWorkType = "";

            string tagStr = info.Tag;

            string intergral = "";
            string inputMode = "";
            bool isPress = false;
            bool isVltChn = false;
            bool isHeatOrPress = false;
            bool isIEPE = false;

            // IsNIChannel has to be set before this call, which CombineData does in its preceding
            // loop, because it picks the _Out variant of each measure type.
            bool isNIChannel = info.IsNIChannel;

            if (!string.IsNullOrEmpty(tagStr))
            {
                // Upper-casing and trimming make the comparisons ignore letter case and
                // surrounding spaces, so a tag typed in lower case with a trailing space still
                // matches.
                tagStr = tagStr.ToUpper().Trim();

                if (tagStr == MeasureTempChanInfo.HeatResisMeasureHeatTag)//热阻测量
                {
                    // Each type has an NI and a run variant of the measure type. Both pressure
                    // tags share the run type PressTest.
                    measureType = GetMeasureType(isNIChannel ? SecondAmpMeasureType.HeatResisMeasureHeat_Out : SecondAmpMeasureType.HeatResisMeasureHeat);

                    // Only the two heat tags set Intergral. Because IsPress is false, these
                    // channels go to the heat-flow list.
                    intergral = MeasureTempChanInfo.IntergralType;
                    inputMode = MeasureTempChanInfo.HeatResisDefaultInputMode;
                    isPress = false;
                    isHeatOrPress = true;
                }
                else if (tagStr == MeasureTempChanInfo.HeatTempMeasureHeatTag)//温差测量
                {
                    measureType = GetMeasureType(isNIChannel ? SecondAmpMeasureType.HeatTempMeasureHeat_Out : SecondAmpMeasureType.HeatTempMeasureHeat);

                    intergral = MeasureTempChanInfo.IntergralType;
                    inputMode = MeasureTempChanInfo.PressAndHeatTempDefaultInputMode;
                    isPress = false;
                    isHeatOrPress = true;
                }
                else if (tagStr == MeasureTempChanInfo.PressElecTag)//压力电压测量
                {
                    // On non-NI channels, BlowUpMacWorkType is the only output that differs
                    // between the pressure-voltage and pressure-resistance tags.
                    measureType = GetMeasureType(isNIChannel ? SecondAmpMeasureType.PressElec_Out : SecondAmpMeasureType.PressTest);
                    blowUpMacWorkType = MeasureTempChanInfo.PressElec;

                    inputMode = MeasureTempChanInfo.PressAndHeatTempDefaultInputMode;
                    isPress = true;
                    isHeatOrPress = true;

                }
                else if (tagStr == MeasureTempChanInfo.PressResisTag)//压力电阻测量
                {
                    measureType = GetMeasureType(isNIChannel ? SecondAmpMeasureType.PressResis_Out : SecondAmpMeasureType.PressTest);
                    blowUpMacWorkType = MeasureTempChanInfo.PressResis;

                    inputMode = MeasureTempChanInfo.PressAndHeatTempDefaultInputMode;
                    isPress = true;
                    isHeatOrPress = true;
                }
                else if (tagStr == MeasureTempChanInfo.ElecMeasureTag)//电流电压测量
                {
                    // Voltage/current channels are flagged IsVltChn and, because IsPress is true,
                    // end up in the pressure list rather than the heat-flow list.
                    isVltChn = true;

                    measureType = GetMeasureType(isNIChannel ? SecondAmpMeasureType.ElecMeasure_Out : SecondAmpMeasureType.ElecMeasure);
                    inputMode = MeasureTempChanInfo.ElecMeasureDefaultInputMode;
                    isPress = true;
                    isHeatOrPress = true;
                }
                else if (tagStr == MeasureTempChanInfo.IEPETag)//IEPE测量
                {
                    // IEPE channels also count as pressure channels (IsPress true) and carry
                    // IsIEPE.
                    measureType = GetMeasureType(isNIChannel ? SecondAmpMeasureType.IEPE_Out : SecondAmpMeasureType.IEPE);

                    inputMode = MeasureTempChanInfo.IEPEDefaultInputMode;
                    isPress = true;
                    isHeatOrPress = true;
                    isIEPE = true;
                }
            }
            info.MeasureName = measureType;
            info.BlowUpMacWorkType = blowUpMacWorkType;
            info.IsPress = isPress;
            info.IsHeatOrPress = isHeatOrPress;
            info.Intergral = intergral;
            info.InputMode = inputMode;
            info.IsVltChn = isVltChn;
            info.IsIEPE = isIEPE;
        }

        //将通道的信息合并
        private void CombineData()
        {
            //数据采集系统信息和通道传感器连接配置进行合并
            List<MeasureTempChanInfo> lstAllChannel = lstSensorSetup;
            // Step 1 attaches each system-info row to the first sensor setup row with the same
            // outlet and line ID. lstAllChannel is the same list object as lstSensorSetup, so
            // these writes change the sensor setup entries themselves.
            foreach (MeasureTempChanInfo info in lstSystemInfo)
            {
                // Only the first match in list order gets the values; a second setup row with the
                // same outlet and line ID is not flagged here.
                int index = lstAllChannel.FindIndex(F => F.OutLet == info.OutLet && F.LineId == info.LineId);
                if (index != -1)
                {
                    lstAllChannel[index].ChannelName = info.ChannelName;
                    lstAllChannel[index].MachineID = info.MachineID;
                    lstAllChannel[index].ChanID = info.ChanID;
                    lstAllChannel[index].LeadResis = info.LeadResis;
                    lstAllChannel[index].InitPressure = info.InitPressure;
                    lstAllChannel[index].InitResis = info.InitResis;
                    lstAllChannel[index].IsFindDataCollectInfo = true;
                }
            }

            //将8301.0参数模板中的参数方向到通道传感器连接配置中
            foreach (MeasureTempChanInfo info in lstParamTemplateInfo)
            {
                // Step 2 joins parameters by channel name, which setup rows only receive from step
                // 1, so it has to run after step 1.
                int index = lstAllChannel.FindIndex(F => F.ChannelName == info.ChannelName);
                if (index != -1)
                {
                    lstAllChannel[index].UpFreq = info.UpFreq;
                    lstAllChannel[index].DownFreq = info.DownFreq;
                    lstAllChannel[index].Filter = info.Filter;
                    lstAllChannel[index].BlowUpChannelName = info.BlowUpChannelName;
                    lstAllChannel[index].IsReadChnParam = true;
                }
            }

            //筛选出那些有采集数据信息和通道参数信息的
            List<MeasureTempChanInfo> lstSensor = new List<MeasureTempChanInfo>();
            // Step 3 passes on only channels that were found both in the system table and in the
            // parameter template.
            for (int i = 0; i < lstAllChannel.Count; i++)
            {
                MeasureTempChanInfo info = lstAllChannel[i];
                if (info.IsFindDataCollectInfo && info.IsReadChnParam)
                {
                    lstSensor.Add(info);
                }
            }

            for (int i = 0; i < lstSensor.Count; i++)
            {
                MeasureTempChanInfo info = lstSensor[i];
                // NI detection comes from the channel name and must happen before
                // FillMeasureTypeAndBlowupType, which reads IsNIChannel.
                if (MeasureTempChanInfo.GetIsNIChannel(info.ChannelName))
                {
                    info.IsNIChannel = true;
                }
            }

            //填充测量类型和爆管机
            for (int i = 0; i < lstSensor.Count; i++)
            {
                MeasureTempChanInfo info = lstSensor[i];
                // The method only sets properties on the object, which lstSensor shares with
                // lstSensorSetup, so both lists see the new type and flags; the ref on the local
                // copy of the reference changes nothing else.
                FillMeasureTypeAndBlowupType(ref info);
            }

            //合并采集信息和通道传感器配置，取标定信息(热流采用ID,压力采用ID和标志的组合(有的ID加热流温差标志，有的加压力标志))
            //找到热流传感器和压力传感器的标定
            List<MeasureTempChanInfo> lstHeat = new List<MeasureTempChanInfo>();
            // Keeps only channels with a recognized tag. Heat-flow and pressure channels both pass
            // here and are split below by IsPress.
            for (int i = 0; i < lstSensor.Count; i++)
            {
                MeasureTempChanInfo info = lstSensor[i];
                if (info.IsHeatOrPress)
                {
                    lstHeat.Add(info);
                }
            }

            //找到有配置信息数据参数模板数据的通道
            lstNotFeatchParamTemplateInfo = GetNotFeatchParamTemplateInfo();

            //采集数据通道没找到传感器配置的通道数据
            lstErrorInfo = lstSensorSetup.Where(s => !s.IsHeatOrPress).ToList();

            // Example: channels tagged for heat resistance, pressure voltage and IEPE give one
            // entry in lstHeatFlowSensor and two in lstPressSensor.
            List<MeasureTempChanInfo> lstHeatFlowSensor = GetSensorData(lstHeat, false);
            List<MeasureTempChanInfo> lstPressSensor = GetSensorData(lstHeat, true);

            //相同传感器ID的通道 (记录相同传感器ID的数据,但是既包括了热流通道也包括了压力通道,而大家希望只分开记录)
            lstlstSameSensorIdInfo = GetSameSensorIdInfo(lstHeatFlowSensor, lstPressSensor);

            //读取热流标定信息
            foreach (MeasureTempChanInfo info in lstHeatDemarcate)
            {
                // The channel's GetSensorID() is compared with the raw sensor ID cell. Only the
                // first channel with that ID gets the values; later duplicates are the ones
                // reported in lstlstSameSensorIdInfo.
                int index = lstHeatFlowSensor.FindIndex(F => F.GetSensorID() == info.SensorID);
                if (index != -1)
                {
                    lstHeatFlowSensor[index].Coief = info.Coief;
                    lstHeatFlowSensor[index].SensorPCK = info.SensorPCK;
                    lstHeatFlowSensor[index].IsFindDemarcateInfo = true;
                }
            }
            //读取压力标定
            foreach (MeasureTempChanInfo info in lstPressDemarcateInfo)
            {
                // Pressure calibration is joined the same way, copying bridge pressure, slope,
                // intercept, date and unit to the first matching pressure channel.
                int index = lstPressSensor.FindIndex(F => F.GetSensorID() == info.SensorID);
                if (index != -1)
                {
                    lstPressSensor[index].BridgePress = info.BridgePress;
                    lstPressSensor[index].SensorSlope = info.SensorSlope;
                    lstPressSensor[index].SensorInter = info.SensorInter;
                    lstPressSensor[index].DemarcateData = info.DemarcateData;
                    lstPressSensor[index].PressUnit = info.PressUnit;
                    lstPressSensor[index].IsFindDemarcateInfo = true;
                }
            }

            //填充ID的值
            int id = 1;
            // Only calibrated channels are published. Id counts 1, 2, 3… separately in each list,
            // so a heat-flow channel and a pressure channel can share the same Id.
            lstTemperatureInfo = lstHeatFlowSensor.Where(s => s.IsFindDemarcateInfo).ToList();
            foreach (MeasureTempChanInfo info in lstTemperatureInfo)
            {
                if (info == null)
                {
                    continue;
                }
                info.Id = id++;
            }
            // The counter restarts for the pressure list.
            id = 1;
            lstPressInfo = lstPressSensor.Where(s => s.IsFindDemarcateInfo).ToList();
            foreach (MeasureTempChanInfo info in lstPressInfo)
            {
                if (info == null)
                {
                    continue;
                }
                info.Id = id++;
            }
            //找到有配置信息但是没有标定数据的通道
            lstNotFeatchDemarcateInfo = GetNotFeatchDemarcateInfos();
            //找到有配置信息但是没有采集系统数据的通道
            lstNotFeatchDataCollectInfo = GetNotFeatchDataCollectInfos();
            //读取成功后，执行此代码
            if (ReadCompleate != null)
            {
                // Handlers receive the same list instances that GetExcelData returns.
                ReadCompleate(lstTemperatureInfo, lstPressInfo);
            }
        }


        //获取传感器数据信息
        private List<MeasureTempChanInfo> GetSensorData(List<MeasureTempChanInfo> infos, bool isPress)
        {
            // FindAll builds a new list of the same objects, so calibration values written through
            // it also reach lstSensorSetup.
            if (infos == null || infos.Count == 0)
            {
                return new List<MeasureTempChanInfo>();
            }
            return infos.FindAll(F => F.IsPress == isPress);
        }

        //获取未找到的需要标定的传感器数据，未找到任何信息的热流和压力传感器数据
        private List<MeasureTempChanInfo> GetNotFeatchDemarcateInfos()
        {
            // Runs after the calibration joins and collects recognized heat or pressure setup rows
            // whose IsFindDemarcateInfo was not set by them.
            List<MeasureTempChanInfo> lst = new List<MeasureTempChanInfo>();

            if (lstSensorSetup != null && lstSensorSetup.Count > 0)
            {
                lst = lstSensorSetup.Where(s => s.IsHeatOrPress && !s.IsFindDemarcateInfo).ToList();
            }

            return lst;
        }

        //获取未找到的需要数据采集信息的数据，未找到任何信息的热流和压力传感器数据
        private List<MeasureTempChanInfo> GetNotFeatchDataCollectInfos()
        {
            // Setup rows flagged IsHeatOrPress that step 1 of CombineData did not mark with
            // IsFindDataCollectInfo.
            List<MeasureTempChanInfo> lst = new List<MeasureTempChanInfo>();

            if (lstSensorSetup != null && lstSensorSetup.Count > 0)
            {
                lst = lstSensorSetup.Where(s => s.IsHeatOrPress && !s.IsFindDataCollectInfo).ToList();
            }

            return lst;
        }

        //获取相同传感器的信息
        private List<List<MeasureTempChanInfo>> GetSameSensorIdInfo(List<MeasureTempChanInfo> lstHeat,
            List<MeasureTempChanInfo> lstPress)
        {
            // Heat-flow and pressure channels are grouped separately, so an ID shared across the
            // two lists never forms a group; groups of one are dropped.
            List<List<MeasureTempChanInfo>> lst = new List<List<MeasureTempChanInfo>>();

            FillSameSensorIdInfo(ref lst, lstHeat);

            FillSameSensorIdInfo(ref lst, lstPress);

            return lst;
        }

        //获取有配置信息但是没有参数模板数据的通道
        private List<MeasureTempChanInfo> GetNotFeatchParamTemplateInfo()
        {
            // Rows that matched the system table in step 1 but got no parameter-template row in
            // step 2.
            List<MeasureTempChanInfo> lst = new List<MeasureTempChanInfo>();

            if (lstSensorSetup != null && lstSensorSetup.Count > 0)
            {
                lst = lstSensorSetup.Where(s => s.IsFindDataCollectInfo && !s.IsReadChnParam).ToList();
            }

            return lst;
        }

        /// <summary>
        /// Adds to lstlstInfo one group per distinct GetSensorID() value in lstTempInfo, then drops
        /// groups with a single member. Example: IDs A, A, B give [A, A] and [B]; [B] is cleared
        /// and removed, leaving one group.
        /// </summary>
        private void FillSameSensorIdInfo(ref List<List<MeasureTempChanInfo>> lstlstInfo, List<MeasureTempChanInfo> lstTempInfo)
        {
            
            if (lstTempInfo != null && lstTempInfo.Count > 0)
            {
                foreach (MeasureTempChanInfo tempInfo in lstTempInfo)
                {
                    if (tempInfo == null)
                    {
                        continue;
                    }

                    // A channel already placed in a group by an earlier member with the same ID is
                    // skipped, so each group is added only once.
                    if (lstlstInfo != null && lstlstInfo.Count > 0)
                    {
                        bool isHaveInfo = false;
                        foreach (List<MeasureTempChanInfo> lstInfo in lstlstInfo)
                        {
                            List<MeasureTempChanInfo> lst = lstInfo;
                            if (lst.Contains(tempInfo))
                            {
                                isHaveInfo = true;
                                break;
                            }
                        }
                        if (isHaveInfo)
                        {
                            continue;
                        }
                    }
                    

                    // The group collects every channel in this list with the same ID, the current
                    // one included.
                    string sensorId = tempInfo.GetSensorID();
                    List<MeasureTempChanInfo> temlstInfo =
                        lstTempInfo.Where(s => s.GetSensorID() == sensorId).ToList();

                    lstlstInfo.Add(temlstInfo);
                }
            }
            
            foreach (List<MeasureTempChanInfo> lst in lstlstInfo)
            {
                if (lst == null)
                {
                    continue;
                }

                // Singletons are emptied here and removed in the next pass. Groups left from an
                // earlier call are checked again, which changes nothing since they already hold
                // two or more entries.
                if (lst.Count == 1)
                    lst.Clear();
            }

            // Removal walks a copy, because removing from lstlstInfo while enumerating it would
            // throw.
            List<List<MeasureTempChanInfo>> templstlstInfo = new List<List<MeasureTempChanInfo>>();
            lstlstInfo.ForEach(F => templstlstInfo.Add(F));

            foreach (List<MeasureTempChanInfo> lst in templstlstInfo)
            {
                if (lst == null)
                {
                    continue;
                }

                if (lst.Count == 0)
                    lstlstInfo.Remove(lst);
            }
        }
        #region 对外提供数据的方法

        /// <summary>
        /// 获取Excel数据
        /// </summary>
        /// <param name="_lstTemperatureInfo">热流传感器的信息</param>
        /// <param name="_lstPressInfo">压力传感器的信息</param>
        public void GetExcelData(out List<MeasureTempChanInfo> _lstTemperatureInfo, out List<MeasureTempChanInfo> _lstPressInfo)
        {
            // The caller gets the helper's own list objects, not copies, and a later Read empties
            // them.
            _lstTemperatureInfo = this.lstTemperatureInfo;
            _lstPressInfo = this.lstPressInfo;

            //new 出一个空对象，避免引用类型带来的问题
            if (_lstTemperatureInfo == null)
                _lstTemperatureInfo = new List<MeasureTempChanInfo>();
            if (_lstPressInfo == null)
                _lstPressInfo = new List<MeasureTempChanInfo>();
        }

        /// <summary>
        /// 获取出错的数据，便于界面以textbox的方式显示
        /// </summary>
        /// <returns></returns>
        public void GetErrorData(out List<MeasureTempChanInfo> _lstErrorInfo, out List<MeasureTempChanInfo> _lstNotFeatchDemarcateInfo
            , out List<MeasureTempChanInfo> _lstNotFeatchDataCollectInfo, out List<List<MeasureTempChanInfo>> _lstlstSameSensorIdInfo,
            out List<MeasureTempChanInfo> _lstNotFeatchParamTemplateInfo)
        {
            // Hands out the five diagnostic lists built by CombineData: rows not recognized as
            // heat or pressure channels, missing calibration, missing system info, duplicate
            // sensor-ID groups, and missing parameter template.
            _lstErrorInfo = this.lstErrorInfo;
            _lstNotFeatchDemarcateInfo = this.lstNotFeatchDemarcateInfo;
            _lstNotFeatchDataCollectInfo = this.lstNotFeatchDataCollectInfo;
            _lstlstSameSensorIdInfo = this.lstlstSameSensorIdInfo;
            _lstNotFeatchParamTemplateInfo = this.lstNotFeatchParamTemplateInfo;

            if (_lstErrorInfo == null)
                _lstErrorInfo = new List<MeasureTempChanInfo>();
            if (_lstNotFeatchDemarcateInfo == null)
                _lstNotFeatchDemarcateInfo = new List<MeasureTempChanInfo>();
            if (_lstNotFeatchDataCollectInfo == null)
                _lstNotFeatchDataCollectInfo = new List<MeasureTempChanInfo>();
            if (_lstlstSameSensorIdInfo == null)
                _lstlstSameSensorIdInfo = new List<List<MeasureTempChanInfo>>();
            if (_lstNotFeatchParamTemplateInfo == null)
                _lstNotFeatchParamTemplateInfo = new List<MeasureTempChanInfo>();
        }
        #endregion 对外提供数据的方法


        #region ==========一些功能性的方法
        //检查文件名的合法性
        private bool IsRightFileName(object obj, out string fileName)
        {
            // fileName stays empty on every false return. The result is true only for a non-blank
            // string naming an existing file.
            fileName = "";
            if (obj == null || !(obj is string))
            {
                return false;
            }
            string tempFileName = obj.ToString();
            if (string.IsNullOrWhiteSpace(tempFileName))
            {
                return false;
            }
            if (File.Exists(tempFileName))
            {
                fileName = tempFileName;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 刷新坏点、小线圈 初始压力电阻 初始压力
        /// </summary>
        /// <param name="mtcis"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool RefreshPressResisInfo(List<MeasureTempChanInfo> mtcis, string filePath)
        {
            // After the checks, initial pressure and initial resistance from mtcis are written
            // into the data-collection system file; lead resistance is not written because false
            // is passed.
            if (mtcis == null || mtcis.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            if (!File.Exists(filePath))
            {
                return false;
            }
            return FillInitPressAndInitResis(mtcis, filePath, false);
        }

        //给初始压力 初始电阻赋值
        private static bool FillInitPressAndInitResis(List<MeasureTempChanInfo> lstChanInfo, string filePath, bool isFillLeatResis)
        {
            // Rows are scanned from row 2 until column 1 is empty. A row whose channel name
            // matches an entry gets columns 5 and 6, plus column 4 when isFillLeatResis is set;
            // these are the 1-based columns DataCollectSystemInfo reads as indexes 3 to 5.
            bool result = false;
            try
            {
                if (MSExcel.Open(filePath))
                {
                    int row = 2;//从第二行开始

                    while (true)
                    {
                        string value = MSExcel.GetCellValue(row, 1);

                        if (string.IsNullOrEmpty(value))
                        {
                            break;
                        }

                        // The first entry with that channel name wins.
                        int index = lstChanInfo.FindIndex(F => F.ChannelName == value);

                        if (index != -1)
                        {
                            MeasureTempChanInfo info = lstChanInfo[index];
                            if (isFillLeatResis)
                            {
                                MSExcel.SetCellValue(row, 4, info.LeadResis);
                            }

                            MSExcel.SetCellValue(row, 5, info.InitPressure);
                            MSExcel.SetCellValue(row, 6, info.InitResis);
                        }

                        row++;
                    }

                    // The workbook is saved even when no row matched, so true only means the file
                    // was opened and saved.
                    MSExcel.book.Save();

                    result = true;
                }
            }
            catch
            { }
            finally
            {
                // MSExcel is shared static state, so it is closed on every path, including after a
                // swallowed exception, which leaves result false.
                MSExcel.Close();
            }

            return result;
        }

        /// <summary>
        /// 根据爆破通道名，刷新坏点、小线圈 初始压力电阻 初始压力
        /// </summary>
        /// <param name="lstChanInfo"></param>
        /// <param name="parmTemplatePath"></param>
        /// <param name="dataCollectSystemPath"></param>
        /// <returns></returns>
        public static bool RefreshPressResisInfoByBlowUpChannelName(List<MeasureTempChanInfo> lstChanInfo, string parmTemplatePath, string dataCollectSystemPath)
        {
            // Works in two steps: each channel's name is resolved from its blow-up channel name in
            // the parameter template, then initial pressure and resistance for the resolved
            // channels are written into the system file.
            if (lstChanInfo == null || lstChanInfo.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(parmTemplatePath) || !File.Exists(parmTemplatePath))
            {
                return false;
            }
            if (string.IsNullOrEmpty(dataCollectSystemPath) || !File.Exists(dataCollectSystemPath))
            {
                return false;
            }
            //根据爆破通道名给输入透射和输出透射赋值
            List<MeasureTempChanInfo> lstFill;
            // Only channels whose blow-up name was found reach the second step; if none were
            // found, nothing is written.
            bool result = FillChannelNameByBlowUpChannelName(lstChanInfo, parmTemplatePath, out lstFill);
            if (!result)
                return false;
            //给初始压力  初始压力电阻赋值
            result = FillInitPressAndInitResis(lstFill, dataCollectSystemPath, false);
            return result;
        }


        //根据爆破通道名，给输入透射 输出透射  初始压力  初始压力电阻 赋值 
        private static bool FillChannelNameByBlowUpChannelName(List<MeasureTempChanInfo> lstChanInfo,
            string parmTemplatePath, out List<MeasureTempChanInfo> lstFill)
        {
            // lstFill holds the same objects as lstChanInfo, now with ChannelName, MachineID and
            // ChanID overwritten from the template.
            lstFill = new List<MeasureTempChanInfo>();

            List<string> lstChannelName = new List<string>();
            List<string> lstBlowUpChannelName = new List<string>();

            //给通道名和爆破通道名赋值
            try
            {
                if (MSExcel.Open(parmTemplatePath))
                {
                    int rowCount = 0, columnCount = 0;
                    MSExcel.GetUsedRange(ref rowCount, ref columnCount);
                    if (rowCount < 2)
                    {
                        // Returning inside try still runs finally, so the workbook is closed.
                        return false;
                    }
                    int otherRowCount = rowCount - 1;//不包括标题

                    string[,] arrTemp = MSExcel.GetRangeValue(2, 1, otherRowCount, columnCount);

                    if (arrTemp == null || arrTemp.Length == 0)
                        return false;

                    for (int i = 0; i < otherRowCount; i++)
                    {
                        string name = arrTemp[i, 0];
                        if (string.IsNullOrEmpty(name))
                        {
                            break;
                        }


                        // Column index 4 holds the blow-up channel name, the same column
                        // ParamTemplateInfo reads, and is trimmed the same way.
                        string blowUpName = arrTemp[i, 4];
                        blowUpName = blowUpName.Trim();

                        lstChannelName.Add(name);
                        lstBlowUpChannelName.Add(blowUpName);
                    }
                }
            }
            catch
            { }
            finally
            {
                MSExcel.Close();
            }

            // This is also the outcome when opening failed or an exception was swallowed, because
            // the lists then stay empty.
            if (!(lstChannelName.Count > 0))
                return false;

            foreach (MeasureTempChanInfo info in lstChanInfo)
            {
                int index = -1;
                // Linear search where the first template row with the same blow-up name wins.
                // Channels without a match keep their old values and are left out of lstFill.
                for (int i = 0; i < lstChannelName.Count; i++)
                {
                    if (info.BlowUpChannelName == lstBlowUpChannelName[i])
                    {
                        index = i;
                        break;
                    }
                }
                if (index == -1)
                {
                    continue;
                }

                info.ChannelName = lstChannelName[index];

                int machineID;
                int chanID;
                MeasureTempChanInfo.GetMachineIdChannelId(info.ChannelName, out machineID, out chanID);
                info.MachineID = machineID;
                info.ChanID = chanID;

                lstFill.Add(info);
            }

            return lstFill.Count > 0;
        }



        /// <summary>
        /// 根据通道名，给内透 外透 初始压力 初始压力电阻 赋值 
        /// </summary>
        /// <param name="lstChanInfo"></param>
        /// <param name="dataCollectSystemPath"></param>
        /// <param name="lstFill"></param>
        /// <returns></returns>
        private static bool FillOutLetLineIdByChannelName(List<MeasureTempChanInfo> lstChanInfo,
            string dataCollectSystemPath, out List<MeasureTempChanInfo> lstFill)
        {
            // Same pattern, keyed by channel name in the data-collection system file: columns 0, 1
            // and 2 give name, outlet and line ID, which are copied onto the matching channels.
            lstFill = new List<MeasureTempChanInfo>();

            List<string> lstChannelName = new List<string>();
            List<string> lstOutLet = new List<string>();
            List<string> lstLineId = new List<string>();

            //给通道名 内透 外透 赋值
            try
            {
                if (MSExcel.Open(dataCollectSystemPath))
                {
                    int rowCount = 0, columnCount = 0;
                    MSExcel.GetUsedRange(ref rowCount, ref columnCount);
                    if (rowCount < 2)
                    {
                        return false;
                    }
                    int otherRowCount = rowCount - 1;//不包括标题

                    string[,] arrTemp = MSExcel.GetRangeValue(2, 1, otherRowCount, columnCount);

                    if (arrTemp == null || arrTemp.Length == 0)
                        return false;

                    for (int i = 0; i < otherRowCount; i++)
                    {
                        string name = arrTemp[i, 0];
                        if (string.IsNullOrEmpty(name))
                        {
                            break;
                        }

                        lstChannelName.Add(name);
                        lstOutLet.Add(arrTemp[i, 1]);
                        lstLineId.Add(arrTemp[i, 2]);
                    }
                }
            }
            catch
            { }
            finally
            {
                MSExcel.Close();
            }

            if (!(lstChannelName.Count > 0))
                return false;

            foreach (MeasureTempChanInfo info in lstChanInfo)
            {
                int index = -1;
                for (int i = 0; i < lstChannelName.Count; i++)
                {
                    if (info.ChannelName == lstChannelName[i])
                    {
                        index = i;
                        break;
                    }
                }
                if (index == -1)
                {
                    continue;
                }

                // Outlet and line ID are what FillPluseByBlowUpChannelName then uses to find rows
                // in the sensor setup file.
                info.OutLet = lstOutLet[index];
                info.LineId = lstLineId[index];

                lstFill.Add(info);
            }

            return lstFill.Count > 0;
        }




        /// <summary>
        /// 根据爆破通道名给放大倍数赋值8301.0参数配置表
        /// </summary>
        /// <param name="lstChanInfo"></param>
        /// <returns></returns>
        public static bool FillPluseByBlowUpChannelName(List<MeasureTempChanInfo> lstChanInfo, out string errorMessage)
        {
            // Works on the files under SecondAmpExcelFilePath, not on the ones given to Read.
            // errorMessage stays empty only when true is returned.
            errorMessage = "";
            string[] arrFileName = Get8301Files(SecondAmpExcelFilePath);
            if (arrFileName == null || arrFileName.Length != FileCount)
            {
                errorMessage = string.Format(ObdeVio.MultiLanguage.GetText(18194), SecondAmpExcelFilePath);
                return false;
            }
            // Indexes into the fixed five-file order: 4 parameter template, 1 system info, 0
            // sensor setup.
            const int bindChnFileIndex = 4;
            const int systemChnFileIndex = 1;
            const int sensorSetupFileIndex = 0;

            string bindChnFileName = arrFileName[bindChnFileIndex];
            string systemChnFileName = arrFileName[systemChnFileIndex];
            string sensorSetupFileName = arrFileName[sensorSetupFileIndex];

            if (lstChanInfo == null || lstChanInfo.Count == 0 || string.IsNullOrEmpty(bindChnFileName) || !File.Exists(bindChnFileName)
                || string.IsNullOrEmpty(systemChnFileName) || !File.Exists(systemChnFileName)
                || string.IsNullOrEmpty(sensorSetupFileName) || !File.Exists(sensorSetupFileName))
            {
                errorMessage = string.Format(ObdeVio.MultiLanguage.GetText(18194), SecondAmpExcelFilePath);
                return false;
            }

            //根据爆破通道名给输入透射和输出透射赋值
            List<MeasureTempChanInfo> lstFillChnName;
            // The chain runs blow-up name → channel name (template) → outlet and line ID (system
            // file) → sensor setup row, since SensorSetup rows are keyed by outlet and line ID.
            bool result = FillChannelNameByBlowUpChannelName(lstChanInfo, bindChnFileName, out lstFillChnName);
            if (!result)
            {
                errorMessage = ObdeVio.MultiLanguage.GetText(16190);
                return false;
            }
            List<MeasureTempChanInfo> lstFillLetLineId;
            result = FillOutLetLineIdByChannelName(lstFillChnName, systemChnFileName, out lstFillLetLineId);
            if (!result)
            {
                errorMessage = ObdeVio.MultiLanguage.GetText(16191);
                return false;
            }

            //给放大倍数赋值
            result = false;
            try
            {
                if (MSExcel.Open(sensorSetupFileName))
                {
                    // 1-based columns: 10 and 11 hold outlet and line ID, and 13 to 15 the three
                    // gains, matching indexes 9, 10 and 12 to 14 read by SensorSetup. Column 1
                    // serves only as the end-of-table marker.
                    const int chanNameColumn = 1;
                    const int outLetColumn = 10;
                    const int LineIdColumn = 11;

                    const int prefixPlusColumn = 13;
                    const int postPlusColumn = 14;
                    const int plusColumn = 15;

                    int row = 2;//从第二行开始
                    int isAssignCount = 0;//已经赋值的次数
                    while (true)
                    {
                        string channelNameValue = MSExcel.GetCellValue(row, chanNameColumn);

                        if (string.IsNullOrEmpty(channelNameValue))
                        {
                            break;
                        }

                        string outLetValue = MSExcel.GetCellValue(row, outLetColumn);
                        string lineIdValue = MSExcel.GetCellValue(row, LineIdColumn);

                        for (int i = 0; i < lstFillLetLineId.Count; i++)
                        {
                            // The first channel with the same outlet and line ID has its three
                            // gains written into this row as text.
                            if (lstFillLetLineId[i].OutLet == outLetValue && lstFillLetLineId[i].LineId == lineIdValue)
                            {
                                isAssignCount++;
                                //前放倍数
                                MSExcel.SetCellValue(row, prefixPlusColumn, lstFillLetLineId[i].PrefixPlus.ToString());
                                //后放倍数
                                MSExcel.SetCellValue(row, postPlusColumn, lstFillLetLineId[i].PostPlus.ToString());
                                //高温放大倍数
                                MSExcel.SetCellValue(row, plusColumn, lstFillLetLineId[i].Pluse.ToString());

                                break;
                            }
                        }
                        row++;

                        // The scan ends early once the number of writes equals the number of
                        // channels, or at the first row with an empty column 1.
                        if (isAssignCount == lstFillLetLineId.Count)
                        {
                            break;
                        }
                    }

                    if (isAssignCount > 0)
                    {
                        result = true;
                    }
                    else
                    {
                        errorMessage = ObdeVio.MultiLanguage.GetText(16192);
                        result = false;
                    }

                    // Saved whenever the file opened, even when no row matched and false is
                    // returned.
                    MSExcel.book.Save();
                }
                else
                {
                    errorMessage = string.Format(ObdeVio.MultiLanguage.GetText(18194), SecondAmpExcelFilePath);
                }
            }
            catch
            {
                errorMessage = string.Format(ObdeVio.MultiLanguage.GetText(18194), SecondAmpExcelFilePath);
                result = false;
            }
            finally
            {
                MSExcel.Close();
            }

            return result;
        }

        /// <summary>
        /// 填充NI通道与硬件通道的绑定
        /// </summary>
        /// <param name="lstNIMachineId"></param>
        /// <param name="lstNIChannelId"></param>
        /// <param name="lstPFIChannelId"></param>
        public static void FillNIChannelBindChannel(List<int> lstNIMachineId, List<int> lstNIChannelId, List<int> lstPFIChannelId)
        {
            // The three lists are parallel: entry i binds NI machine lstNIMachineId[i], channel
            // lstNIChannelId[i] to PFI channel lstPFIChannelId[i]. Null, empty or unequal lists do
            // nothing.
            if (lstNIMachineId == null || lstNIChannelId == null || lstPFIChannelId == null)
                return;
            if (lstNIMachineId.Count == 0 || lstNIMachineId.Count != lstNIChannelId.Count 
                || lstNIMachineId.Count != lstPFIChannelId.Count)
                return;

            string[] arrFileName = Get8301Files(SecondAmpExcelFilePath);
            if (arrFileName == null || arrFileName.Length != FileCount)
            {
                return;
            }
            const int bindChnFileIndex = 4;
            string bindChnFileName = arrFileName[bindChnFileIndex];

            if (string.IsNullOrEmpty(bindChnFileName) || !File.Exists(bindChnFileName))
            {
                return;
            }

            //绑定
            try
            {
                // Every failure here is silent: the method has no result or message.
                if (MSExcel.Open(bindChnFileName))
                {
                    const int chanNameColumn = 1;//采集通道
                    // Column 5 is the blow-up channel name column (index 4 in ParamTemplateInfo),
                    // which this overwrites for bound NI channels.
                    const int repairIDColumn = 5;

                    int row = 2;//从第二行开始
                    int isAssignCount = 0;//已经赋值的次数
                    while (true)
                    {
                        string channelNameValue = MSExcel.GetCellValue(row, chanNameColumn);

                        if (string.IsNullOrEmpty(channelNameValue))
                        {
                            break;
                        }

                        int machineID;
                        int chanID;
                        // Only rows whose name yields machine and channel IDs and is recognized as
                        // an NI channel are considered.
                        if (MeasureTempChanInfo.GetMachineIdChannelId(channelNameValue, out machineID, out chanID)
                            && MeasureTempChanInfo.GetIsNIChannel(channelNameValue))
                        {
                            for (int i = 0; i < lstNIMachineId.Count; i++)
                            {
                                if (lstNIMachineId[i] == machineID && lstNIChannelId[i] == chanID)
                                {
                                    isAssignCount++;
                                
                                    //NI对应的通道
                                    MSExcel.SetCellValue(row, repairIDColumn,
                                        MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(lstPFIChannelId[i]));

                                    break;
                                }
                                
                            }
                        }
                        row++;

                        // Stops once every binding has been written, or at the first row with an
                        // empty column 1.
                        if (isAssignCount == lstNIMachineId.Count)
                        {
                            break;
                        }
                    }

                    MSExcel.book.Save();
                }
            }
            catch
            { }
            finally
            {
                MSExcel.Close();
            }
        }

        /// <summary>
        /// 保存数据到二次仪表的相关配置文件
        /// </summary>
        /// <param name="pressInfos"></param>
        /// <param name="heatInfos"></param>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        public static bool SaveParamInfo(List<MeasureTempChanInfo> pressInfos, List<MeasureTempChanInfo> heatInfos, string[] fileNames)
        {
            // Null lists are treated as empty. allInfos puts pressure channels before heat-flow
            // ones, so when both contain a match, FirstOrDefault uses the pressure entry.
            if (pressInfos == null)
                pressInfos = new List<MeasureTempChanInfo>();
            if (heatInfos == null)
                heatInfos = new List<MeasureTempChanInfo>();
            List<MeasureTempChanInfo> allInfos = new List<MeasureTempChanInfo>();
            allInfos.AddRange(pressInfos);
            allInfos.AddRange(heatInfos);

            // row is reused by every section and reset to 2, the first data row, before each one.
            int row = 2;

            if (fileNames == null || fileNames.Length != FileCount)
                return false;

            // Nothing is written if any of the five files is open elsewhere; the user is shown
            // which ones.
            List<string> lstOpenFiles = MSExcel.GetOpenFiles(fileNames);
            if (lstOpenFiles != null && lstOpenFiles.Count > 0)
            {
                MSExcel.ShowOpenFileTip(lstOpenFiles);
                return false;
            }

            //获取传感器连接配置
            if (allInfos.Count > 0)
            {
                string fileName = fileNames[0];
                // Sensor setup: rows run until column 1 (tag) or column 7 (sensor ID) is empty. A
                // row matching both gets coordinates in columns 4 to 6 and Rand in column 12, the
                // indexes 3 to 5 and 11 that SensorSetup reads.
                if (File.Exists(fileName) && MSExcel.Open(fileName))
                {
                    while (true)
                    {
                        string one = MSExcel.GetCellValue(row, 1);
                        string seven = MSExcel.GetCellValue(row, 7); ;

                        if (string.IsNullOrEmpty(one) || string.IsNullOrEmpty(seven))
                        {
                            break;
                        }

                        MeasureTempChanInfo info = allInfos.Where(s => s.Tag == one && s.SensorID == seven).FirstOrDefault();
                        if (info != null)
                        {
                            MSExcel.SetCellValue(row, 4, info.CoordinateX);
                            MSExcel.SetCellValue(row, 5, info.CoordinateY);
                            MSExcel.SetCellValue(row, 6, info.CoordinateZ);
                            MSExcel.SetCellValue(row, 12, info.Rand);
                        }

                        row++;
                    }

                    MSExcel.book.Save();
                    // Each file is closed before the next section so MSExcel can open the next
                    // one.
                    MSExcel.Close();
                }
            }

            //压力标定
            row = 2;
            if (pressInfos.Count > 0)
            {
                // Pressure calibration (index 3): column 1 is compared with each channel's
                // GetSensorID(), and bridge pressure, slope and intercept go to columns 2 to 4.
                string fileName = fileNames[3];
                if (File.Exists(fileName) && MSExcel.Open(fileName))
                {
                    while (true)
                    {
                        string one = MSExcel.GetCellValue(row, 1);
              
                        if (string.IsNullOrEmpty(one))
                        {
                            break;
                        }

                        MeasureTempChanInfo info = pressInfos.Where(s => s.GetSensorID() == one).FirstOrDefault();
                        if (info != null)
                        {
                            MSExcel.SetCellValue(row, 2, info.BridgePress);
                            MSExcel.SetCellValue(row, 3, info.SensorSlope);
                            MSExcel.SetCellValue(row, 4, info.SensorInter);
                        }
                        
                        row++;
                    }

                    MSExcel.book.Save();
                    MSExcel.Close();
                }
            }

            //热流标定和初始压力和泄漏电阻
            if (heatInfos.Count > 0)
            {
                row = 2;

                //热流标定
                string fileName = fileNames[2];
                // Heat calibration (index 2): Coief and SensorPCK go to columns 2 and 3 of the row
                // whose sensor ID matches.
                if (File.Exists(fileName) && MSExcel.Open(fileName))
                {
                    while (true)
                    {
                        MeasureTempChanInfo info;
                        string one = MSExcel.GetCellValue(row, 1);

                        if (string.IsNullOrEmpty(one))
                        {
                            break;
                        }

                        info = heatInfos.Where(s => s.GetSensorID() == one).FirstOrDefault();
                        if (info != null)
                        {
                            MSExcel.SetCellValue(row, 2, info.Coief);
                            MSExcel.SetCellValue(row, 3, info.SensorPCK);
                        }

                        row++;
                    }

                    MSExcel.book.Save();
                    MSExcel.Close();
                }

                row = 2;
                //初始压力，初始压力电阻，检漏电阻
                fileName = fileNames[1];
                // System info (index 1) is written only from heatInfos, matched by channel name:
                // lead resistance, initial pressure and initial resistance go to columns 4 to 6.
                if (File.Exists(fileName) && MSExcel.Open(fileName))
                {
                    while (true)
                    {
                        MeasureTempChanInfo info;
                        string one = MSExcel.GetCellValue(row, 1);

                        if (string.IsNullOrEmpty(one))
                        {
                            break;
                        }
            
                        info = heatInfos.Where(s => s.ChannelName == one).FirstOrDefault();
                        if (info != null)
                        {
                            MSExcel.SetCellValue(row, 4, info.LeadResis);
                            MSExcel.SetCellValue(row, 5, info.InitPressure);
                            MSExcel.SetCellValue(row, 6, info.InitResis);
                        }

                        row++;
                    }

                    MSExcel.book.Save();
                    MSExcel.Close();
                }
            }

            //参数模板表
            row = 2;
            // Parameter template (index 4): up frequency, down frequency and filter go to columns
            // 2 to 4 for matching channel names.
            if (allInfos != null && allInfos.Count > 0)
            {
                string fileName = fileNames[4];
                if (File.Exists(fileName) && MSExcel.Open(fileName))
                {
                    while (true)
                    {
                        string one = MSExcel.GetCellValue(row, 1);
                        
                        if (string.IsNullOrEmpty(one))
                        {
                            break;
                        }

                        MeasureTempChanInfo info = allInfos.Where(s => s.ChannelName == one).FirstOrDefault();
                        if (info != null)
                        {
                            MSExcel.SetCellValue(row, 2, info.UpFreq);
                            MSExcel.SetCellValue(row, 3, info.DownFreq);
                            MSExcel.SetCellValue(row, 4, info.Filter);
                        }

                        row++;
                    }

                    MSExcel.book.Save();
                    MSExcel.Close();
                }
            }

            // True is returned even when a file was missing or failed to open, because those
            // sections are skipped without a report.
            return true;
        }


        /// <summary>
        /// 保存热流和压力的标定信息和通道信息
        /// </summary>
        /// <param name="pressInfos"></param>
        /// <param name="heatInfos"></param>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool? SaveTableData(List<MeasureTempChanInfo> pressInfos, List<MeasureTempChanInfo> heatInfos, string path, out string fileName)
        {
            // Three outcomes: false for a missing folder, null when the save dialog returns no
            // name, true after the workbook is written.
            fileName = "";
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return false;
            }
            if (!path.EndsWith("\\"))
                path += "\\";
            string temp = "";
   
            // The chosen file name arrives through the callback into temp; blank means no file was
            // picked.
            WpfUtil.SaveFile(4050, path, (A)=> {temp = A; }, 4066, false);

            if (string.IsNullOrWhiteSpace(temp))
            {
                return null;
            }

            fileName = temp;

            // A new workbook with heat-flow channels on the first sheet and pressure channels on
            // the second.
            MSExcel.Create(false);
            #region 热流火工品
            MSExcel.ChangeSheetName(ObdeVio.MultiLanguage.GetText(18102));
            MSExcel.SetColNumberFormatLocal(10);
            // Row 1 holds the channel count in its first cell plus a caption; the table, with its
            // own header row, starts at row 2.
            MSExcel.SetCellValue(1, 1, heatInfos != null ? heatInfos.Count : 0);
            MSExcel.SetBorder(1, 1);
            MSExcel.SetMergeCellValue(1, 2, 6, MultiLanguage.GetText(1197));
            //创建热流传感器
            int rowCount, columnCount;
            object[,] temparr = GetHeatString(heatInfos, out rowCount, out columnCount);
            MSExcel.SetRangeValue(2, 1, rowCount, columnCount, temparr, true);
            #endregion

            #region 压力传感器
            MSExcel.AddSheet(ObdeVio.MultiLanguage.GetText(18104));
            MSExcel.SetColNumberFormatLocal(10);
            MSExcel.SetCellValue(1, 1, pressInfos != null ? pressInfos.Count : 0);
            MSExcel.SetBorder(1, 1);
            MSExcel.SetMergeCellValue(1, 2, 6, MultiLanguage.GetText(1197));
            int rowCount2, columnCount2;
            object[,] temparr2 = GetPressString(pressInfos, out rowCount2, out columnCount2);
            MSExcel.SetRangeValue(2, 1, rowCount2, columnCount2, temparr2, true);
            #endregion

            // Saved under the chosen name and closed, which releases the shared MSExcel for the
            // next caller.
            MSExcel.Save(fileName, false);
            MSExcel.Close();
            return true;
        }

        //获取热流作为写的Excel文件
        public static object[,] GetHeatString(List<MeasureTempChanInfo> sisHeatFlow, out int rowCount, out int columnCount)
        {
            // The header comes from one localized text split at commas, and its part count sets
            // columnCount. Data rows fill columns 0 to 19, so that text has to yield at least 20
            // names.
            string[] body = ObdeVio.MultiLanguage.GetText(18110).Split(',');
            columnCount = body.Length;
            // One extra row for the header: 3 channels give a 4-row array, and a null list gives
            // the header alone.
            rowCount = sisHeatFlow != null ? sisHeatFlow.Count + 1 : 1;

            object[,] temparr = new object[rowCount, columnCount];

            //写入表头
            for (int i = 0; i < body.Length; i++)
            {
                temparr[0, i] = body[i];
            }

            if (sisHeatFlow != null)
            {
                //填充数据
                for (int i = 0; i < sisHeatFlow.Count; i++)
                {
                    MeasureTempChanInfo info = sisHeatFlow[i];

                    temparr[i + 1, 0] = info.Id;
                    temparr[i + 1, 1] = info.ChannelName;
                    temparr[i + 1, 2] = info.Tag;
                    temparr[i + 1, 3] = info.PointPosition;
                    temparr[i + 1, 4] = info.PointId;
                    temparr[i + 1, 5] = info.CoordinateX;
                    temparr[i + 1, 6] = info.CoordinateY;
                    temparr[i + 1, 7] = info.CoordinateZ;
                    temparr[i + 1, 8] = info.SensorID;
                    temparr[i + 1, 9] = info.ModelFaceConvert;
                    temparr[i + 1, 10] = info.SerialType;

                    temparr[i + 1, 11] = info.OutLet;
                    temparr[i + 1, 12] = info.LineId;
                    temparr[i + 1, 13] = info.MeasureName;
                    temparr[i + 1, 14] = info.InitPressure;
                    temparr[i + 1, 15] = info.InitResis;

                    temparr[i + 1, 16] = info.LeadResis;
                    temparr[i + 1, 17] = info.Coief;
                    temparr[i + 1, 18] = info.SensorPCK;
                    temparr[i + 1, 19] = info.Rand;
                }
            }

            return temparr;
        }
        //获取压力作为写的Excel文件
        public static object[,] GetPressString(List<MeasureTempChanInfo> sisPress, out int rowCount, out int columnCount)
        {
            // Same layout as GetHeatString for columns 0 to 13; columns 14 to 19 hold calibration
            // date, slope, intercept, unit, bridge pressure and Rand instead of the heat values.
            string[] body = ObdeVio.MultiLanguage.GetText(18111).Split(',');
            columnCount = body.Length;
            rowCount = sisPress != null ? sisPress.Count + 1 : 1;
            object[,] temparr = new object[rowCount, columnCount];
            //写入表头
            for (int i = 0; i < body.Length; i++)
            {
                temparr[0, i] = body[i];
            }

            if (sisPress != null)
            {
                //填充数据
                for (int i = 0; i < sisPress.Count; i++)
                {
                    MeasureTempChanInfo info = sisPress[i];
                    temparr[i + 1, 0] = info.Id;
                    temparr[i + 1, 1] = info.ChannelName;
                    temparr[i + 1, 2] = info.Tag;
                    temparr[i + 1, 3] = info.PointPosition;
                    temparr[i + 1, 4] = info.PointId;
                    temparr[i + 1, 5] = info.CoordinateX;
                    temparr[i + 1, 6] = info.CoordinateY;
                    temparr[i + 1, 7] = info.CoordinateZ;
                    temparr[i + 1, 8] = info.SensorID;
                    temparr[i + 1, 9] = info.ModelFaceConvert;
                    temparr[i + 1, 10] = info.SerialType;
                    temparr[i + 1, 11] = info.OutLet;
                    temparr[i + 1, 12] = info.LineId;
                    temparr[i + 1, 13] = info.MeasureName;

                    temparr[i + 1, 14] = info.DemarcateData;
                    temparr[i + 1, 15] = info.SensorSlope;
                    temparr[i + 1, 16] = info.SensorInter;
                    temparr[i + 1, 17] = info.PressUnit;
                    temparr[i + 1, 18] = info.BridgePress;
                    temparr[i + 1, 19] = info.Rand;
                }
            }

            return temparr;
        }


        /// <summary>
        /// 判断是否存在所有的二次仪表相关配置文件
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        public static bool IsAllExist(string folderName, out string[] fileNames)
        {
            
            // Six naming schemes are tried in order: plain names with .dat, .xlsx and .xls, then
            // names built from the folder's own name with the same extensions. The first complete
            // set is returned in fileNames; otherwise it holds the last set tried, which is empty
            // when the folder does not exist.
            fileNames = Get8301Files(folderName, HeatFlowFileType.dat);
            if (IsAllExist(fileNames))
                return true;

            fileNames = Get8301Files(folderName, HeatFlowFileType.xlsx);
            if (IsAllExist(fileNames))
                return true;

            fileNames = Get8301Files(folderName, HeatFlowFileType.xls);
            if (IsAllExist(fileNames))
                return true;

            fileNames = GetRun8301Files(folderName, HeatFlowFileType.dat);
            if (IsAllExist(fileNames))
                return true;

            fileNames = GetRun8301Files(folderName, HeatFlowFileType.xlsx);
            if (IsAllExist(fileNames))
                return true;

            fileNames = GetRun8301Files(folderName, HeatFlowFileType.xls);
            if (IsAllExist(fileNames))
                return true;

            return false;
        }

        //判断二次仪表 是否存在相关全部配置文件
        private static bool IsAllExist(string[] fileNames)
        {
            // Every path is checked without an early exit, and a single missing file makes the set
            // incomplete.
            if (fileNames == null || fileNames.Length == 0)
            {
                return false;
            }

            bool _IsAllExist = true;

            for (int i = 0; i < fileNames.Length; i++)
            {
                if (!File.Exists(fileNames[i]))
                {
                    _IsAllExist = false; ;
                }
            }

            return _IsAllExist;
        }

        /// <summary>
        /// 获取来自文件目录的配置文件
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static string[] Get8301Files(string folderName)
        {
            // A missing folder gives an empty array, which callers detect through Length !=
            // FileCount.
            if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName))
                return new string[0];

            // The trailing backslash is needed because the names are joined by concatenation, not
            // Path.Combine.
            if (!folderName.EndsWith("\\"))
                folderName += "\\";

            //依次为传感器连连接配置、数据采集系统信息表、热流传感器标定信息表、压力传感器标定信息表、参数模板
            return new string[] {
                    folderName + MultiLanguage.GetText(16128),
                    folderName + MultiLanguage.GetText(16129),
                    folderName + MultiLanguage.GetText(16130),
                    folderName + MultiLanguage.GetText(16131),
                    folderName + MultiLanguage.GetText(16132)
                };
        }

        /// <summary>
        /// 获取来自目录的二次仪表软件配置文件的名称
        /// </summary>
        /// <param name="folderName">文件目录</param>
        /// <returns>文件名的集合</returns>
        public static string[] GetRun8301Files(string folderName)
        {
            if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName))
                return new string[0];

            // The folder's last segment becomes directoryName and is formatted into each localized
            // name. Example: a folder ending in \Run1\ first loses its trailing backslash, then
            // gives Run1. A name without any backslash is used whole, because LastIndexOf returns
            // -1 and the substring starts at 0.
            if (folderName.EndsWith("\\")) folderName = folderName.Substring(0, folderName.LastIndexOf("\\"));
            string directoryName = folderName.Substring(folderName.LastIndexOf("\\") + 1);

            //依次为传感器连连接配置、数据采集系统信息表、热流传感器标定信息表、压力传感器标定信息表、参数模板
            return new string[] {
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16166), directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16167), directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16168), directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16169), directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16170), directoryName))
                };
        }

        /// <summary>
        /// Extension variant of the plain names; any filetype other than dat or xls gets .xlsx.
        /// </summary>
        private static string[] Get8301Files(string folderName, HeatFlowFileType filetype)
        {
            if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName))
                return new string[0];

            string last;
            switch (filetype)
            {
                case HeatFlowFileType.dat:
                    last = ".dat";
                    break;
                case HeatFlowFileType.xls:
                    last = ".xls";
                    break;
                case HeatFlowFileType.xlsx:
                default:
                    last = ".xlsx";
                    break;
            }
 
            //依次为传感器连连接配置、数据采集系统信息表、热流传感器标定信息表、压力传感器标定信息表、参数模板
            return new string[] {
                    Path.Combine(folderName, MultiLanguage.GetText(16177) + last),
                    Path.Combine(folderName, MultiLanguage.GetText(16178) + last),
                    Path.Combine(folderName, MultiLanguage.GetText(16179) + last),
                    Path.Combine(folderName, MultiLanguage.GetText(16180) + last),
                    Path.Combine(folderName, MultiLanguage.GetText(16181) + last)
                };
        }

        /// <summary>
        /// Extension variant of the folder-named names; the extension is appended to the template
        /// before string.Format fills in directoryName.
        /// </summary>
        private static string[] GetRun8301Files(string folderName, HeatFlowFileType filetype)
        {
            if (string.IsNullOrEmpty(folderName) || !Directory.Exists(folderName))
                return new string[0];

            if (folderName.EndsWith("\\")) folderName = folderName.Substring(0, folderName.LastIndexOf("\\"));
            string directoryName = folderName.Substring(folderName.LastIndexOf("\\") + 1);

            string last;
            switch (filetype)
            {
                case HeatFlowFileType.dat:
                    last = ".dat";
                    break;
                case HeatFlowFileType.xls:
                    last = ".xls";
                    break;
                case HeatFlowFileType.xlsx:
                default:
                    last = ".xlsx";
                    break;
            }

            //依次为传感器连连接配置、数据采集系统信息表、热流传感器标定信息表、压力传感器标定信息表、参数模板
            return new string[] {
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16182) + last, directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16183) + last, directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16184) + last, directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16185) + last, directoryName)),
                    Path.Combine(folderName,string.Format(MultiLanguage.GetText(16186) + last, directoryName))
                };
        }

        /// <summary>
        /// 数据库二次仪表文件位置
        /// </summary>
        public static string SecondAmpExcelFilePath = 
            Path.Combine(ObdeVio.Utility.BaseDir, ObdeVio.MultiLanguage.GetText(16149)) + "\\";

        /// <summary>
        /// 拷贝CV-8310和CV-8301文件
        /// </summary>
        /// <param name="sourcePath">2.1.3文件夹</param>
        /// <param name="desPath">cvdata文件夹</param>
        /// <param name="lstSourceFile">源文件</param>
        /// <param name="lstDesFile">目标文件</param>
        /// <param name="isTipOverWrite">是否提示覆盖</param>
        /// <param name="isShowErrorMes">如果出错是否进行提示</param>
        /// <returns></returns>
        public static bool CopyFiles(string sourcePath, string desPath, string[] lstSourceFile
            , string[] lstDesFile, bool isTipOverWrite = false, bool isShowErrorMes = true)
        {
            // Both arrays must hold exactly five entries; otherwise nothing is copied, false is
            // returned and no message is shown.
            int fileCount = 5;
            bool result = false;
            string message = "";
            if (lstSourceFile != null && lstDesFile != null && lstSourceFile.Length == fileCount && lstDesFile.Length == fileCount)
            {
                bool isOverWrite = true;
                if (isTipOverWrite)
                {
                    // When the user declines, existing destination files are kept and only missing
                    // ones are copied.
                    isOverWrite = WpfUtil.WinMsgBox(18176/*"目标文件已经存在，覆盖？"*/, DHMsgBoxIcon.Question);
                }

                result = true;
                for (int i = 0; i < fileCount; i++)
                {
                    // Files are copied in order and the loop stops at the first failure, keeping
                    // the copies already made.
                    bool re = Copy8301ExcelFileToProject(lstSourceFile[i], lstDesFile[i], isOverWrite, out message);
                    if (!re)
                    {
                        result = false;
                        break;
                    }
                }
            }
            // message carries only the error of the failing file, appended to a text formatted
            // with both folder names.
            if (isShowErrorMes && !string.IsNullOrEmpty(message))
            {
                string errorMes = string.Format(ObdeVio.MultiLanguage.GetText(18179), sourcePath, desPath);
                WpfUtil.WinMsgBox(errorMes + message, DHMsgBoxIcon.Warning);
            }

            return result;
        }

        //拷贝文件到项目工程
        private static bool Copy8301ExcelFileToProject(string sourceFileName, string desFileName, bool isOverWrite
            , out string errorMes)
        {
            // Returns true without copying when an existing destination may not be overwritten, or
            // when source and destination are the same path ignoring case and surrounding spaces.
            errorMes = "";
            if (!isOverWrite && File.Exists(desFileName))
                return true;

            if(sourceFileName.Trim().ToUpper() == desFileName.Trim().ToUpper())
                return true;

            // A missing source is the only failure reported before the copy is attempted.
            if (!File.Exists(sourceFileName))
            {
                errorMes = string.Format(ObdeVio.MultiLanguage.GetText(18177), sourceFileName);
                return false;
            }

            try
            {
                string sourceExtension = Path.GetExtension(sourceFileName);
                string desExtension = Path.GetExtension(desFileName);

                FileInfo file = new FileInfo(sourceFileName);
                // Overwrites the destination. Any exception becomes a message naming the
                // destination file.
                file.CopyTo(desFileName, true);
                return true;
            }
            catch
            {
                errorMes = string.Format(ObdeVio.MultiLanguage.GetText(18178), desFileName);
                return false;
            }
        }
    }
}
