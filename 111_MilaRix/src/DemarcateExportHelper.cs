/*
 * Builds two Word reports from live signal buffers. The gather report gives each channel's max and
 * min over a statistics window, and the control report gives static and dynamic load, displacement
 * and stiffness for each row of ctlParam. The constructor starts a worker thread running SendData.
 * That loop checks about once a second and writes whichever reports exportParam enables once
 * sampling is on, isPrintNow is set and SavePath, AlternationTime and StatTime are valid.
 * exportParam and ctlParam are read by that thread and replaced or changed by callers of
 * SetExportParam, ResetL0 and CalControlValue. ExportControlWord runs CalControlValue first, so
 * the grid strings it prints are current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using MSWord = MSOffice.MSWord;
using Common;
using Algorithm;

using System.Threading;

namespace MilaRix
{
    /// <summary>
    /// 载荷校线导出帮助类
    /// </summary>
    public class DemarcateExportHelper
    {
        /// <summary>
        /// 外界参数
        /// </summary>
        private ExportDemarcateParam exportParam;
        /// <summary>
        /// 控件中参数
        /// </summary>
        private List<DataGridParam> ctlParam;

        /// <summary>
        /// Runs SendData for the whole life of the helper; it is started in the constructor and
        /// ends only when StopThread sets m_bExit.
        /// </summary>
        private Thread sendThread;

        private IMainController m_mainController;

        /// <summary>
        /// Exit flag for the SendData loop; it is set once by StopThread and never cleared, so the
        /// loop cannot be restarted on the same instance.
        /// </summary>
        private bool m_bExit = false;

        /// <summary>
        /// One-shot export request: callers set it to true, and SendData clears it after an export
        /// attempt whether or not that attempt threw.
        /// </summary>
        public bool isPrintNow = false;

        /// <summary>
        /// Unit suffixes appended to the control report column headers; displaceUnitStr is also
        /// used as the denominator of the stiffness headers, e.g. "(daN/mm)".
        /// </summary>
        public string powerUnitStr = "daN";
        public string displaceUnitStr = "mm";
        /// <summary>
        /// The worker thread starts before the constructor returns, so SendData may read
        /// exportParam and ctlParam at once. A new Thread is a foreground thread by default, so
        /// StopThread must be called before the process can exit.
        /// </summary>
        public DemarcateExportHelper(ExportDemarcateParam param, List<DataGridParam> controlParam, IMainController mainControl)
        {
            m_mainController = mainControl;
            exportParam = param;
            ctlParam = controlParam;
            sendThread = new Thread(SendData);
            sendThread.Start();
        }

        /// <summary>
        /// Swaps in new parameter objects; the worker reads both fields again on each pass, so the
        /// next export uses the new values.
        /// </summary>
        public void SetExportParam(ExportDemarcateParam param, List<DataGridParam> controlParam)
        {
            exportParam = param;
            ctlParam = controlParam;
        }


        /// <summary>
        /// Setting the flag ends SendData at its next loop check. The 1500 ms wait is longer than
        /// the 1000 ms idle sleeps in the loop, so an idle loop sees the flag before this returns.
        /// An export already running is not waited for.
        /// </summary>
        public void StopThread()
        {
            this.m_bExit = true;
            Thread.Sleep(1500);
        }

        /// <summary>
        /// 导出采集处理文档
        /// </summary>
        public bool ExportGatherWord()
        {
            // The empty check comes before the try, so for an empty list no Word document is
            // created and Dispose in the finally is not reached.
            if (exportParam.listData.Count <= 0)
            {
                return false;
            }
            try
            {
                // The file name has minute resolution, so two gather exports in the same minute
                // get the same full path.
                string strDate = DateTime.Now.ToString("yyyy年MM月dd日HH时mm分");
                string wordfilename = "采集系统" + strDate + ".doc";
                string fullfilename = System.IO.Path.Combine(exportParam.SavePath, wordfilename);


                //开始创建word
                MSWord.Create();
                //word标题
                MSWord.AddParagraph(MultiLanguage.GetText(17773), 12);
                MSWord.MoveDown();
                //标题名
                string strVlaue = exportParam.GatherTitle;
                if (!string.IsNullOrEmpty(strVlaue))
                {
                    MSWord.SetCaption(strVlaue, 16);
                    MSWord.MoveDown();
                }

                //试验信息表格
                string[,] infoStr = new string[2, 2];
                int[,] align = new int[2, 2];
                strVlaue = MultiLanguage.GetText(17761)+ ":" + exportParam.ExaminationName ;
                infoStr[0, 0] = strVlaue;
                strVlaue = MultiLanguage.GetText(17762) + ":" + exportParam.CheckNO;
                infoStr[0, 1] = strVlaue;
                strVlaue = MultiLanguage.GetText(17763) +":" +strDate;
                infoStr[1, 0] = strVlaue;
                infoStr[1, 1] = " ";
                // Sets every alignment code of the 2×2 info table to 0 before the table is built.
                FillInt(ref align, 2, 2);
                MSWord.CreateAndFillTable(2, 2, infoStr, false, true, 10.5f, align);
                MSWord.MoveDown();

                //创建表格
                string[,] dataStr = new string[exportParam.listData.Count + 1, 8];
                // Header row of the 8-column data table: name, two calibrated values, two
                // sensitivity-scaled values, sensitivity, raw max and raw min.
                dataStr[0, 0] =  MultiLanguage.GetText(17775);
                dataStr[0, 1] =  MultiLanguage.GetText(17776);
                dataStr[0, 2] =  MultiLanguage.GetText(17777);
                dataStr[0, 3] =  MultiLanguage.GetText(17778);
                dataStr[0, 4] =  MultiLanguage.GetText(17779);
                dataStr[0, 5] =  MultiLanguage.GetText(17780);
                dataStr[0, 6] =  MultiLanguage.GetText(17781);
                dataStr[0, 7] =  MultiLanguage.GetText(17782);
                // Each signal fills row i+1. A cell stays null when the signal has no ArmForce
                // value, no Calibrate value or is not time-serial; in those cases only the name,
                // and possibly the sensitivity, are filled in.
                for (int i = 0; i < exportParam.listData.Count; i++)
                {
                    Signal signal = exportParam.listData[i].Signal;
                    dataStr[i + 1, 0] = exportParam.listData[i].Signal.GetName();
                    //根据采集时间和采样频率
                    float fs = signal.GetSampleFreq();
                    // Number of samples in the statistics window; StatTime 10 at 1000 Hz gives
                    // 10000 samples. The product stays a float here, unlike in GetStat.
                    float count = exportParam.StatTime * fs;
                    //力传感器灵敏度
                    object outvalue = new object();
                    // The out parameter overwrites the placeholder object; a null result skips the
                    // whole row except the name.
                    signal.GetParamValue("ArmForce", null, out outvalue);
                    if (null != outvalue)
                    {
                        // Unboxes ArmForce as float; the same value goes into column 5 and is the
                        // divisor for columns 1 to 4.
                        float forceSen = (float)outvalue;
                        dataStr[i + 1, 5] = outvalue.ToString();
                        signal.GetParamValue("Calibrate", null, out outvalue);
                        if (null != outvalue)
                        {
                            Channel.CalibrateParam param = (Channel.CalibrateParam)outvalue;
                            float[] cal_coef = param.m_fltCalCoef;
                            //IsTimeSerial如果是true在采集截取时间段获取数据
                            if (signal.IsTimeSerial())
                            {
                                // Despite its name, endPos is the start of the read: it lies count
                                // samples before the buffer end, clamped at 0. With end 25000 and
                                // count 10000, the read covers 15000 to 24999.
                                int nInstanFilterIndex = signal.GetBufferIntantIndex();
                                long startPos = signal.GetSerialBufferEndPos();
                                //存储数据结果
                                List<DATAPOS> listValueOut = new List<DATAPOS>();
                                float[] signalBufferOut = null;
                                long endPos = (long)(startPos - count);
                                if (endPos < 0)
                                {
                                    endPos = 0;
                                }

                                //方法里读取红波器数据，然后计算结果
                                signal.ReadSerialDataFromBuffer(nInstanFilterIndex, endPos, (long)count, out listValueOut, ref signalBufferOut);

                                // Columns 6 and 7 hold the raw extremes of the window read from
                                // the buffer, formatted to three decimals.
                                float max = 0;
                                float min = 0;
                                ObdeVio.ExtFun.GetMax(signalBufferOut, out max);
                                ObdeVio.ExtFun.GetMin(signalBufferOut, out min);

                                dataStr[i + 1, 6] = ObdeVio.ExtFun.ToString(max, 3, "f");
                                dataStr[i + 1, 7] = ObdeVio.ExtFun.ToString(min, 3, "f");

                                // Columns 3 and 4 divide the raw extremes by the force
                                // sensitivity, e.g. max 50 with sensitivity 2 gives 25.
                                dataStr[i + 1, 3] = ObdeVio.ExtFun.ToString(max / forceSen, 3, "f");
                                dataStr[i + 1, 4] = ObdeVio.ExtFun.ToString(min / forceSen, 3, "f");

                                // Applies the linear calibration inversely: (scaled − cal_coef[0])
                                // / cal_coef[1]. With scaled 25, offset 1 and slope 4 this gives
                                // (25−1)/4 = 6, written to column 1; the min goes to column 2.
                                float maxvalue = (max / forceSen - cal_coef[0]) / cal_coef[1];
                                float minvalue = (min / forceSen - cal_coef[0]) / cal_coef[1];
                                dataStr[i + 1, 1] = ObdeVio.ExtFun.ToString(maxvalue, 3, "f");
                                dataStr[i + 1,2 ] = ObdeVio.ExtFun.ToString(minvalue, 3,"f");

                            }
                        }
                    }   
                }
                // The first true marks the table as having a header row, unlike the info tables,
                // which pass false.
                MSWord.CreateAndFillTable(exportParam.listData.Count + 1, 8, dataStr, true, true, 10.5f);
                MSWord.MoveDown();

                MSWord.MoveDown();
                MSWord.MoveDown();

                //制表人...
                string[,] infoStrEnd = new string[1, 2];
                int[,] alignEnd = new int[1, 2];
                strVlaue = MultiLanguage.GetText(17757) + ":" + exportParam.ManipulateMan;
                infoStrEnd[0, 0] = strVlaue;
                strVlaue = MultiLanguage.GetText(17758) + ":" + exportParam.CheckMan;
                infoStrEnd[0, 1] = strVlaue;
                FillInt(ref alignEnd, 1, 2);
                // The footer is a 1×2 table holding the two name fields from exportParam, aligned
                // like the info table.
                MSWord.CreateAndFillTable(1, 2, infoStrEnd, false, true, 10.5f, alignEnd);

                //最后保存
                MSWord.Save(fullfilename);


            } 
            catch (Exception er)
            {
                // Any failure while building or saving the document is logged with its stack trace
                // and reported as false; the finally still disposes the Word object.
                Utility.WriteLog(er.Message + "\r\n" + er.StackTrace);
                return false;
            }
            finally
            {
                // Runs after both success and failure inside the try, so each export releases the
                // Word object it created.
                MSWord.Dispose();
            }
            return true;
        }

      

        /// <summary>
        /// 导出控制系统控制系数文档
        /// </summary>
        public  bool ExportControlWord()
        {

            // CalControlValue runs inside the try, so a failure while computing the grid values is
            // logged and returns false like a Word error.
            try
            {
                //要先刷新数据在打印
                CalControlValue();

                DateTime nowtime = DateTime.Now;
                //创建word文档
                string strDate = nowtime.ToString("yyyy年MM月dd日HH时mm分");
                string strfilename = "控制系统" + strDate + ".doc";
                string fullfilename = System.IO.Path.Combine(exportParam.SavePath, strfilename);

                //开始创建word
                MSWord.Create();

                //标题
                MSWord.AddParagraph(MultiLanguage.GetText(17783), 12);
                MSWord.MoveDown();
                string strVlaue = exportParam.GatherTitle2;
                if (!string.IsNullOrEmpty(strVlaue))
                {
                    MSWord.SetCaption(strVlaue, 16);
                    MSWord.MoveDown();
                }
                //试验信息表格
                string[,] infoStr = new string[4, 2];
                int[,] align = new int[4, 2];
                strVlaue = MultiLanguage.GetText(17761) + ":" + exportParam.ExaminationName2 ;
                infoStr[0, 0] = strVlaue;
                strVlaue = MultiLanguage.GetText(17762) + ":" + exportParam.CheckNO2;
                infoStr[0, 1] = strVlaue;

                float value = 0;
                string strValueTmp = "";
                // Each info value is the latest sample of its signal from GetNowData, or 0 if that
                // signal is not time-serial or no samples were read.
                GetNowData(exportParam.ExaminationFrequency, out value);
                strVlaue = MultiLanguage.GetText(17765) + ":" + strDate ;
                infoStr[1, 0] = strVlaue;
                strValueTmp = ExtFun.ToString(value, 3, "f");
                strVlaue = MultiLanguage.GetText(17766) + ":" + strValueTmp ;
                infoStr[1, 1] = strVlaue;

                GetNowData(exportParam.PedigreeDegree, out value);
                strValueTmp =  ExtFun.ToString(value, 3, "f");

               
                strVlaue = MultiLanguage.GetText(17767) + ":" + strValueTmp;
                infoStr[2, 0] = strVlaue;
                GetNowData(exportParam.CircularTimes, out value);
                strValueTmp = ExtFun.ToString(value, 3, "f");


                
                strVlaue = MultiLanguage.GetText(17768) + ":" +strValueTmp ;
                infoStr[2, 1] = strVlaue;
                GetNowData(exportParam.SectSequenceNO, out value);
                strValueTmp = ExtFun.ToString(value, 3, "f");

               
                strVlaue = MultiLanguage.GetText(17769) + strValueTmp ;
                infoStr[3, 0] = strVlaue;
                infoStr[3, 1] = " ";
                FillInt(ref align, 4, 2);
                MSWord.CreateAndFillTable(4, 2, infoStr, false, true, 10.5f, align);
                MSWord.MoveDown();

                //创建表格
                string[,] dataStr = new string[ctlParam.Count + 1, 7];
                // Header row of the 7-column table: channel name, then static and dynamic load,
                // static and dynamic displacement, and static and dynamic stiffness, each with its
                // unit.
                dataStr[0, 0] = MultiLanguage.GetText(17775);
                dataStr[0, 1] =  MultiLanguage.GetText(17785) + powerUnitStr;
                dataStr[0, 2] =  MultiLanguage.GetText(17786) + powerUnitStr;
                dataStr[0, 3] =  MultiLanguage.GetText(17788) + displaceUnitStr;
                dataStr[0, 4] =  MultiLanguage.GetText(17789) + displaceUnitStr;
                dataStr[0, 5] =  MultiLanguage.GetText(17790) + "(" +  powerUnitStr + "/" + displaceUnitStr + ")";
                dataStr[0, 6] =  MultiLanguage.GetText(17791) + "(" +  powerUnitStr + "/" + displaceUnitStr + ")";
                // One row per ctlParam entry, including entries that CalControlValue skipped
                // because a channel was missing. Their strings remain whatever they were before.
                for (int i = 0; i < ctlParam.Count; i++)
                {
                    DataGridParam old = ctlParam[i];
                    dataStr[i + 1, 0] = old.ChannelName == null ? "" : old.ChannelName;

                    // TryParse sets value to 0 when it fails, so a bad string prints as 0.000. A
                    // null field is printed as an empty cell instead.
                    float.TryParse(old.FeedBackStaticLoad, out value);
                    strValueTmp = ExtFun.ToString(value, 3, "f");
                    dataStr[i + 1, 1] = old.FeedBackStaticLoad == null ? "" : strValueTmp;

                    float.TryParse(old.FeedBackMovementLoad, out value);
                    strValueTmp = ExtFun.ToString(value, 3, "f");
                    dataStr[i + 1, 2] = old.FeedBackMovementLoad == null ? "" : strValueTmp;

                    float.TryParse(old.DisplacementStaticLoad, out value);
                    strValueTmp = ExtFun.ToString(value, 3, "f");
                    dataStr[i + 1, 3] = old.DisplacementStaticLoad == null ? "" : strValueTmp;

                    float.TryParse(old.DisplacementMovementLoad, out value);

                    strValueTmp = ExtFun.ToString(value, 3, "f");

                    dataStr[i + 1, 4] = old.DisplacementMovementLoad == null ? "" : strValueTmp;

                    float.TryParse(old.RigidityStaticLoad, out value);
                    strValueTmp = ExtFun.ToString(value, 3, "f");
                    dataStr[i + 1, 5] = old.RigidityStaticLoad == null ? "" : strValueTmp;

                    float.TryParse(old.RigidityMovementLoad, out value);
                    strValueTmp = ExtFun.ToString(value, 3, "f");
                    dataStr[i + 1, 6] = old.RigidityMovementLoad == null ? "" : strValueTmp;
                }
                // Row count ctlParam.Count + 1 matches the dataStr allocation; the header row is
                // marked with the first true.
                MSWord.CreateAndFillTable(ctlParam.Count + 1, 7, dataStr, true, true, 10.5f);
                MSWord.MoveDown();

                MSWord.MoveDown();
                MSWord.MoveDown();

                //制表人...
                //表格
                string[,] infoStrEnd = new string[2, 2];
                // The footer has two rows: the two names from exportParam, then two localized
                // labels with nothing after their colons.
                strVlaue = MultiLanguage.GetText(17757) + ":" + exportParam.ManipulateMan;
                infoStrEnd[0, 0] = strVlaue;
                strVlaue = MultiLanguage.GetText(17758) + ":" + exportParam.CheckMan;
                infoStrEnd[0, 1] = strVlaue;
                strVlaue = MultiLanguage.GetText(17793) + ":";
                infoStrEnd[1, 0] = strVlaue;
                strVlaue = MultiLanguage.GetText(17794) + ":";
                infoStrEnd[1, 1] = strVlaue;

                int[,] alignEnd = new int[2, 2];
                FillInt(ref alignEnd, 2, 2);
                MSWord.CreateAndFillTable(2, 2, infoStrEnd, false, true, 10.5f, alignEnd);

                //最后保存
                MSWord.Save(fullfilename);


            }
            catch (Exception er)
            {
                Utility.WriteLog(er.Message + "\r\n" + er.StackTrace);
                return false;
            }
            finally
            {
                MSWord.Dispose();
            }
            return true;

        }

        /// <summary>
        /// Writes 0 into the first rowCount×columnCount cells; both counts must not exceed the
        /// array dimensions, or indexing throws.
        /// </summary>
        private static void FillInt(ref int[,] align, int rowCount, int columnCount)
        {
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    align[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Replaces every null in the first rowCount×columnCount cells with an empty string,
        /// leaving other cells unchanged.
        /// </summary>
        private static void CheckString(ref string[,] lst, int rowCount, int columnCount)
        {
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    if (lst[i,j] == null)
                    {
                        lst[i, j] = "";
                    }
                   
                }
            }
        }

      

        /// <summary>
        /// Gives max and min of the last StatTime seconds of a time-serial signal; for other
        /// signals both stay 0.
        /// </summary>
        public void GetStat(Signal signal, out float max, out float min)
        {
            max = min = 0;
            if (signal.IsTimeSerial())
            {
                float fs = signal.GetSampleFreq();
                // The sample rate is truncated before multiplying: 99.5 Hz over 10 s gives 990
                // samples here, while ExportGatherWord would use 995.
                int count = exportParam.StatTime * (int)fs;
                int nInstanFilterIndex = signal.GetBufferIntantIndex();
                long startPos = signal.GetSerialBufferEndPos();
                //存储数据结果
                List<DATAPOS> listValueOut = new List<DATAPOS>();
                float[] signalBufferOut = null;
                // As in ExportGatherWord, this is the start of the window, clamped at 0 when fewer
                // samples than the window are buffered.
                long endPos = startPos - count;
                if (endPos < 0)
                {
                    endPos = 0;
                }

                signal.ReadSerialDataFromBuffer(nInstanFilterIndex, endPos, count, out listValueOut, ref signalBufferOut);
                ObdeVio.ExtFun.GetMax(signalBufferOut, out max);
                ObdeVio.ExtFun.GetMin(signalBufferOut, out min);
            }  
        }


        /// <summary>
        /// Despite the name of its out parameter, this returns the most recent sample of the last
        /// second of data. It returns 0 for signals that are not time-serial and for an empty read.
        /// </summary>
        public void GetNowData(Signal signal, out float max)
        {
            if (signal.IsTimeSerial())
            {
                float fs = signal.GetSampleFreq();
                // One second's worth of samples, e.g. 200 at 200 Hz; only the last element read is
                // used.
                int count = (int)fs;//每一秒取一个数据
                int nInstanFilterIndex = signal.GetBufferIntantIndex();
                long startPos = signal.GetSerialBufferEndPos();

                float[] dataValue = null;
                float[] dataTime = null;
                // Unlike GetStat, the start position startPos − count is not clamped at 0.
                signal.ReadSerialDataFromBuffer(nInstanFilterIndex, startPos - count, count, ref  dataValue, ref dataTime, false);
                if (dataValue.Length != 0)
                {
                    max = dataValue[dataValue.Length - 1];
                }
                else
                    max = 0;
            }
            else
            {
                max = 0;
            }

        }


        /// <summary>
        /// Worker loop run by sendThread. Every unmet condition sleeps one second and checks again,
        /// so a request is picked up within about a second of all conditions holding.
        /// </summary>
        protected void SendData()
        {
            while (!m_bExit)
            {
                // Nothing is exported while the main controller reports that sampling is off, even
                // if isPrintNow is already set.
                if (!m_mainController.IsSampling())
                {
                    Thread.Sleep(1000);
                    continue;
                }
                if (!isPrintNow)
                {
                    System.Threading.Thread.Sleep(1000);  
                    continue;
                }
                // A missing save path or a non-positive interval or statistics time keeps the
                // request pending; isPrintNow stays set until they become valid.
                if (string.IsNullOrEmpty(exportParam.SavePath)
                    || exportParam.AlternationTime <= 0
                    || exportParam.StatTime <= 0)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                try
                {
                    // The control report is written before the gather report when both are
                    // enabled. Each export catches its own errors, so one failing does not stop
                    // the other.
                    if (exportParam.ControlTitleSet)
                    {
                        ExportControlWord();
                    }
                    if (exportParam.GatherTitleSet)
                    {
                        ExportGatherWord();
                    }
                    // Clearing the flag makes each request produce one round of exports; the next
                    // pass then idles until a caller sets it again.
                    isPrintNow = false;
                }
                catch (Exception ex)
                {
                    // The request is dropped even on failure, so an error here does not cause a
                    // retry every loop pass.
                    isPrintNow = false;
                    Utility.WriteLog(ex.Message + "\r\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Records the current displacement of each row as its L0 baseline, later subtracted from
        /// the static displacement in CalControlValue. Rows without a displacement channel keep
        /// their old L0.
        /// </summary>
        public void ResetL0()
        {
            foreach (DataGridParam param in ctlParam)
            {
                if (null != param.DisplacementChannel)
                {
                    float displace = 0;
                    GetNowData(param.DisplacementChannel, out displace);
                    // If the displacement signal is not time-serial, GetNowData yields 0, so L0
                    // becomes 0.
                    param.L0 = (float)displace;
                    Utility.WriteLog(param.L0.ToString(), Utility.LogLevel.Info);
                }
               
            }
        }

        /// <summary>
        /// 调用算法函数把任意时间窗口的数据全部计算出来
        /// </summary>
        public void CalControlValue()
        {
            // Rows lacking a power or displacement channel are skipped and keep their previous
            // strings. The results are stored as strings because ExportControlWord reads them back
            // from the grid parameters.
            foreach (DataGridParam param in ctlParam)
            {
                if (null != param.PowerChannel && null != param.DisplacementChannel)
                {
                    float max = 0f;
                    float min = 0f;

                    GetStat(param.PowerChannel, out max, out min);
                    // Static load is the window mean of max and min, and dynamic load is half the
                    // range, both scaled by PowerParameter: max 120 and min 80 with factor 1 give
                    // 100 and 20.
                    param.FeedBackStaticLoad = ((max + min) / 2 * param.PowerParameter).ToString();
                    param.FeedBackMovementLoad = ((max - min) / 2 * param.PowerParameter).ToString();

                    GetStat(param.DisplacementChannel, out max, out min);
                    // L0 is subtracted twice inside the sum so the static displacement is relative
                    // to the baseline. For example, max 5.5, min 4.5 and L0 4 give (10 − 8) / 2 =
                    // 1, and the dynamic displacement is 0.5.
                    param.DisplacementStaticLoad = ((max + min - 2 * param.L0) / 2 *param.DisplaceParameter).ToString();
                    param.DisplacementMovementLoad = ((max - min) / 2 * param.DisplaceParameter).ToString();

                    float float1 = 0f;
                    // Stiffness is load over displacement, read back from the strings just
                    // written; with the numbers above, 20 / 0.5 = 40. A zero displacement leaves
                    // the stiffness at 0 instead of dividing.
                    if (float.Parse(param.DisplacementMovementLoad) != 0)
                    {
                        float1 = float.Parse(param.FeedBackMovementLoad) / float.Parse(param.DisplacementMovementLoad);
                    }
                    // The static stiffness below follows the same rule: 100 / 1 = 100, or 0 when
                    // the static displacement is 0.
                    param.RigidityMovementLoad = float1.ToString();

                    float float2 = 0f;
                    if (float.Parse(param.DisplacementStaticLoad) != 0)
                    {
                        float2 = float.Parse(param.FeedBackStaticLoad) / float.Parse(param.DisplacementStaticLoad);
                    }
                    param.RigidityStaticLoad = float2.ToString();
                }
            }
              
        }

    }
}
