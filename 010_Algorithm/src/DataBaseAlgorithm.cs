/*
 * Streams sampled signal data into a database while acquisition runs. PrepareSample stores sensor
 * metadata and starts a background sender thread. UpdateDataSource is driven by data changes. On
 * its first call after start it creates a value-control record, and on each call it hands the next
 * batch of synchronized positions to the thread through lstPos. SendToDBThread turns every sample
 * of every source signal in that batch into a row and bulk-inserts the rows. It then clears lstPos
 * and sets m_IsEndUpdates so the next batch can be handed over; both sides exchange these two
 * fields under m_lock. StopSample joins the thread and records a stop time derived from the number
 * of samples sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 类说明：【数据库存储】算法类
    /// </summary>
    public class DataBaseAlgorithm: DHAlgorithm
    {
        public DataBaseParam m_DataBaseParam;   //数据库参数
        /// <summary>
        /// Holds the ID returned by InsertValueControl. It is written into every data row, used by
        /// StopSample to record the stop time, and then cleared.
        /// </summary>
        private string m_CurrentTableID;
        private bool m_IsLinked;    //是否已经链接数据库成功
        /// <summary>
        /// Maps one-based machine numbers to sensor names read from the hardware configuration
        /// file; PrepareSample uses it to fill SensorName.
        /// </summary>
        private Dictionary<int, string> m_SensorInfos = new Dictionary<int, string>();
        /// <summary>
        /// Holds the batch handed from UpdateDataSource to the sender thread; null or empty means
        /// no work is pending.
        /// </summary>
        private List<DATAPOS> lstPos;
        /// <summary>
        /// Handshake flag: it is true only while the sender thread is idle, so UpdateDataSource may
        /// publish a new batch; it is false while a batch is queued or being written.
        /// </summary>
        private bool m_IsEndUpdates;
        /// <summary>
        /// When true, the next accepted update creates the value-control record; PrepareSample sets
        /// it back to true.
        /// </summary>
        private bool m_IsFirstStart = true;     //第一次采集开始
        /// <summary>
        /// Guards lstPos and m_IsEndUpdates, which the sender thread and UpdateDataSource both
        /// change.
        /// </summary>
        private object m_lock = new object();

        public DataBaseAlgorithm()
        {
            m_DataBaseParam = new DataBaseParam();

            // Sensor names are read only once here, so later changes to the configuration file
            // need a new instance.
            GetSensorInfos();
        }

        /// <summary>
        /// 设置是否已经连接到数据库
        /// </summary>
        /// <param name="isLink"></param>
        public void SetIsLinked(bool isLink)
        {
            m_IsLinked = isLink;
        }

        /// <summary>
        /// 获取传感器信息配置
        /// </summary>
        private void GetSensorInfos()
        {
            ObdeVio.CommonIniFile file = new ObdeVio.CommonIniFile(ValteRio.HardWareCfgPath);
            // The setting is a list of "id:name" entries separated by ';'. For example,
            // "1:Acc;2:Temp" yields {1:"Acc", 2:"Temp"}. Entries without a colon or with a
            // non-integer id are skipped, text after a second colon is dropped, and a repeated id
            // makes Dictionary.Add throw.
            string strinfos = file.ReadString("SystemParameter", "DBSensorInfos", "");
            m_SensorInfos.Clear();
            if(!string.IsNullOrEmpty(strinfos))
            {
                string[] infos = strinfos.Split(';');
                foreach(string s in infos)
                {
                    if(!string.IsNullOrEmpty(s))
                    {
                        string[] str = s.Split(':');
                        int id;
                        if(str.Length > 1 && int.TryParse(str[0], out id))
                        {
                            m_SensorInfos.Add(id, str[1]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This algorithm produces no signals of its own, so it returns null for any type.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            return null;
        }

        /// <summary>
        /// 连接主采和分析算法的信号
        /// </summary>
        /// <param name="_signal"></param>
        public void LinkSignal(List<Signal> _signal)
        {
            // A null or empty list unlinks every source signal and returns without preparing the
            // algorithm.
            if (_signal == null || _signal.Count == 0)
            {
                m_SourceSignals.Clear();
                return;
            }

            // DelAlgorithm runs first. Then each signal not already present is added once, so
            // duplicates in the list are ignored.
            DelAlgorithm();

            for (int i = 0; i < _signal.Count; i++)
            {
                if (!m_SourceSignals.Contains(_signal[i]))
                {
                    AddSourceSignal(_signal[i]);
                }
            }

            //准备分析算法
            PrepareAlgModule(false, true);
        }

        private long m_SendTotalDataCount = 0;
        private volatile bool IsSending = false;

        private Thread m_Thread;
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            //判断是否保存：常规任务.如果不保存，则算法不需要写入文件
            if (!sampleinfo.m_IsSaveData)
            {
                return;
            }

            // The sent count restarts at zero because StopSample derives this run's stop time from
            // it.
            m_SendTotalDataCount = 0;
            this.m_IsFirstStart = true;

            // IsSending must be true before the thread starts, or its loop would exit at once.
            IsSending = true;
            this.m_ProcessData.Reset();
            List<SensorMessage> infos = new List<SensorMessage>();
            for (int i = 0; i < m_SourceSignals.Count(); i++)
            {
                SensorMessage info = new SensorMessage
                {
                    ChannelID = string.Format("{0}-{1}", m_SourceSignals[i].GetMachineID() + 1, m_SourceSignals[i].GetChannelID() + 1),
                    Position = m_SourceSignals[i].GetSignalDetail(),
                    Description = m_SourceSignals[i].GetSignalDetail()
                };
                // The name is looked up by one-based machine number; a missing key leaves
                // SensorName unset.
                if(m_SensorInfos.ContainsKey(m_SourceSignals[i].GetMachineID() + 1))
                {
                    info.SensorName = m_SensorInfos[m_SourceSignals[i].GetMachineID() + 1];
                }
                infos.Add(info);
            }
            DBOperate.InsertSensorMess(infos);
            //开启线程
            CreateDealDataThread();
        }

        /// <summary>
        /// 创建处理数据发送线程
        /// </summary>
        private void CreateDealDataThread()
        {
            // This stays false until the thread's first pass marks itself idle, so earlier updates
            // are dropped.
            m_IsEndUpdates = false;
            //开启线程
            if (m_Thread == null)
            {
                // A new thread is made only when none exists; StopSample clears m_Thread after
                // joining it.
                m_Thread = new Thread(SendToDBThread);
                m_Thread.Name = "SendToDB";
                m_Thread.IsBackground = true;
                m_Thread.Start();
            }
        }

        /// <summary>
        /// 停止数据采集
        /// </summary>
        public override void StopSample()
        {
            // Clearing IsSending ends the loop after the current batch. Join waits for it, so
            // m_SendTotalDataCount is final before the stop time is computed.
            IsSending = false;
            if (m_Thread != null)
            {
                m_Thread.Join();
            }
            m_IsFirstStart = false;
            //currenttable在线停止判断
            if (m_SourceSignals.Count > 0 && !string.IsNullOrEmpty(m_CurrentTableID))
            {
                Utility.WriteLog(string.Format("One Signal TotalDataCount:{0};Freq:{1}", m_SendTotalDataCount, m_SourceSignals[0].GetSampleFreq()), Utility.LogLevel.Trace);
                // The stop time is the start time plus samples sent divided by frequency; for
                // example, 5000 samples at 1000 Hz gives start + 5 s.
                DateTime stopTime = DateTime.FromBinary(m_SourceSignals[0].GetStartSampleTime(0)).AddSeconds(m_SendTotalDataCount / m_SourceSignals[0].GetSampleFreq());
                bool isUpdated = DBOperate.UpdataValueControl(m_CurrentTableID, stopTime);
                Utility.WriteLog("End of update status：" + isUpdated, Utility.LogLevel.Trace);
            }
            else
            {
                Utility.WriteLog("Warning:m_SourceSignalsCount=0", Utility.LogLevel.Trace);
            }
            if (m_Thread != null)
            {
                // Dropping the reference lets the next PrepareSample start a fresh thread.
                m_Thread = null;
            }
            m_CurrentTableID = string.Empty;
            base.StopSample();
        }
        /// <summary>
        /// 更新数据源处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(Object sender, DataChangedEventArgs args)
        {
            // Updates are ignored until there are source signals and a database link.
            if (!IsExistSourceSignal() || !m_IsLinked)
            {
                return;
            }
            // This is a quick exit while the sender is busy. The flag is checked again under the
            // lock, because the thread can change it in between.
            if (!m_IsEndUpdates) //添加同步机制。等待数据库处理线程执行完毕
            {
                return;
            }
            if (this.m_IsFirstStart && m_SourceSignals.Count > 0)//第一次新建表并启动线程
            {
                DateTime startTime = DateTime.FromBinary(m_SourceSignals[0].GetStartSampleTime(0));
                // The returned ID tags every row written for this acquisition.
                m_CurrentTableID = DBOperate.InsertValueControl(startTime, m_SourceSignals[0].GetSampleFreq(), "");
                Utility.WriteLog("Current Table5 ID：" + m_CurrentTableID, Utility.LogLevel.Trace);
                m_IsFirstStart = false;
            }


            // Any exception raised during the handoff is caught and ignored.
            try
            {
                bool end = false;
                int Singlepos = 0;
                lock (m_lock)
                {
                    if (!m_IsEndUpdates)
                    {
                        return;
                    }
                    // An empty result means no new synchronized data, so nothing is handed over.
                    lstPos = m_ProcessData.GetSyncPos(m_SourceSignals, out Singlepos, out end);
                    if (lstPos.Count == 0)
                    {
                        return;
                    }
                    // Marking the sender busy before the lock is released stops another update
                    // from replacing lstPos while the thread reads it.
                    m_IsEndUpdates = false;
                    // This is the end of the last position. For example, nTotalDataPos 2000 with
                    // 500 samples gives 2500, which is recorded as the consumed count through
                    // SetPosCount.
                    long pos = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                    m_ProcessData.SetPosCount(0, pos);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 写数据到数据库
        /// </summary>
        private void SendToDBThread()
        {
            while(IsSending)
            {
                // Each pass marks itself busy under the lock. With no batch it marks itself idle
                // again and rechecks IsSending.
                lock (m_lock)
                {
                    m_IsEndUpdates = false;
                    if (lstPos == null || lstPos.Count == 0)
                    {
                        m_IsEndUpdates = true;
                        continue;
                    }
                }

                // Each batch fills a new table built from the database schema.
                DataTable dt=DBOperate.GetTableSchema();

                try
                {
                    // lstPos is read outside the lock; UpdateDataSource does not replace it while
                    // m_IsEndUpdates is false.
                    for (int count = 0; count < lstPos.Count; count++)
                    {
                        DATAPOS posInfo = lstPos[count];
                        // The end of each position is stored, so StopSample's stop time reflects
                        // the last position reached.
                        m_SendTotalDataCount = posInfo.nTotalDataPos + posInfo.nPerDataCount;
                        Utility.WriteLog("单通道发送数据量:" + m_SendTotalDataCount + ";通道数量:" + m_SourceSignals.Count, Utility.LogLevel.Trace);
                        for (int channelcount = 0; channelcount < m_SourceSignals.Count; channelcount ++)
                        {
                            float[] fData = null;
                            float[] relTimeData = null;
                            // Reads nPerDataCount samples starting at nTotalDataPos for this
                            // channel, filling both the values and the relative times.
                            m_SourceSignals[channelcount].ReadSerialDataFromBuffer(0,     //暂时不考虑采集卡的数据
                                                                                posInfo.nTotalDataPos,
                                                                                posInfo.nPerDataCount,
                                                                                ref fData,
                                                                                ref relTimeData,
                                                                                true);
                            // Each sample becomes one row: a new Guid, the table ID, the channel
                            // key, an absolute time built from the start time and the relative
                            // time, the value, and empty text.
                            for (int i = 0; i < relTimeData.Length; i++)
                            {
                                int integer;
                                DateTime reltime = m_SourceSignals[channelcount].GetValueTime(m_SourceSignals[channelcount].GetStartSampleTime(0), relTimeData[i], 0, out integer, 0L);
                                DataRow dr = dt.NewRow();
                                dr[0] = Guid.NewGuid();
                                dr[1] = m_CurrentTableID;
                                dr[2] = string.Format("{0}-{1}", m_SourceSignals[channelcount].GetMachineID() + 1, m_SourceSignals[channelcount].GetChannelID() + 1);
                                dr[3] = reltime;
                                dr[4] = fData[i];
                                dr[5] = "";
                                dt.Rows.Add(dr);
                            }
                            // Rows are flushed once more than 100000 have built up after a
                            // channel, which bounds the table's size.
                            if (dt.Rows.Count > 100000)
                            {
                                DBOperate.InsertValues(dt);
                                dt.Rows.Clear();
                            }
                            fData = null;
                            relTimeData = null;

                        }
                    }
                }
                catch (Exception e)
                {
                    // An error stops the rest of the batch, but rows already gathered are still
                    // inserted below.
                    Utility.WriteLog("Catch:" + e.Message, Utility.LogLevel.Trace);
                }
                if (dt.Rows.Count > 0)
                {
                    try
                    {
                        // If this final insert fails, the error is logged and the rows are
                        // discarded.
                        DBOperate.InsertValues(dt);
                    }
                    catch (Exception e)
                    {
                        Utility.WriteLog("Catch:" + e.Message, Utility.LogLevel.Error);
                    }
                    dt.Rows.Clear();
                }
                dt.Clear();
                lock (m_lock)
                {
                    // Clearing the batch and marking the sender idle in one locked step lets
                    // UpdateDataSource publish the next batch.
                    lstPos = null;
                    m_IsEndUpdates = true;
                }
            }
        }

        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Parameters go under a child element named "DataBaseParam", the same name
            // LoadDHAlgorithm looks up.
            XmlElement dataBaseConfigElement = node.OwnerDocument.CreateElement("DataBaseParam");
            m_DataBaseParam.SaveLayOut(dataBaseConfigElement);
            node.AppendChild(dataBaseConfigElement);

            base.SaveAlgorithm(node);
        }
        #region IDHAlgorithm 成员

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
            // The base state is loaded first, then the parameters, and then a connection is
            // attempted. Its result sets m_IsLinked, which gates UpdateDataSource.
            XmlNode dataBaseNode = node.SelectSingleNode("DataBaseParam");
            m_DataBaseParam.LoadLayOut(dataBaseNode);
            if (m_DataBaseParam != null)
            {
                m_IsLinked = DBOperate.LinkDataBase(m_DataBaseParam);
            }
        }
        #endregion

    }
}
