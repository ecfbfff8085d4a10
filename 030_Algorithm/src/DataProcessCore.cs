/*
 * Splits the data that arrives from a channel group among per-signal processors, one per group,
 * whose channels need not receive data in step. CreateDataProcess chooses a subclass from the
 * signal's measure type and whether the signal is switched on, attaches a PickDataCore, then calls
 * Init. The PickDataCore must be attached before Init, because Init only initialises it when it is
 * already set. After that, Process is called for each incoming batch. Subclasses set
 * m_bReceiveData when they consume data. FireAllDataChangeEvent reads that flag, clears it, and
 * raises the change events.
 */
using System;

namespace Algorithm
{
    //处理数据从通道组拿数据的类，对每组一个，每个组的通道不一定同步收数据
    public class DataProcessCore
    {
        public PickDataCore m_PickDataCore;//取数据类
        protected KeyPhaseProcess m_PhaseProcess;//转速处理指针，如果是非转速通道，为NULL
        protected TimeSignal m_TimeSignal;//数据处理本信号，单轮信号
        //一次收数据中是否收到本Mgr相应的数据,收到后才能发事件
        protected bool m_bReceiveData;
        /// <summary>
        /// Holds a DateTime.ToBinary value, not a tick count. It starts at 0 and is compared only
        /// inside IsNeedProcess.
        /// </summary>
        protected long m_tmLastDealSingleChnData;//上次处理单通道数据的时间

        /// <summary>
        /// 根据信号的类型创建数据处理类
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="process"></param>
        /// <param name="bSerialRennelia"></param>
        /// <returns></returns>
        public static DataProcessCore CreateDataProcess(TimeSignal signal, KeyPhaseProcess process,bool bSerialRennelia)
        {
            // Returns null only if no branch assigns a processor. Every case shown assigns one, so
            // the PickDataCore and Init steps always run.
            DataProcessCore mgr = null;
            switch (signal.GetMeasureType())
            {
                // Both NTP types store seconds and microseconds in two adjacent channels, so they
                // need the recombining processor.
                case (int)EM_AD_TYPE.AD_TYPE_CASUAL_NTP:
                case (int)EM_AD_TYPE.AD_TYPE_SERIAL_NTP:
                    mgr = new NTPDataProcess();
                    break;
                // Frequency and pulse-count signals get the base class, whose Process does
                // nothing.
                case (int)EM_AD_TYPE.AD_TYPE_SERIAL_FREQ:
                case (int)EM_AD_TYPE.AD_TYPE_SERIAL_PulseCnt:
                    mgr = new DataProcessCore();
                    break;
                default:
                    // For every other type, a switched-on signal gets CommonProcess. A
                    // switched-off signal gets ChnOffDataProcess only when the key-phase process
                    // has key signals. Otherwise it gets the base class, which does nothing.
                    if (signal.IsSignalStatusON() == true)
                    {
                        mgr = new CommonProcess();
                    }
                    else
                    {
                        if (process == null || process.m_KeySignals.Count == 0)
                            mgr = new DataProcessCore();
                        else
                            mgr = new ChnOffDataProcess();
                    }
                    break;
            }
            if (mgr == null)
                return null;
            //pro是否为空决定取数类型，如果pro不为空，就会用到转速的取数类
            mgr.m_PickDataCore = PickDataCore.CreatePickCore(signal, process,bSerialRennelia);
            mgr.Init(signal, process);
            return mgr;
        }

        /// <summary>
        /// 在单轮通道收取一组数据后，发布相应的数据改变事件
        /// </summary>
        public void FireAllDataChangeEvent()
        {
            // The flag is set only by Process overrides. Clearing it before firing means one
            // received batch raises its events at most once, however often this is called.
            if (m_bReceiveData == true)
            {
                m_bReceiveData = false;
                if (m_TimeSignal.IsSignalStatusON() == true)
                    m_TimeSignal.FireDataChangedEvent(false);
                //如果有转速，则需要处理事件了
                if (m_PhaseProcess != null)
                {
                    // Key signals that are switched off are skipped, so only active tachometer
                    // signals notify their listeners.
                    for (int i = 0; i < m_PhaseProcess.m_KeySignals.Count; i++)
                    {
                        if (m_PhaseProcess.m_KeySignals[i].IsSignalStatusON() == true)
                            m_PhaseProcess.m_KeySignals[i].FireDataChangedEvent(false);
                    }
                }
            }
        }

        /// <summary>
        /// 要对相应的一次性来的数据处理，根据需要重载
        /// </summary>
        /// <param name="info"></param>
        public virtual void Process(DataProcessInfo info)
        {
        }

        /// <summary>
        /// 初始化，用单轮信号对象和转速处理对象初始化，这样可以知道哪些通道是相应的通道，哪些不是。
        ///从channelgroup中收数据时，如果是这几个通道则需要调用本类的process处理
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="process"></param>
        protected virtual void Init(TimeSignal signal, KeyPhaseProcess process)
        {
            // Re-running Init resets the receive flag and the last single-channel time. A
            // shared-channel check straight after Init therefore compares against 0.
            m_TimeSignal = signal;
            m_PhaseProcess = process;
            m_tmLastDealSingleChnData = 0;
            m_bReceiveData = false;
            //如果转速或单轮通道类有任一有取数辅助对象，就需要初始化
            if (m_PickDataCore != null)
            {
                m_PickDataCore.Init(signal, process);
            }
        }

        /// <summary>
        /// 判断是否上次处理数据后，至少过了5秒；
        /// </summary>
        /// <param name="bSingleChn"></param>
        /// <returns></returns>
        protected bool IsNeedProcess(bool bSingleChn)
        {
            // Single-channel data stamps the current time and always proceeds. Shared-channel data
            // is refused until 5 seconds have passed since the last stamp. The two ToBinary values
            // are subtracted as 100 ns ticks, so 5*1e7 is 5 s. For example, a stamp at t and a
            // shared call at t+3 s gives a difference of 3e7, which is under 5e7, so the method
            // returns false.
            if (bSingleChn == true)//是非共有通道数据
            {
                m_tmLastDealSingleChnData = DateTime.Now.ToBinary();
            }
            else//是共有通道数据,则至少过5秒
            {
                long _ncurtime = DateTime.Now.ToBinary();
                if (Math.Abs(_ncurtime - m_tmLastDealSingleChnData) < 5 * 1e7)
                    return false;
            }
            return true;
        }

        public DataProcessCore()
        {
        }
    }

    //转速或其它需要对数据再加工的数据处理对象,如果有任意成员为NTP通道，则都需要做此类处理，
    //如果大小端变化的话，转速通道类的处理函数UnitConvert要修改
    public class NTPDataProcess : DataProcessCore
    {
        /// <summary>
        /// Reads the seconds from the signal's file channel and the microseconds from the channel
        /// that follows it. It merges each pair into microseconds and stores the result in the
        /// signal's buffer at the block's position.
        /// </summary>
        public override void Process(DataProcessInfo info)
        {
            double[] sourcedata = new double[info.nPerChnCount];

            int nNTPLenth = info.nPerChnCount;
            //存储秒和微秒
            int[] NTPsec = new int[nNTPLenth];
            int[] NTPusec = new int[nNTPLenth];
            //先找p对象是第几个通道
            int nPos=m_TimeSignal.m_nFileReadIndex;
            //NTP数据类型的数据是连续存储的，前一个数据为秒，后一个数据为微秒，取NTP数据需要按新的计算方法计算。
            ProcessStoreData.PickDataToInt(m_TimeSignal.GetInstrumentType(), info.nSaveType, info.nChannelCount, nPos,
                info.nPerChnCount, info.buffer, info.nSourceOffset, NTPsec, 0);

            // The microsecond half is always the channel right after the seconds channel. Changing
            // the storage layout breaks this pairing.
            nPos = nPos + 1;
            ProcessStoreData.PickDataToInt(m_TimeSignal.GetInstrumentType(), info.nSaveType, info.nChannelCount, nPos,
                info.nPerChnCount, info.buffer, info.nSourceOffset, NTPusec, 0);

            for (int i = 0; i < info.nPerChnCount; i++)
            {
                // The 1000000L factor makes the product 64-bit, which avoids int overflow for
                // large second counts. For example, 3 s and 250 µs become 3000250.
                sourcedata[i] = NTPsec[i] * 1000000L + NTPusec[i];//从秒转成微秒
            }
            m_TimeSignal.SaveSerialDataToBuffer(info.nInstantIndex, info.nDataPos, info.nPerChnCount, sourcedata, 0, false);
            sourcedata = null;
            NTPsec = null;
            NTPusec = null;
            // Marks the batch as received so FireAllDataChangeEvent will raise events for it.
            m_bReceiveData = true;
        }
    }

    /// <summary>
    /// Process is an empty override, so batches given to this type store nothing and never set the
    /// receive flag.
    /// </summary>
    public class FreqDataProcess : DataProcessCore
    {
        public override void Process(DataProcessInfo info)
        {
        }
    }


    //开关通道类，是非转速的数据处理类,最好实例化一次，因为有个信号时，每次都得找个过程比较费时
    public class ChnOffDataProcess : DataProcessCore
    {
        /// <summary>
        /// Does work only when at least one key signal has a data-changed subscriber. If none has,
        /// the batch is ignored and no event is later raised.
        /// </summary>
        public override void Process(DataProcessInfo info)
        {
            bool bHaveRennelia = false;
            if (m_PhaseProcess != null)
            {
                for (int i = 0; i < m_PhaseProcess.m_KeySignals.Count; i++)
                {
                    if (m_PhaseProcess.m_KeySignals[i].IsExistFireDataChangedEvent() == true)
                    {
                        bHaveRennelia = true;
                        break;
                    }
                }
            }
            if (bHaveRennelia == true)
            {
                // The temporary buffer on the info object only grows. It is reused across calls
                // and sized to hold at least one block per channel.
                if (info.lstTmpBuffer == null || info.lstTmpBuffer.Length < info.nPerChnCount)
                {
                    info.lstTmpBuffer = new float[info.nPerChnCount];
                }
                m_bReceiveData = true;
                // Sets the flag before delegating, so events fire even if the pick core stores
                // nothing.
                m_PickDataCore.NewProcessData(ref info, 0, 0, info.nPerChnCount, info.lstTmpBuffer);
            }
           
        }
    }
}
