/*
 * Implements a software trigger over analog channels. Init resolves, for each analog channel, its
 * group buffer index, bytes per OneData and time-signal read offset into m_lstTrigInfo, and must
 * run before any sample data arrives. PutInSampleData takes the base lock and hands each block to
 * ProcessData, which works as a two-state machine. When not triggered, a passing check switches
 * the trigger on, records the start event and re-enters itself. When triggered, the block is
 * stored while the check keeps passing; otherwise StopTrig decides whether to halt everything or
 * return to the untriggered state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Channel;
using Algorithm;

namespace Project
{
    public partial class RenneliaTrig : Trig
    {
        //多模块通道缓存Index
        protected Dictionary<int, int> m_BufferIndex;
        //每组OneData的字节数
        protected Dictionary<int, int> m_DicGroupOneDataBytes;
        //通道列表
        protected List<TRIG_INFO> m_lstTrigInfo;
        //最大OneData的字节数
        protected int m_nOneMaxDataBytes;
        //触发的位置
        protected long m_nTrigPos;
        //设备停止工作的计数器
        protected long m_StopTrigCount;
        //上次收到块的标号
        protected long m_nInstantIndex;
        //处理的数据个数
        protected long m_nDealDataCount;
        //停止触发
        protected bool m_bStopDeal;

        /*! 获取被采集数据的通道 */
        List<HardChannel> GetAllOriChannel()
        {
            // Only channels of the analog style are returned, and only these get trigger entries
            // in Init.
            List<HardChannel> lstChannels
                = m_TrigBase.m_GroupChannelManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);

            return lstChannels;
        }

        /*! 获取所有的数据 */
        List<HardChannel> GetAllChannel()
        {
            // Returns channels of every style; only the count is used, as the first argument to
            // CheckTrigData.
            List<HardChannel> lstChannels
                = m_TrigBase.m_GroupChannelManage.GetAllChannel();
            return lstChannels;
        }

        //初始化
        public override bool Init(SoftTrigCondition condition)
        {
            //初始化触发基础类工作状态
            bool bInit = m_TrigBase.Init(condition);
            // On failure, m_lstTrigInfo and the dictionaries keep whatever an earlier call left in
            // them.
            if(bInit == false)
            {
                return false;
            }

            //每组的OneData中的字节数
            m_nOneMaxDataBytes = m_TrigBase.m_AnalysisTime.GetMaxOnDataBytes(out m_DicGroupOneDataBytes);
            //获取允许触发采集的Buffer的位置
            m_BufferIndex = m_TrigBase.m_AnalysisTime.GetGroupIDDicBufferIndex();

            TimeGroup timeGroup = null;
            TimeAlgorithm timeAlg = null;
            TimeSignal timeSig = null;

            //根据通道，对齐所有数据
            m_lstTrigInfo.Clear();

            //得到所有通道
            List<HardChannel> lstChannels = GetAllOriChannel();
            // Each analog channel gets exactly one entry, even when a lookup below fails; failed
            // entries keep a null channelgroup and are skipped by ProcessCheckData.
            for (int i = 0; i < lstChannels.Count; i++)
            {
                TRIG_INFO info = new TRIG_INFO();
                info.channel = lstChannels[i];
                info.nOneMaxDataBytes = 0;             //最大的OneData的字节数
                // The cast drops the fraction, so a computed value of 79.58 is stored as 79.
                info.triggerValue = (int)GetTrigValue(lstChannels[i]);//得到触发电平的高电压
                info.triggerLevel = 0;

                int nGroupID = lstChannels[i].m_nChannelGroupID;
                // A group missing from either dictionary has no buffer index or byte size, so its
                // channel stays unresolved.
                if (!m_BufferIndex.ContainsKey(nGroupID) || !m_DicGroupOneDataBytes.ContainsKey(nGroupID))
                {
                    m_lstTrigInfo.Add(info);
                    continue;
                }

                int nBufferIndex = m_BufferIndex[nGroupID];
                int nOneDataBytes = m_DicGroupOneDataBytes[nGroupID];

                //根据通道获取通道组
                ChannelGroup channelGroup = null;
                if (false == m_TrigBase.m_GroupChannelManage.GetGroupChannel(lstChannels[i].m_nChannelGroupID, lstChannels[i].m_strMachineIP, out channelGroup))
                {
                    m_lstTrigInfo.Add(info);
                    continue;
                }
                //根据通道获取
                timeGroup = m_TrigBase.m_AnalysisTime.FindGroup<TimeGroup>(channelGroup, 0);
                if (null == timeGroup)
                {
                    m_lstTrigInfo.Add(info);
                    continue;
                }

                //查找通道所在的算法
                timeAlg = timeGroup.FindTimeAlgorithm(lstChannels[i].m_nChannelID);
                if (null == timeAlg)
                {
                    m_lstTrigInfo.Add(info);
                    continue;
                }

                //获取合适的时间信号
                timeSig = timeAlg.GetDesTimeSignal();
                if (null == timeSig)
                {
                    m_lstTrigInfo.Add(info);
                    continue;
                }

                info.channelgroup = channelGroup;
                info.timegroup = timeGroup;

                info.nBufferIndex = nBufferIndex;       //缓存位置
                info.nOneMacBytes = nOneDataBytes;     //组的OneData的字节数
                // ProcessCheckData reads timesignal.m_nFileReadIndex again directly rather than
                // this stored copy.
                info.nChnOffset = timeSig.m_nFileReadIndex;  //时间信号的偏移量

                info.timealg = timeAlg;
                info.timesignal = timeSig;

                //将通道加入触发信号链表
                m_lstTrigInfo.Add(info);
            }

            // Returns true even if no channel resolved; in that case every check returns false and
            // the trigger never fires.
            return true;
        }

        //将采样数据放入到触发器，用于判断是否满足触发条件
        public override void PutInSampleData(SampleData _sampleData)
        {
            lock (m_TrigBase.m_lock)
            {
                // Both fields and the trigger state are updated under m_TrigBase.m_lock, so
                // concurrent callers cannot interleave blocks. m_nDealDataCount becomes the
                // block's end position, e.g. start 1000 plus 200 samples gives 1200.
                m_nInstantIndex = _sampleData.m_nTrigBlockIndex;
                m_nDealDataCount = _sampleData.GetStartPos(0) + _sampleData.GetPerChnCount(0);
                ProcessData(0, _sampleData);
            }
        }

        /*! 处理数据
         * \param nOffset 启动触发的块开始位置偏移量
         * \param _sampleData 数据
         */
        public void ProcessData(int nOffset, SampleData _sampleData)
        {
            // Once StopTrig has returned true, every later block only raises the stop tip.
            if (m_bStopDeal == true)
            {
                //终止采集
                m_TrigBase.StopSampleTip();
                return;
            }

            // A maximum of 0 means no trigger-count limit.
            if (m_TrigBase.m_MaxTriggerCount != 0)
            {
                if (m_TrigBase.m_TriggerCount >= m_TrigBase.m_MaxTriggerCount)
                {
                    //终止采集
                    //提示内部采集完成了
                    m_TrigBase.StopSampleTip();
                    // Blocks arriving after the limit are still recorded as no-data sections so
                    // block alignment stays continuous.
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                    return;
                }

            }

            //不在工作状态时判断是否满足触发条件
            if (false == m_TrigBase.m_IsTrigger)
            {
                // The check always scans from offset 0 of the block, whatever nOffset is.
                if (ProcessCheckData(0, _sampleData, out m_nTrigPos) == false)
                {
                    //没有触发
                    m_TrigBase.WaitTrigTip();
                    //添加 没有数据的信息（用于块对齐使用增加没有数据的统计信息）
                    m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), _sampleData.GetPerChnCount(nOffset));
                    return;
                }

                //改变处理数据的状态
                m_TrigBase.ChangeTrigger(true);
                //添加触发命中信息
                m_TrigBase.AddStartTrigEventInfo(_sampleData.m_nTrigBlockIndex, m_nTrigPos, false, null);

                //求余距离
                int nRemainder = (int)(m_nTrigPos - _sampleData.GetStartPos(nOffset));
                m_TrigBase.AddNoDataSection(_sampleData.GetStartPos(nOffset), nRemainder);
                m_TrigBase.StoreDataTip();
                //继续递归调用自身
                ProcessData((int)(m_nTrigPos - _sampleData.GetStartPos(0)), _sampleData);
                return;
            }

            //工作状态下仍满足触发条件则继续存储
            if (ProcessCheckData(0, _sampleData, out m_nTrigPos) == true)
            {
                m_TrigBase.StoreDataTip();
                return;
            }

            // The stop is given the block start at nOffset; a true result halts all further
            // processing in the next calls.
            m_bStopDeal = m_TrigBase.StopTrig(_sampleData, _sampleData.m_nTrigBlockIndex,
                _sampleData.GetStartPos(nOffset), true, null);

            if (m_bStopDeal == true)
            {
                return;
            }

            //改变处理数据的状态
            m_TrigBase.ChangeTrigger(false);
            // The same block is reprocessed in the untriggered state, so it can start a new
            // trigger at once or be recorded as no data.
            ProcessData(nOffset, _sampleData);
        }

        /*! 检查采样数据(数据的release处理需另外考虑)
         * \param nOffset 数据偏移量
         * \param _sampleData 数据
         * \param nTrigPos 触发的位置
         */
        protected bool ProcessCheckData(int nOffset, SampleData _sampleData,out long nTrigPos)
        {
            nTrigPos = 0;

            //可以获取的数据长度
            int nCount = _sampleData.GetPerChnCount(0) - nOffset;

            // An empty block, or an offset at or past its end, never triggers.
            if (nCount <= 0)
            {return false;}

            //将数据分拆到每个触发通道，交给每个通道进行判断
            bool bResult = false;
            for (int i = 0; i < m_lstTrigInfo.Count; i++)
            {
                if (null == m_lstTrigInfo[i].channelgroup)
                {
                    continue;
                }

                int nOneDataBytes = m_lstTrigInfo[i].nOneMacBytes;
                int nChnOffset = m_lstTrigInfo[i].timesignal.m_nFileReadIndex;

                //不使用门限的通道视为满足条件
                if (!GetIsUseLimen(m_lstTrigInfo[i].channel))
                {
                    bResult = true;
                    continue;
                }

                int nPerChnBufferCount = 0;
                // A group without a buffer index gives 0 here, which makes nTrigThan 0.
                if (m_BufferIndex.ContainsKey(m_lstTrigInfo[i].channelgroup.GetChannelGroupID()))
                {
                    nPerChnBufferCount = m_BufferIndex[m_lstTrigInfo[i].channelgroup.GetChannelGroupID()];
                }

                // For example, 200 samples × 8 bytes × index 2 gives 3200, passed as
                // CheckTrigData's fifth argument.
                int nTrigThan = _sampleData.GetPerChnCount(0) * nOneDataBytes * nPerChnBufferCount;

                //对每个通道做判断
                bResult = CheckTrigData(GetAllChannel().Count, nChnOffset,
                    _sampleData.GetPerChnCount(0), _sampleData.m_SampleData, nTrigThan, GetTrigValue(m_lstTrigInfo[i].channel));
                if (bResult == false)
                {
                    return bResult;
                }

                // The trigger position is the block start, not the sample inside the block where
                // the condition held.
                nTrigPos = _sampleData.GetStartPos(nOffset);
            }

            return bResult;
        }

        /*! 得到触发值
         * \param hardChannel 硬件通道
         */
        private float GetTrigValue(HardChannel hardChannel)
        {
            // This assumes that m_MeasureInfo is a RenneliaChnParam. Any other type gives null here,
            // and the next line then throws.
            RenneliaChnParam renneliaChan = hardChannel.m_MeasureInfo as RenneliaChnParam;

            // Diameter is divided by 1000, e.g. 20 becomes 0.02.
            float dia = renneliaChan.m_fltDiameter / 1000;

            // With a trigger value of 0.3 and a diameter of 0.02, this is 15 / (3π × 0.02) ≈
            // 79.58.
            float value = (float)(50 * renneliaChan.m_fltTrigValue / (3 * Math.PI * dia));

            return value;
        }
        /*! 该通道数据是否可以触发
         * \param hardChannel 通道
         */
        public bool GetIsUseLimen(HardChannel hardChannel)
        {
            // As in GetTrigValue, a measure info that isn't a RenneliaChnParam leads to a
            // NullReferenceException.
            RenneliaChnParam renneliaChan = hardChannel.m_MeasureInfo as RenneliaChnParam;

            // The flag is printed each time ProcessCheckData asks, which is once per resolved
            // channel per block.
            Console.WriteLine("TrigStatus" + renneliaChan.m_bUseTrig);
            return renneliaChan.m_bUseTrig;
        }

    }
}
