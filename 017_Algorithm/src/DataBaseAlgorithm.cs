/*
 * Stores each synchronized sample point of the source signals as one row of a database table and
 * periodically trims that table. InitDB builds the table with one float column per signal before
 * acquisition, then UpdateDataSource turns every driven point into a timestamped row. A daily
 * timer counts a day counter down and saves it to a two-line config file after each step. Once the
 * counter reaches zero, a second daily timer starts passing a one-day row count to the table
 * cleanup. Both counters are read from that file at construction, so the countdown resumes after a
 * restart.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ObdeVio;

using System.Timers;
using TalveDor;

namespace Algorithm
{
    /// <summary>
    /// Expected call order: LinkSignal, InitDB before acquisition, PrepareSample to start the
    /// timers, UpdateDataSource on each data change, and StopSample to stop the timers.
    /// </summary>
    class DataBaseAlgorithm : DHAlgorithm
    {
        public DataBaseParam m_DataBaseParam = null;         //参数类对象

        AddWindow m_AddWindow = null;                        //跨模块驱动段填写界面
        OverlapBlockData m_OverlapBlockData = null;          //跨模块驱动传入数据
   
        /// <summary>
        /// Daily countdown timer whose handler CleanDB decrements nowDay until it reaches zero.
        /// </summary>
        private Timer m_Timer = null;                        //计时器
        /// <summary>
        /// Stays null until CleanDB sees the countdown at zero, which is why PrepareSample and
        /// StopSample check it before use.
        /// </summary>
        private Timer m_TimerStart = null;

        /// <summary>
        /// The same table name is used to create, insert into and clean the table, so all three
        /// calls address one table.
        /// </summary>
        private string m_strEquipToTblHeaderName = "BridgeStatTbl";

        /// <summary>
        /// Samples per second used only to size the cleanup row count; defaults to 1024 and is
        /// replaced in InitDB. UpdateDataSource uses its own local freq instead.
        /// </summary>
        private int freq=1024;
        /// <summary>
        /// Countdown length in days, read from the first config line and written back by
        /// SaveCleanDay.
        /// </summary>
        private int cleanDay = 10;
        /// <summary>
        /// Days left before cleanup starts, read from the second config line; CleanDB decrements it
        /// and InitDB resets it to cleanDay.
        /// </summary>
        private int nowDay = 10;

        /// <summary>
        /// Holds the full path of the config file, not a directory.
        /// </summary>
        private string basedir = null;

        /// <summary>
        /// True only while InitDB creates the table; UpdateDataSource returns as soon as it sees it
        /// set.
        /// </summary>
        private bool IsCleanDBNow = false;

        public DataBaseAlgorithm()
            : base()
        {
            // Init reads the counter file and creates the daily timer, but the timer does not
            // start until PrepareSample.
            Init();
        }

        #region 算法相关

        /// <summary>
        /// 初始化实时相关的属性
        /// </summary>
        public void Init()
        {
            m_AlgorithmType = 46;
            m_DataBaseParam = new DataBaseParam();

            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".database";

            m_AddWindow = new AddWindow();
            m_OverlapBlockData = new OverlapBlockData();

            basedir = Path.Combine(Utility.CfgDir, "HZQConfig.txt");

            // If the file is missing or unreadable, cleanDay and nowDay keep their defaults of 10.
            GetCleanTime(basedir);

            // Because PrepareSample starts this timer and StopSample stops it, the countdown only
            // advances while sampling.
            m_Timer = new System.Timers.Timer(1000 * 60 * 60 * 24);     //实例化Timer类，设置间隔时间为1000*60*60*24毫秒(1天)；   
            m_Timer.Elapsed += new System.Timers.ElapsedEventHandler(CleanDB);   //到达时间的时候执行事件；
        }

        /// <summary>基于事件源信号链接DesSignals
        /// 1、sourceSignals 为空时，返回已有的目标信号
        /// 2、sourceSignals 不为空时，给定源信号建立目标信号
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            // With no sources the current targets are returned unchanged, so the call also works
            // as a getter.
            if (sourceSignals == null || sourceSignals.Length == 0)
            {
                return DesSignals;
            }

            DelAlgorithm();

            for (int i = 0; i < sourceSignals.Count(); i++)
            {
                AddSourceSignal(sourceSignals[i]);  // 源信号的算法链表
            }

            PrepareAlgModule(false, true);

            return m_DesSignals;
        }

        /// <summary>
        /// 在采集之前初始化DB
        /// </summary>
        /// <param name="sourceSignals"></param>
        public void InitDB(Signal[] sourceSignals)
        {
            //建表
            string strSql = "";

            Signal[] arrInstantSerialData = sourceSignals;                              //Signal数组包含几个就有几个时序采样信号

            foreach (Signal item in arrInstantSerialData)
            {
                // For example, signals A-1 and B give "A_1 float,B float," before the trailing
                // comma is cut.
                strSql += SignalNameConversion(item) + " float,";
            }
            // Requires at least one signal: the trailing comma is cut here, and sourceSignals[0]
            // is read below.
            strSql = strSql.Remove(strSql.Length - 1);

            // Set around table creation so that UpdateDataSource writes no rows while the table is
            // being built.
            IsCleanDBNow = true;
            SignalDbHelper.CreateTable(strSql, m_strEquipToTblHeaderName);
            IsCleanDBNow = false;

            Utility.WriteLog("初始化数据库成功", Utility.LogLevel.Info);

            #region 清表时间
            // The value is truncated to int and only feeds the cleanup row count in StartCleanDB.
            freq = (int)(sourceSignals[0].GetAnalysisFreq());//采集频率暂为一个信号的频率

            // Restarts the countdown at its configured length and saves both values, so each
            // InitDB call delays cleanup by cleanDay timer ticks.
            nowDay = cleanDay;
            SaveCleanDay(basedir);
            #endregion 清表时间
        }

        /// <summary>
        /// 创建时域特征数据
        /// </summary>
        /// <param name="inputSignal">输入信号</param>
        /// <returns>时域特征数据</returns>
        private DataBaseSignal CreateFreCharacterSignal(Signal inputSignal)
        {
            DataBaseSignal freCharacterSignal = null;
            string strArithName = null;

            //创建信号和属性头
            freCharacterSignal = new DataBaseSignal();
            // Without an input signal, the new signal keeps its default name and is not
            // initialised from a source, which is the path CreateSignal takes.
            if (inputSignal != null)
            {
                strArithName = GetSignalName(freCharacterSignal.GetSignalType(), inputSignal.GetName());
                freCharacterSignal.ChangeSignalName(strArithName);
                freCharacterSignal.InitSignal(inputSignal);
            }
            //设置属性头部信息
            base.InitAttriAndHeader(freCharacterSignal);
            //算法配置指定InitSignal
            base.InitSignal(freCharacterSignal);
            AddDesSignal(freCharacterSignal);

            return freCharacterSignal;
        }

        #endregion 算法相关

        /// <summary>
        /// 根据信号类型和源信号生成与之对应的信号
        /// </summary>
        /// <param name="signaltype">信号类型</param>
        /// <param name="strSourceName">源信号名</param>
        /// <returns>信号名</returns>
        private string GetSignalName(int signaltype, string strSourceName)
        {
            string newName;
            string NameZhanweifu = "";
            // The placeholder is empty, so the name is just the source name followed by the signal
            // type's name.
            newName = strSourceName + NameZhanweifu + m_AlgorithmQuery.GetSignalTypeName(signaltype);

            return newName;
        }

        /// <summary>
        /// 创建信号
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal signalout = null;
            // signalType is not used; a DataBaseSignal without a source is created.
            signalout = CreateFreCharacterSignal(null);

            return signalout;
        }

        #region 仿真

        /// <summary>
        /// 实时分析前的准备工作
        /// </summary>
        /// <param name="sampleInfo">采样信息</param>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            base.PrepareSample(sampleInfo);

            //开启计时器
            if (null != m_Timer)
            {
                // m_TimerStart exists only after an earlier countdown reached zero, so a later run
                // also resumes daily cleanup.
                m_Timer.Start();
            }
            if (null != m_TimerStart)
            {
                m_TimerStart.Start();
            }
        }

        /**
         * @ 停止仿真
         * @ param       : NULL
         * @ return      : NULL
         */
        public override void StopSample()
        {
            base.StopSample();

            if (null != m_Timer)
            {
                // Stopping pauses both the countdown and cleanup; nowDay keeps its value, and the
                // file already holds it.
                m_Timer.Stop();
            }
            if (null != m_TimerStart)
            {
                m_TimerStart.Stop();
            }
        }

        /// <summary>
        /// 数据更新.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal())
            {
                return;
            }

            // A row needs one value per source at a shared timestamp, so signals with mixed sample
            // rates are skipped entirely.
            if (!IsAllSourceSignalFreqSame()) //采样频率不同不需要处理
            {
                return ;
            }

            int parent = 0;
            long nEndTotalPos = 0;
            bool bSync;
            try
            {
                //获取信号的频率
                float freq = SourceSignals[0].GetSampleFreq();
                //驱动点位置集合
                List<DATAPOS> driveDataPos = m_ProcessData.GetSyncPos(SourceSignals, out parent, out bSync);
                //实时方式加载异化信号数据

                if (driveDataPos.Count == 0)//没有找到驱动点返回
                {
                    return;
                }
                // The end position is the last segment's start plus its length; for example, a
                // last segment at 4096 with 1024 points gives 5120.
                nEndTotalPos = driveDataPos[driveDataPos.Count - 1].nTotalDataPos + driveDataPos[driveDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(parent, nEndTotalPos);

                //信号采集时间
                DateTime d_start = DateTime.FromBinary(m_SourceSignals[0].GetStartSampleTime(0));

                // The list is reused for every row and cleared before each point.
                List<float> fields = new List<float>();

                for (int i = 0; i < driveDataPos.Count; i++)
                {
                    //信号采集驱动段的开始时间
                    DateTime d_driveStart = d_start.AddSeconds((double)(driveDataPos[i].nTotalDataPos / freq));
                    int num = 0;
                    for (int l = 0; l < driveDataPos[i].nPerDataCount; l++)
                    {
                        // num always equals l, so point l lands l * 1000 / freq ms after its
                        // segment start; at 1024 Hz, point 512 is at 500 ms.
                        DateTime d = d_driveStart.AddMilliseconds((double)((num * 1000) / freq));
                        fields.Clear();
                        // One value per source signal, in m_SourceSignals order, forms one row.
                        for (int a = 0; a < m_SourceSignals.Count; a++)
                        {
                            //清表期间不再写入
                            if (IsCleanDBNow)
                            {
                                // This returns rather than breaks, so the whole remaining update
                                // is dropped, not just this row.
                                return;
                            }
                            //获取一个点的值
                            float[] val = null;
                            float[] tval = null;
                            m_SourceSignals[a].ReadSerialDataFromBuffer(parent, driveDataPos[i].nTotalDataPos + l, 1L, ref val, ref tval, false);
                            if (val != null)
                            {
                                fields.Add(val[0]);
                            }
                            else
                            {
                                // A missing value is stored as 0 to keep each value in its column
                                // position.
                                fields.Add(0);
                            }
                        }
                        // Always true when there is at least one source, because every source adds
                        // a value.
                        if (fields.Count > 0)//只有当存在数据时才塞入数据库中
                        {
                            // Called once per point with that point's timestamp d.
                            SignalDbHelper.SaveFreqData(m_SourceSignals, fields, d, m_strEquipToTblHeaderName);
                        }
                        num++;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any error ends this update: rows already saved stay, the remaining points are
                // not written, and only the message is traced.
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 跨模块算法中使用 用作替换算法中的输入源信号
        /// </summary>
        /// <param name="iFind"></param>
        /// <returns></returns>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal iFind)
        {
            // The base result is ignored, and this always reports success.
            base.RepalceSourceSignalAfterOpenRun(iFind);
            return true;
        }

        #endregion 仿真

        /// <summary>
        /// 获取瞬时数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private float GetCurrentValue(Signal signal, int index)
        {
            float val = 0;
            long endpos;
            // Time-serial signals read the single point at index from buffer 0 when it lies before
            // the buffer end; stat signals return their last stat value; any other signal yields
            // 0.
            if (signal.IsTimeSerial())
            {
                endpos = signal.GetSerialBufferEndPos();
                if (endpos > index)
                {
                    float[] pOutVal = null;
                    float[] pOutTVal = null;
                    long outLen = signal.ReadSerialDataFromBuffer(0, index, 1, ref pOutVal, ref pOutTVal, false);
                    if (outLen > 0)
                    {
                        val = pOutVal[0];
                    }
                }
            }
            else if(signal.IsStatSerial())
            {
                val = signal.GetLastStatBufferValue();
            }
            return val;
        }

        /// <summary>
        /// 取得瞬时数据接口
        /// </summary>
        /// <param name="signal">信号</param>
        /// <param name="index">采样索引</param>
        /// <param name="val">返回的值</param>
        public void GetNowData(Signal signal, int index, out float val)
        {
            if (!signal.IsTimeSerial())
            {
                val = 0f;
                return;
            }

            //目标是要取得采集并仿真的最后数据
            float freq = signal.GetSampleFreq();
            // Reads one second of points (1024 at 1024 Hz) ending at the buffer end of the instant
            // buffer, then keeps the last one, the newest sample.
            int pos = (int)freq;
            int iCA = signal.GetBufferIntantIndex();
            long nowpos = signal.GetSerialBufferEndPos();
            //读取目标位置前0~pos个点数
            float[] outVal = null;
            float[] outTVal = null;
            signal.ReadSerialDataFromBuffer(iCA, nowpos - pos, pos, ref outVal, ref outTVal, false);

            // If nothing was read, the result is 0.
            if (outVal == null || outVal.Length == 0)
            {
                val = 0f;
                return;
            }

            val = outVal[outVal.Length - 1];
            return;
        }

        /// <summary>
        /// 将信道名中的'-'替换为'_'作为列名
        /// </summary>
        /// <param name="siganl">信道</param>
        /// <returns></returns>
        private string SignalNameConversion(Signal siganl)
        {
            string signalname = siganl.GetName();
            // InitDB uses this for every column name; for example, A-1 becomes A_1.
            signalname = signalname.Replace('-', '_');

            return signalname ;
        }

        /// <summary>
        /// 定时清除表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="es"></param>
        private void CleanDB(object sender, ElapsedEventArgs es)
        {
            // Trace with nowDay 2: it becomes 1 on the first tick and 0 on the second. On the
            // third tick m_TimerStart is created, so the first cleanup runs on the fourth. Each
            // step is saved so that a restart resumes the count.
            if (nowDay > 0)
            {
                nowDay--;
                SaveCleanDay(basedir);
                return;
            }

            // The null check creates the cleanup timer only once; later ticks with nowDay at 0 do
            // nothing.
            if (null == m_TimerStart)
            {
                m_TimerStart = new System.Timers.Timer(1000 * 60 * 60 * 24);
                m_TimerStart.Elapsed += new System.Timers.ElapsedEventHandler(StartCleanDB);
                m_TimerStart.Start();
            }
        }

        /// <summary>
        /// Runs once a day after CleanDB creates m_TimerStart; freq is the field set in InitDB, or
        /// 1024 before that.
        /// </summary>
        private void StartCleanDB(object sender, ElapsedEventArgs es)
        {
            // The row count to keep is one day of samples. At the default 1024 Hz this is 86400 *
            // 1024 = 88,473,600. The product is computed as long and capped at int.MaxValue.
            long keepCount = 24L * 60 * 60 * freq;
            SignalDbHelper.CleanBridgeTable(m_strEquipToTblHeaderName, (int)Math.Min(keepCount, int.MaxValue));
        }

        /// <summary>
        /// 获取距清表时间
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        private void GetCleanTime(string strFilePath)
        {
            FileStream fs = null;
            StreamReader sr = null;
            try
            {
                // A missing file throws here and is caught below, leaving both counters at their
                // current values.
                fs = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(fs, Encoding.Default);//注意写入格式
                sr.BaseStream.Seek(0, SeekOrigin.Begin);//采用开始到末尾的方式读取
                string strLine1 = sr.ReadLine();

                if (strLine1 != null)
                {
                    strLine1 = strLine1.Trim();
                    // The expected format is label:value, as SaveCleanDay writes it; a line
                    // without ':' has no element 1 and throws, which is caught below, so any later
                    // line is not read.
                    string[] aryLine1 = strLine1.Split(new char[] { ':' });
                    if (!string.IsNullOrEmpty(aryLine1[1]))
                    {
                        // TryParse writes 0 into cleanDay when the text is not a number.
                        Int32.TryParse(aryLine1[1], out cleanDay);
                    }
                    
                }

                string strLine2 = sr.ReadLine();
                if (strLine2 != null)
                {
                    strLine2 = strLine2.Trim();
                    string[] aryLine2 = strLine2.Split(new char[] { ':' });
                    if (!string.IsNullOrEmpty(aryLine2[1]))
                    {
                        // Likewise, nowDay becomes 0 when this text does not parse.
                        Int32.TryParse(aryLine2[1], out nowDay);
                    }
                        
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (fs != null)
                    fs.Close();
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// 保存距清表天数
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        private void SaveCleanDay(string strFilePath)
        {
            FileStream fs = null;
            StreamWriter sw = null;

            try
            {
                // Deleting and recreating the file rewrites it whole, so only the two current
                // values remain.
                if (File.Exists(strFilePath))
                {
                    File.Delete(strFilePath);
                }

                fs = new FileStream(strFilePath, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);//注意写入格式

                sw.BaseStream.Seek(0, SeekOrigin.Begin);//清除原有内容

                // Writes two lines, label:cleanDay and then label:nowDay (for example 10 and 7),
                // which GetCleanTime splits at ':' to read back.
                sw.Write("清表时间:" + cleanDay);        //在头一行写入
                sw.WriteLine();
                sw.Write("剩余时间:" + nowDay);        //在第二行写入

                // Write errors are swallowed, so the in-memory counters keep their new values even
                // when the file is not updated.
                sw.Flush();
            }
            catch (Exception)
            {

            }
            finally
            {
                if (sw != null)
                    sw.Close();
                if (fs != null)
                    fs.Close();
            }
        }
    }
}
