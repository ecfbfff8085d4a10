// Part of the stand-in for the acquisition device (RenbeToDevice, see RenbeToDevice.cs): its sampling.
// It keeps the sample parameters it is sent (SetSampleParam, per team SetTeamSampleParam, and the output
// data sources' SetOutDataSampleParam), each handed back as sent and the first two set on the groups it
// holds, the continue count and start time (SetContinueTestCount) and the synchronous-transfer,
// with-other-machine and block read-back flags.
// It is ready to sample once initialised, reports its machine sampling while it samples, and samples
// continuously at any rate: no rate list, no continuous or read-back limit, and no rate of a channel's
// own. It has none of the optional features the program asks about while setting the rate and
// sampling: high-speed, off-line or instant-point sampling, hardware or extra triggers, positive delay,
// block read-back, balance download, the high-store rule, board sample times, rectify coefficients, a
// GPS clock and Valrolor data counts.
using System.Collections.Generic;
using Channel;

namespace DHHardWare
{
    public partial class RenbeToDevice
    {
        private string m_strSampleParamXML = "";
        private readonly Dictionary<int, string> m_DicTeamSampleParamXML = new Dictionary<int, string>();
        private string m_strOutDataSampleParamXML = "";

        /// <summary>
        /// 继续采样的起始点数与起始时刻（SetContinueTestCount）
        /// </summary>
        public long m_nContinueTestCount;
        public long m_tmContinueSample;

        public int m_bUseSynchTrans;
        public int m_bUseWithOtherMachine;
        public int m_bMultiRebackData;

        /// <summary>
        /// 初始化后即可进入测试状态
        /// </summary>
        public override void IsPrepareSample(string xml, out int bSupport, out string showXML)
        {
            bSupport = m_bInit ? 1 : 0;
            showXML = "";
        }

        public override void IsExistMacSampling(out int returnValue)
        {
            returnValue = m_bSampling ? 1 : 0;
        }

        /// <summary>
        /// 采样参数（SampleParam 的 xml）：下发后原样取回，并设到保存的通道组；没有下发过时取回失败
        /// </summary>
        public override void SetSampleParam(string strSampleParam, out int returnValue)
        {
            m_strSampleParamXML = strSampleParam ?? "";
            SampleParam param = new SampleParam();
            if (param.LoadXML(m_strSampleParamXML))
                m_GroupChannelManage.UpdateSampleParam(param);
            returnValue = 1;
        }

        public override void GetSampleParam(out string strSampleParam, out int returnValue)
        {
            strSampleParam = m_strSampleParamXML;
            returnValue = strSampleParam.Length > 0 ? 1 : 0;
        }

        public override void SetTeamSampleParam(int nTeamID, string strSampleParam, out int returnValue)
        {
            m_DicTeamSampleParamXML[nTeamID] = strSampleParam ?? "";
            SampleParam param = new SampleParam();
            if (param.LoadXML(m_DicTeamSampleParamXML[nTeamID]))
                m_GroupChannelManage.UpdateTeamSampleParam(nTeamID, param);
            returnValue = 1;
        }

        public override void GetTeamSampleParam(int nTeamID, out string strSampleParam, out int returnValue)
        {
            returnValue = m_DicTeamSampleParamXML.TryGetValue(nTeamID, out strSampleParam) ? 1 : 0;
            strSampleParam = strSampleParam ?? "";
        }

        /// <summary>
        /// 外部数据源的采样参数：下发后各外部数据源组取回
        /// </summary>
        public override void SetOutDataSampleParam(string strXMLSample, out int returnValue)
        {
            m_strOutDataSampleParamXML = strXMLSample ?? "";
            returnValue = 1;
        }

        public override void GetOutDataSampleParam(int nChannelGroupID, out string strSampleParam, out int returnValue)
        {
            strSampleParam = m_strOutDataSampleParamXML;
            returnValue = strSampleParam.Length > 0 ? 1 : 0;
        }

        public override void SetContinueTestCount(long nCount, long tmSample)
        {
            m_nContinueTestCount = nCount;
            m_tmContinueSample = tmSample;
        }

        public override void SetUseSynchTrans(int bUseSynchTrans)
        {
            m_bUseSynchTrans = bUseSynchTrans;
        }

        public override void SetIsUseWithOtherMachine(int bIsUseWithOtherMachine)
        {
            m_bUseWithOtherMachine = bIsUseWithOtherMachine;
        }

        /// <summary>
        /// 连续采样，任何采样频率都可连续采样、回读：没有频率列表，没有频率上限，通道没有各自的采样频率
        /// </summary>
        public override void IsExistContinueSampleMode(out int returnValue)
        {
            returnValue = 1;
        }

        public override void IsAllowContinueSample(int groupChannelID, string strMachineIP, float fltSampleFreq, out int returnValue)
        {
            returnValue = 1;
        }

        public override void GetMaxContinueSampleFeq(out float fltMaxContinueFreq)
        {
            fltMaxContinueFreq = float.MaxValue;
        }

        public override void GetMaxRebackDataSampleFeq(out float fltMaxContinueFreq)
        {
            fltMaxContinueFreq = float.MaxValue;
        }

        public override void GetSampleFreqList(int nSampleMode, out string strFreqList)
        {
            strFreqList = "";
        }

        /// <summary>
        /// 没有高速采样：状态总是关，设置不起作用
        /// </summary>
        public override void IsSupportHighSpeedSample(out int returnValue)
        {
            returnValue = 0;
        }

        public override void GetHighSpeedSampleStatus(out int returnValue)
        {
            returnValue = 0;
        }

        public override void SetHighSpeedSampleStatus(int bHighSpeedSample)
        {
        }

        /// <summary>
        /// 没有离线采样、立即前向采样、硬件触发（触发 RAM）、附加触发和正延时
        /// </summary>
        public override void IsSupportOffLineSample(out int returnValue)
        {
            returnValue = 0;
        }

        public override void GetOffLineSampleStatus(out int returnValue)
        {
            returnValue = 0;
        }

        public override void IsSupportInstantSetPoint(out int bSupport)
        {
            bSupport = 0;
        }

        public override void IsExistHardTrig(out int bExistHardTrig)
        {
            bExistHardTrig = 0;
        }

        public override void GetHardTrigRAMEx(float sampleFreq, out int nTrigRamSize)
        {
            nTrigRamSize = 0;
        }

        public override void IsExistExtraTrig(out int bExistExtraTrig)
        {
            bExistExtraTrig = 0;
        }

        public override void IsSupportPositive(out int bSupport)
        {
            bSupport = 0;
        }

        /// <summary>
        /// 测量模块随采样状态刷新按钮时所问：没有回块、平衡数据下载和高速存储规则
        /// </summary>
        public override void IsSupportMultiRebackData(out int returnValue)
        {
            returnValue = 0;
        }

        public override void SetMultiRebackDataStatus(int rebackStatus)
        {
            m_bMultiRebackData = rebackStatus;
        }

        public override void IsSupportBalanceDataDown(out int returnValue)
        {
            returnValue = 0;
        }

        public override void IsHighStoreExcuteRule(out int returnValue)
        {
            returnValue = 0;
        }

        /// <summary>
        /// 没有采集板时间、修正系数、GPS 时钟和 Valrolor 数据计数
        /// </summary>
        public override void GetAllSampleTime(out string strXML, out int returnValue)
        {
            strXML = "";
            returnValue = 0;
        }

        public override void GetAllChnRectifyCoief(out string strXML)
        {
            strXML = "";
        }

        public override void GetGPSClockStatus(out string strXML)
        {
            strXML = "";
        }

        public override void GetValrolorDataStatus(int type, out int returnValue)
        {
            returnValue = 0;
        }
    }
}
