/*
 * Manages a group of pulse-counting algorithms of two kinds, held together in the inherited
 * m_Algorithms list: per-channel counters (ChannelCounterAlg) and per-acquisition-unit extra
 * counters (ExtraCounterAlg). New algorithms come from CreateDHAlgorithm or the two Create
 * methods. Each one is bound to the group's channel-group ID, machine IP and instrument flag, then
 * initialised and added through the base class. Raw data, offline calculation, data-change events,
 * deletion, interception and resampling are passed only to the extra counters, which are found by
 * scanning the list by type and, for incoming data, by machine ID. Channel counters are looked up
 * by channel ID only when a counter signal is deleted.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 脉冲计数测量组
    /// </summary>
    public class PulseCounterGroup : HardWareGroup
    {
        #region  构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PulseCounterGroup()
        {
            // The group type is fixed here at construction; nothing else in this class changes it.
            m_GroupType = (int)DataConvert.DHAlgorithmType.PulseCount;
        }
        #endregion

        #region 脉冲计数测量组XML存储
        /// <summary>
        /// 测试通道组XML存储
        /// </summary>
        /// <param name="node">XML节点</param>
        public override void SaveGroup(XmlElement node)
        {
            // The group writes no fields of its own, so its XML is exactly what the base class
            // stores.
            base.SaveGroup(node);
        }
        #endregion

        #region 测试通道组XML装载
        /// <summary>
        ///  测试通道组从XML装载
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <param name="m_strAnalysisDir">保存目录</param>
        /// <param name="bNew">是否是新组</param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Loading likewise restores only base-class state and opens no data file of its own.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }
        #endregion

        #region 分析模块统一方法

        /// <summary>
        ///  根据类型新建一个分析算法
        /// </summary>
        /// <param name="t">分析算法类型</param>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Any type code other than the two handled below leaves this null, so callers must
            // check the result.
            DHAlgorithm pAlgorithm = null;
            int nIndex = t;
            switch (nIndex)
            {
                case AlgorithmType.PulseAlogrithm:
                    // Created with machine ID 0 and channel ID 0, and already registered in the
                    // group by the time it is returned.
                    pAlgorithm = CreateCounterAlgorithm(0, 0);
                    break;
                case AlgorithmType.AlgExtraCounter:
                    // Created with machine ID 0, so a second call made this way produces another
                    // extra counter with the same machine ID.
                    pAlgorithm = CreateExtraCounterAlg(0);
                    break;
            }
            return pAlgorithm;
        }

        //创建脉冲计数测量算法
        public ChannelCounterAlg CreateCounterAlgorithm(int nMachineID, int nChannelID)
        {
            //创建
            ChannelCounterAlg pAlgorithm = new ChannelCounterAlg();
            //属性赋值
            pAlgorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            //与底层关联，初始化非持久化的成员变量
            base.InitialAlgorithm(pAlgorithm);
            //添加到组里
            base.AddAlgorithm(pAlgorithm);
            // The order matters: IDs and IP are set before InitialAlgorithm so the base class sees
            // a fully bound algorithm, and AddAlgorithm comes last so only initialised algorithms
            // enter m_Algorithms.
            return pAlgorithm;
        }

        /// <summary>
        /// Follows the same bind, initialise, add sequence as CreateCounterAlgorithm but always
        /// passes channel 0, so extra counters are told apart only by machine ID, which is what
        /// FindExtraCounterAlgo matches on.
        /// </summary>
        public ExtraCounterAlg CreateExtraCounterAlg(int nMachineID)
        {
            //创建额外计数器算法
            ExtraCounterAlg pAlgorithm = new ExtraCounterAlg();
            //属性赋值
            pAlgorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, 0, m_bAssicateInstr);
            //与底层关联，初始化非持久化的成员变量
            base.InitialAlgorithm(pAlgorithm);
            //添加到组里
            base.AddAlgorithm(pAlgorithm);
            return pAlgorithm;
        }

        /// <summary>
        /// 找到数采ID相同的额外计数算法对象
        /// </summary>
        /// <param name="nMachineID">属于哪台采集器</param>
        /// <returns>返回数采ID相同的额外计数算法对象（返回null为没找到）</returns>
        public ExtraCounterAlg FindExtraCounterAlgo(int nMachineID)
        {
            // Returns the first match only, so if two extra counters share a machine ID the later
            // one is never reached by SaveExtraCounterData or PickupExtraRennelia.
            foreach (DHAlgorithm pAlgorithm in m_Algorithms)
            {
                // The as-cast yields null for channel counters, so they are skipped rather than
                // compared by machine ID.
                ExtraCounterAlg pMathAlgorithm = pAlgorithm as ExtraCounterAlg;
                if (pMathAlgorithm != null && pMathAlgorithm.GetMachineID() == nMachineID)//找到 
                {
                    return pMathAlgorithm;
                }
            }
            //没找到
            return null;
        }
        /// <summary>
        /// 找到所有额外计数算法对象
        /// </summary>
        /// <returns>返回所有额外计数算法对象（没找到时为空列表）</returns>
        public List<ExtraCounterAlg> FindAllExtraCounterAlg()
        {
            // A new list is built on each call, so callers can loop over it while the group
            // changes its own list; with no extra counters it is empty, never null.
            List<ExtraCounterAlg> lstAlg = new List<ExtraCounterAlg>();
            foreach (DHAlgorithm pAlgorithm in m_Algorithms)
            {
                ExtraCounterAlg pMathAlgorithm = pAlgorithm as ExtraCounterAlg;
                if (pMathAlgorithm != null)//找到 
                {
                    lstAlg.Add(pMathAlgorithm);
                }
            }
            return lstAlg;
        }

        /// <summary>
        /// 找到通道ID相同的计数算法对象
        /// </summary>
        /// <param name="nChannelID">通道ID</param>
        /// <returns>返回通道ID相同的算法对象（返回null为没找到）</returns>
        public ChannelCounterAlg FindChannelCounterAlgo(int nChannelID)
        {
            // Returns the first channel counter whose channel ID matches; extra counters fail the
            // as-cast and are ignored even if their channel ID is equal.
            foreach (DHAlgorithm pAlgorithm in m_Algorithms)
            {
                ChannelCounterAlg pMathAlgorithm = pAlgorithm as ChannelCounterAlg;
                if (pMathAlgorithm != null && pMathAlgorithm.GetChannelID() == nChannelID)//找到 
                {
                    return pMathAlgorithm;
                }
            }
            //没找到
            return null;
        }
        /// <summary>
        /// 根据ChannelID和信号ID删除算法实例
        /// </summary>
        /// <param name="nChannelID">通道ID</param>
        /// <param name="nCellID">信号ID</param>
        public void DelCounterAlg(int nChannelID, int nCellID)
        {
            // An unknown channel ID is a silent no-op.
            ChannelCounterAlg mathAlgo = FindChannelCounterAlgo(nChannelID);
            if (mathAlgo == null)
                return;
            //删除对应的信号
            bool bDelete = mathAlgo.DelCounterSignal(nChannelID, nCellID);
            //当算法内部信号数为0时则应清除此算法，否则关窗时会挂死。
            if (bDelete)
            {
                // If DelCounterSignal returns false the algorithm stays in the group with its
                // remaining signals.
                DeleteAlgorithm(mathAlgo);
            }
        }

        /// <summary>
        /// 从文件中读取额外脉冲计数的数据
        /// </summary>
        public void ReadExtraCounterDataFromFile(int nBlockIndex, long nStart, int nCount, List<SampleData> lstData)
        {
            // Every extra counter appends into the same lstData, in list order; with no extra
            // counters lstData is left untouched.
            List<ExtraCounterAlg> lstAlgos = FindAllExtraCounterAlg();
            for (int i = 0; i < lstAlgos.Count; i++)
            {
                lstAlgos[i].ReadExtraCountDataFromFile(nBlockIndex, nStart, nCount, lstData);
            }
        }

        /// <summary>
        /// 存储额外计数采集的原始数据
        /// </summary>
        /// <param name="nMachineID">哪台数采</param>
        /// <param name="nBlockIndex">块索引</param>
        /// <param name="nDataPos">索引</param>
        /// <param name="buffer">额外计数的数据</param>
        /// <param name="nBytesCount">数据长度</param>
        public void SaveExtraCounterData(int nMachineID,int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            // Data for a machine ID that has no extra counter is dropped without error.
            ExtraCounterAlg alg = FindExtraCounterAlgo(nMachineID);
            if (alg == null)
            {
                return;
            }
            alg.SaveCountData(nBlockIndex, nDataPos, buffer, nBytesCount);
        }

        /// <summary>
        /// 从缓冲区没处理的原始数据进行处理
        /// </summary>
        /// <param name="nMachineID">哪台额外计数的数采，会用1开始计数</param>
        /// <param name="nBlockIndex">块数据索引</param>
        /// <param name="nDataPos">索引</param>
        /// <param name="buffer">额外计数采集的数据</param>
        /// <param name="nBytesCount">数据长度</param>
        public void PickupExtraRennelia(int nMachineID, int nBlockIndex, long nDataPos, byte[] buffer, int nBytesCount)
        {
            // Uses the same first-match lookup as SaveExtraCounterData, so stored and processed
            // data for a machine go to the same counter.
            ExtraCounterAlg alg = FindExtraCounterAlgo(nMachineID);
            if (alg == null)
            {
                return;
            }
            alg.ReceiveProcessData(nBlockIndex, nDataPos, buffer, nBytesCount);
        }

        /// <summary>
        /// 媒体文件离线分析时，计算额外计数的数据
        /// </summary>
        public override void CalProcessData()
        {
            // Only extra counters are recalculated here; channel counters receive no call.
            List<ExtraCounterAlg> lstAlgos = FindAllExtraCounterAlg();
            for (int i = 0; i < lstAlgos.Count; i++)
            {
                //计算额外计数的测量数据
                lstAlgos[i].CalCountData();
            }
        }

        public override void FireAllAlgDataChangeEvent()
        {
            // 查找所有额外计数器
            List<ExtraCounterAlg> lstExtraCounterAlg = this.FindAllExtraCounterAlg();
            // Channel counters raise no event through this override.
            for (int nIndex = 0; nIndex < lstExtraCounterAlg.Count; nIndex++)
            {
                lstExtraCounterAlg[nIndex].FireAllDataChangeEvent();
            }
        }

        /// <summary>
        /// 估算数采采一个通道的一秒需要的存储空间
        /// </summary>
        /// <returns></returns>
        public override long GetOneSecondNeedSaveBytes()
        {
            //获取数采每秒的采样频率
            float fltSampleFreq = GetHardSampleFreq();

            // Extra counters are sized per second regardless of frequency; every other algorithm
            // in the list is treated as an ordinary counter scaled by frequency.
            List<ExtraCounterAlg> lstExtraCounterAlg = this.FindAllExtraCounterAlg();

            // With record size R = sizeof(PulsData) + 8, 1000 Hz, one extra counter and one
            // ordinary counter gives R + (int)(1000 / 8 * 1 * R) = 126 R; the cast truncates only
            // the frequency term.
            long nBytes = 0;
            //计算额外计数器
            nBytes += lstExtraCounterAlg.Count * (Marshal.SizeOf(typeof(PulsData)) + 8);
            //减去额外计数器，得到普通计数器
            int nCounterCount = this.Algorithms.Count - lstExtraCounterAlg.Count;
            //计算普通计数器
            nBytes += (int)(fltSampleFreq / 8 * nCounterCount * (Marshal.SizeOf(typeof(PulsData)) + 8));

            // With no algorithms at all, GetHardSampleFreq falls back to 1000 Hz but both counts
            // are 0, so the result is 0.
            return nBytes;
        }
        #region DeleteData方法
        /// <summary>
        /// 物理删除给定时间区域内的数据
        /// </summary>
        /// <param name="fltSampleFreq">给定的采样频率</param>
        /// <param name="dbStart">给定开始时间</param>
        /// <param name="dbEnd">给定结束时间</param>
        /// <param name="eventstring"></param>
        /// <returns></returns>
        public override bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<String> eventstring)
        {
            //判断是否满足删除数据的前提条件
            if (m_AssociateGroup == null)
            {
                // Nothing is deleted and false is reported whenever m_AssociateGroup is null.
                return false;
            }
            List<ExtraCounterAlg> lstExtraCounterAlg = FindAllExtraCounterAlg();
            // A group holding only channel counters also reports false, since no extra counter can
            // delete anything.
            if (lstExtraCounterAlg.Count == 0)
            {
                return false;
            }
            //删除额外脉冲计数数据
            bool bResult = true;
            foreach (ExtraCounterAlg alg in lstExtraCounterAlg)
            {
                // The && short-circuits: once one counter returns false, DeleteData is not called
                // on any later counter, so their data in the range stays in place.
                bResult = bResult && alg.DeleteData(fltSampleFreq, dbStart, dbEnd, eventstring);
            }
            return bResult;
        }

        /// <summary>
        /// 物理删除多个时间区域内的数据
        /// </summary>
        /// <param name="fltSampleFreq">给定的采样频率</param>
        /// <param name="lstStartEnd">开始和结束时间集合</param>
        /// <param name="eventstring">删除实时文件数据时,在关抛出的事件返回介于开始和结束时间的数据</param>
        /// <returns></returns>
        public override bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<String> eventstring)
        {
            //判断是否满足删除数据的前提条件
            if (m_AssociateGroup == null)
            {
                // Same precondition as the single-range overload.
                return false;
            }
            List<ExtraCounterAlg> lstExtraCounterAlg = FindAllExtraCounterAlg();
            if (lstExtraCounterAlg.Count == 0)
            {
                // As in the single-range overload, no extra counters means false.
                return false;
            }
            //删除额外脉冲计数数据
            bool bResult = true;
            foreach (ExtraCounterAlg alg in lstExtraCounterAlg)
            {
                // Short-circuits the same way: after the first false, the remaining counters are
                // skipped for every range in lstStartEnd.
                bResult = bResult && alg.DeleteData(fltSampleFreq, lstStartEnd, eventstring);
            }
            return bResult;
        }

        /// <summary>
        /// 物理删除给定时间区域内自己的数据
        /// </summary>
        /// <param name="fltSampleFreq">给定的采样频率</param>
        /// <param name="dbStart">给定开始时间</param>
        /// <param name="dbEnd">给定结束时间</param>
        /// <param name="eventstring"></param>
        /// <returns></returns>
        public override bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<String> eventstring)
        {
            //判断是否满足删除数据的前提条件
            if (m_AssociateGroup == null)
            {
                // Unlike DeleteData, the count of extra counters is not checked, so this reports
                // true even when there is nothing to delete.
                return false;
            }
            List<ExtraCounterAlg> lstExtraCounterAlg = FindAllExtraCounterAlg();
            //删除额外脉冲计数数据
            for (int i = 0; i < lstExtraCounterAlg.Count; i++)
            {
                // Each counter is called regardless of how the previous one fared, and the method
                // returns true either way.
                lstExtraCounterAlg[i].DeleteOwnData(fltSampleFreq, dbStart, dbEnd, eventstring);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 截取给定时间区域内的数据
        /// </summary>
        /// <param name="nInstantIndex">瞬时区间时该参数传入瞬时值索引，否则传入-1</param>
        /// <param name="dbStart">给定时间区间的开始时间</param>
        /// <param name="dbEnd">给定时间区间的结束时间</param>
        /// <param name="bInner">是截取时间区间内还是截取时间区间外（即：局内截取还是局外截取，局内截取为真，默认为假）</param>
        /// <param name="eventstring"></param>
        /// <returns></returns>
        public override bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<String> eventstring)
        {
            //判断是否满足删除数据的前提条件
            if (m_AssociateGroup == null)
            {
                // Interception is refused only when m_AssociateGroup is null.
                return false;
            }
            // An empty list makes the loop a no-op, yet the method still returns true.
            List<ExtraCounterAlg> lstExtraCounterAlg = FindAllExtraCounterAlg();
            //得到当前数采采样频率，各种算法的采样频率必须相同
            float fltSampleFreq = GetHardSampleFreq();
            for (int i = 0; i < lstExtraCounterAlg.Count; i++)
            {
                // Every extra counter is given the same group-wide frequency, not a per-counter
                // one.
                lstExtraCounterAlg[i].Intercept(fltSampleFreq, nInstantIndex, dbStart, dbEnd, bInner, eventstring);
            }
            return true;
        }

         /// <summary>
        /// 得到算法的采样频率
        /// </summary>
        public float GetHardSampleFreq()
        {
            // 1000 Hz is returned only when the group holds no algorithms.
            float fltSampleFrep = 1000;//默认采样频率
            if (Algorithms.Count != 0)
            {
                // Only the first algorithm is asked, so a differing frequency in any later
                // algorithm is never seen here.
                fltSampleFrep = Algorithms[0].GetHardSampleFreq();
            }
            return fltSampleFrep;
        }
        /// <summary>
        /// 重采样
        /// </summary>
        /// <param name="fltSourFreq">重采样前频率</param>
        /// <param name="fltReSampleFreq">重采样后频率</param>
        /// <param name="nInstantIndex">瞬时区间时该参数传入瞬时值索引，否则传入-1</param>
        /// <param name="dbStart">给定时间区间的开始时间</param>
        /// <param name="dbEnd">给定时间区间的结束时间</param>
        /// <param name="bAllInstant">在区域分析中要使用的，标识是否是需要将区域内所有瞬间值替换</param>
        /// <param name="bContinueSample">在区域分析中如果区域是连续采样的要置该参数为真</param>
        /// <param name="eventstring"></param>
        /// <returns></returns>
        public override bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, Action<String> eventstring)
        {
            //判断是否满足删除数据的前提条件
            if (m_AssociateGroup == null)
            {
                // Resampling is refused only when m_AssociateGroup is null.
                return false;
            }
            //得到所有额外计数算法
            List<ExtraCounterAlg> lstExtraCounterAlg = FindAllExtraCounterAlg();
            for (int i = 0; i < lstExtraCounterAlg.Count; i++)
            {
                // Each extra counter resamples independently, and its outcome does not affect the
                // true returned below.
                lstExtraCounterAlg[i].ResampleData(fltSourFreq, fltReSampleFreq, nInstantIndex, dbStart, dbEnd, bAllInstant, bContinueSample, eventstring);
            }
            return true;
        }
        #endregion
    }
}
