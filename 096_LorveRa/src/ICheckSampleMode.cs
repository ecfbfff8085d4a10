/*
 * Works out sampling parameters and instant-acquisition size limits from what the hardware control
 * reports. Static helpers query the control for its supported frequency list, hard-trigger RAM,
 * continuous-mode support and offline or high-speed status. They clamp the requested parameters to
 * those limits and write the results back through GroupChannelManage. The size helpers first pick
 * a hardware RAM size or the static default, then pass it to Check5977And5906, which can override
 * it by the first instrument type. The instance fields only hold shared references; the base
 * FillSampleParam returns an empty list.
 */
using Channel;
using Common;
using AxDHHardWareLib;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LorveRa
{
    /// <summary>
    /// 操作采集模式的接口（单通道或HF型号的组通道）
    /// </summary>
    public class ICheckSampleMode
    {
        /// <summary>
        /// 最大即时采集数据量，单位（sizeof(float)）
        /// </summary>
        public static int m_nMaxInstantSize = 10485760;

        public bool m_bSignalTrigUseInstant;
        public AxRenbeTo m_HardWareControl;
        public IHardWareCtrl m_HardWareCtrl;

        public GroupChannelManage m_InstrumentManage;
        public SoftSampleParam m_SoftSampleParam;

        /// <summary>
        /// 获取主上下文，目前主要是用硬件的即时采集状态
        /// </summary>
        public IMainController m_MainController;

        /// <summary>
        /// 检查模式并填充采样参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<int> FillSampleParam()
        {
            // The base version checks nothing, so callers get no group ids unless a derived class
            // overrides this method.
            var groupids = new List<int>();

            return groupids;
        }

        /// <summary>
        /// 解析采样率列表
        /// </summary>
        /// <param name="strFreq"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] ParseFreqList(string strFreq)
        {
            // Null or empty input gives an empty array instead of throwing, so SetAllSampleParam
            // skips clamping when the hardware reports no list.
            if (string.IsNullOrEmpty(strFreq))
            {
                return new float[] { };
            }

            // Entries are separated by '|': for example "100|200|abc" becomes {100, 200, 0}.
            // Parsing uses the current culture's float format.
            var strFreqList = strFreq.Split('|');
            if (strFreqList == null)
            {
                return new float[] { };
            }

            var fFreqs = new float[strFreqList.Length];
            var index = 0;
            float fFreq;
            while (index < strFreqList.Length)
            {
                // A segment that fails to parse becomes 0 but keeps its slot, so the array length
                // always equals the segment count; the input "|" gives {0, 0}.
                if (!float.TryParse(strFreqList[index], out fFreq))
                {
                    fFreq = 0;
                }

                fFreqs[index] = fFreq;
                index++;
            }

            return fFreqs;
        }

        /// <summary>
        /// 设置Sample采样参数
        /// </summary>
        /// <param name="groupManage">InstrumentManage集合类</param>
        /// <param name="dhcontrol">HardWareControl</param>
        /// <param name="sampleParam">SampleParam</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetAllSampleParam(GroupChannelManage groupManage, AxRenbeTo dhcontrol,
            SampleParam sampleParam)
        {
            var hRet = false;
            // The last entry of this list is taken as the highest supported rate for the given
            // sample mode.
            var freqList = GetSampleFreqList(dhcontrol, sampleParam.m_nSampleMode);

            // 采样率超过硬件支持的最大值时，改为最大值
            if ((freqList.Length > 0) && (sampleParam.GetSampleFreq() > freqList[freqList.Length - 1]))
            {
                // True tells the caller the requested rate was lowered. For example, a request of
                // 200000 with a list ending in 100000 is stored as 100000 and returns true.
                hRet = true;
                sampleParam.SetSampleFreq(freqList[freqList.Length - 1]);
            }

            // Sample mode 1 always has the high-sample-frequency flag cleared, whatever the caller
            // set.
            if (sampleParam.m_nSampleMode == 1)
            {
                sampleParam.m_IsUseHighSampleFreq = false;
            }

            // Trigger-output, single-trigger, jump and output-level settings are copied from the
            // group manager's soft parameters into sampleParam before UpdateSampleParam, so the
            // stored parameters carry them as well.
            var sampleInfo = groupManage.m_SoftSampleParam;

            sampleParam.m_bUseTrigOut = sampleInfo.m_bUseTrigOut;
            sampleParam.m_IsOutTrigByMac = sampleInfo.m_StartStoreParam.m_IsOutTrigByMac;

            sampleParam.m_bSingleTrig = sampleInfo.m_bSingleExtraTrig;

            // moog参数
            sampleParam.m_bValrolorJump = sampleInfo.m_StartStoreParam.m_ValrolorTrigCondition.m_bJump;
            sampleParam.m_nJumpCount = sampleInfo.m_StartStoreParam.m_ValrolorTrigCondition.m_JumpCount;

            sampleParam.m_OutHigh = sampleInfo.m_OutHigh;

            // 更新内存中的采样参数
            groupManage.UpdateSampleParam(sampleParam);

            return hRet;
        }

        /// <summary>
        /// 单路~单TEAM确保设置到硬件里面采集参数是连续采样最大的值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SyncAllTeamSampleParamUseContinue(GroupChannelManage groupmanage, AxRenbeTo dhcontrol)
        {
            var hRet = false;

            // 统一设置采样模式
            groupmanage.ChangeSampleMode(2);

            // Mode 2 is forced for every group first. Each team's frequency is then clamped to the
            // maximum continuous rate that the hardware reports for that team.
            var teamIDList = groupmanage.GetAllTeamID();
            for (var i = 0; i < teamIDList.Count; i++)
            {
                var teamGroupList = groupmanage.GetTeamGroup(teamIDList[i]);

                // 删除时会发生
                if (teamGroupList.Count == 0)
                {
                    continue;
                }

                // Only the first group's parameters are read and clamped, and
                // UpdateTeamSampleParam then applies them to the whole team. For example, a team
                // maximum of 51200 with a request of 102400 stores 51200 and sets the result to
                // true.
                var param = teamGroupList[0].GetSampleParam();
                float fMinSampleFreq = 10;
                dhcontrol.GetTeamMaxContinueSampleFreq(teamIDList[i], out fMinSampleFreq);
                if (param.GetSampleFreq() > fMinSampleFreq)
                {
                    hRet = true;
                    param.SetSampleFreq(fMinSampleFreq);
                }

                groupmanage.UpdateTeamSampleParam(teamIDList[i], param);
            }

            return hRet;
        }

        /// <summary>
        /// 获取最大的即时采集数据量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCommonMaxTrigInstantSize(AxRenbeTo dhcontrol, GroupChannelManage groupmanage,
            float sampleFreq)
        {
            // 获取这个硬件的单触发RAM大小
            var nExistHardTrig = 0;
            // The trigger RAM is queried even without a hard trigger, but it is used only when the
            // hardware reports exactly 1. Otherwise the static default m_nMaxInstantSize applies.
            dhcontrol.IsExistHardTrig(out nExistHardTrig);
            var nTrigRamSize = 0;
            dhcontrol.GetHardTrigRAMEx(sampleFreq, out nTrigRamSize);
            var nMaxSize = 0;
            if (nExistHardTrig == 1)
            {
                nMaxSize = nTrigRamSize;
            }
            else
            {
                nMaxSize = m_nMaxInstantSize;
            }

            nMaxSize = Check5977And5906(dhcontrol, groupmanage, nMaxSize);

            return nMaxSize;
        }

        /// <summary>
        /// 为team这个概念，获取这个team的各通道中最大的nMaxInstantSize
        /// </summary>
        /// <param name="dhcontrol"></param>
        /// <param name="groupmanage"></param>
        /// <param name="teamID"></param>
        /// <param name="sampleFreq"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetTeamMaxTrigInstantSize(AxRenbeTo dhcontrol, GroupChannelManage groupmanage, int teamID, float sampleFreq)
        {
            int hasHardTrig;
            // This is the per-team form of GetCommonMaxTrigInstantSize: it uses the team's RAM
            // when the team reports a hard trigger of 1, and the static default otherwise. The
            // result then goes through the same instrument-type override.
            dhcontrol.IsTeamExistHardTrig(teamID, out hasHardTrig);
            var temp = 0;
            dhcontrol.GetTeamHardTrigRAM(teamID, sampleFreq, out temp);
            int maxInstantCount;

            if (hasHardTrig == 1)
            {
                maxInstantCount = temp;
            }
            else
            {
                maxInstantCount = m_nMaxInstantSize;
            }

            maxInstantCount = Check5977And5906(dhcontrol, groupmanage, maxInstantCount);

            return maxInstantCount;
        }

        /// <summary>
        /// 判断是否需要滚动（即时采集处理）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNeedInstantSample(AxRenbeTo control)
        {
            // The result is true when offline sampling is both supported and active, or when
            // high-speed sampling is both supported and active. Each flag must equal exactly 1,
            // and every other combination returns false.
            var hRet = false;
            var canMultiOutput = 0;
            control.IsSupportOffLineSample(out canMultiOutput);
            var multiOutput = 0;
            control.GetOffLineSampleStatus(out multiOutput);
            var isSupportHighSpeedSample = 0;
            control.IsSupportHighSpeedSample(out isSupportHighSpeedSample);
            var highSpeedOutput = 0;
            control.GetHighSpeedSampleStatus(out highSpeedOutput);

            if ((canMultiOutput == 1) && (multiOutput == 1))
            {
                return true;
            }

            if ((isSupportHighSpeedSample == 1) && (highSpeedOutput == 1))
            {
                hRet = true;
            }

            return hRet;
        }

        /// <summary>
        /// 获取采样频率列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static float[] GetSampleFreqList(AxRenbeTo control, int nSampleMode)
        {
            string strFreqList;
            // The control returns the list as one string, which ParseFreqList splits and converts.
            control.GetSampleFreqList(nSampleMode, out strFreqList);
            return ParseFreqList(strFreqList);
        }

        /// <summary>
        /// 更改nMaxSize
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static int Check5977And5906(AxRenbeTo dhcontrol, GroupChannelManage groupmanage, int nMaxSize)
        {
            // The two checks run in order, so the second can override the first. Without
            // continuous mode, first type 115 gives 131072 and any other type gives 16384. First
            // type 159 or 160 then gives 2048 regardless of mode. For example, no continuous mode
            // with type 160 gives 16384 and then 2048. An empty type list leaves nMaxSize
            // unchanged.
            int hasContinueMode; // 0-不存在连续采样
            dhcontrol.IsExistContinueSampleMode(out hasContinueMode);
            var instrumentTypeList = groupmanage.GetInstrumentType();
            if ((hasContinueMode == 0) && (instrumentTypeList.Count > 0))
            {
                if (instrumentTypeList[0] == 115)
                {
                    // 5977
                    nMaxSize = 131072; // 128*1024
                }
                else
                {
                    nMaxSize = 16384;
                }
            }

            if (instrumentTypeList.Count > 0)
            {
                switch (instrumentTypeList[0])
                {
                    case 159:
                    case 160:
                        nMaxSize = 2048;
                        break;
                }
            }

            return nMaxSize;
        }

        /// <summary>
        /// 确保数据设置到逻辑分析仪的采集数据长度满足条件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static long Check5977InstantCount(float sampleFreq, long nInstantCount, List<int> instrumentType)
        {
            // Only the first instrument type is considered, and an empty list or an unlisted type
            // returns the count unchanged.
            if (instrumentType.Count > 0)
            {
                switch (instrumentType[0])
                {
                    case 115:
                        // For type 115 the count must be one of these power-of-two sizes. For
                        // example, 4096 is kept, while 3000 falls back to 1024.
                        var listInstantcount = new List<int> { 1024, 2048, 4096, 8192, 16384, 32768, 65536, 131072 };
                        var bHas = false;
                        for (var n = 0; n < listInstantcount.Count; n++)
                        {
                            if (listInstantcount[n] == nInstantCount)
                            {
                                bHas = true;
                                break;
                            }
                        }

                        if (bHas == false)
                        {
                            nInstantCount = 1024; // 5977除flash连续采集模式外，其他采集点数是1024~128*1024
                        }

                        break;
                    case 159:
                        // Type 159 always gets 2048, whatever count was requested.
                        nInstantCount = 2048;

                        break;
                    case 160:

                        // RixFPGA1 在2.439M的连续采样模式下  复制采样模式下由于该设备的特殊性只支持1024长度
                        if (Math.Abs(sampleFreq - 2439) < 0.00001)
                        {
                            // The tolerance comparison avoids exact float equality. A rate within
                            // 0.00001 of 2439 gives 1024, and any other rate for type 160 gives
                            // 2048.
                            nInstantCount = 1024;
                        }
                        else
                        {
                            nInstantCount = 2048;
                        }

                        break;
                }
            }

            return nInstantCount;
        }
    }
}
