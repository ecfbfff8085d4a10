using System;
using System.Collections.Generic;

namespace Channel
{
    public partial class HardChannel
    {
        //通道本身保存的参数(编号见ParamShowDefine)：取值与设置
        private static readonly Dictionary<int, Func<HardChannel, string>> s_ParamGetter = new Dictionary<int, Func<HardChannel, string>>
        {
            { ParamShowDefine.SHOW_CHANNEL_DESCRIPTION, c => c.m_cDetail },
            { ParamShowDefine.SHOW_CHANNEL_USE, c => c.m_bChanUsedFlag ? "1" : "0" },
            { ParamShowDefine.SHOW_CHANNEL_FULLVALUE, c => c.m_fltFullValue.ToString() },
            { ParamShowDefine.SHOW_CHANNEL_SENSECOEF, c => c.m_fltTransFactor.ToString() },
            { ParamShowDefine.SHOW_CHANNEL_EU, c => c.GetUnit() },
            { ParamShowDefine.SHOW_CHANNEL_UPFREQ, c => c.m_AmplifierInfo.m_cUpFrequency.ToString() },
            { ParamShowDefine.SHOW_CHANNEL_DOWNFREQ, c => c.m_AmplifierInfo.m_cDnFrequency.ToString() },
            { ParamShowDefine.SHOW_CHANNEL_INPUTMODE, c => c.m_AcquisitionInfo.m_cSignalInputMode.ToString() },
            { ParamShowDefine.SHOW_CHANNEL_ANTIFILTER, c => c.m_AcquisitionInfo.m_nAntiFilter.ToString() },
            { ParamShowDefine.SHOW_TRIGGER_USE, c => c.m_TrigInfo.m_bTrigger ? "1" : "0" },
            { ParamShowDefine.SHOW_TRIGGER_VALUE, c => c.m_TrigInfo.m_fltTriggerLevel.ToString() },
            { ParamShowDefine.SHOW_TRIGGER_MODE, c => c.m_TrigInfo.m_nTriggerPolarity.ToString() },
        };

        private static readonly Dictionary<int, Action<HardChannel, string>> s_ParamSetter = new Dictionary<int, Action<HardChannel, string>>
        {
            { ParamShowDefine.SHOW_CHANNEL_DESCRIPTION, (c, v) => c.m_cDetail = v },
            { ParamShowDefine.SHOW_CHANNEL_USE, (c, v) => c.m_bChanUsedFlag = v == "1" },
            { ParamShowDefine.SHOW_CHANNEL_FULLVALUE, (c, v) => Single.TryParse(v, out c.m_fltFullValue) },
            { ParamShowDefine.SHOW_CHANNEL_SENSECOEF, (c, v) => Single.TryParse(v, out c.m_fltTransFactor) },
            { ParamShowDefine.SHOW_CHANNEL_EU, (c, v) => c.SetEngiUnit(v) },
            { ParamShowDefine.SHOW_CHANNEL_UPFREQ, (c, v) => Int32.TryParse(v, out c.m_AmplifierInfo.m_cUpFrequency) },
            { ParamShowDefine.SHOW_CHANNEL_DOWNFREQ, (c, v) => Int32.TryParse(v, out c.m_AmplifierInfo.m_cDnFrequency) },
            { ParamShowDefine.SHOW_CHANNEL_INPUTMODE, (c, v) => Int32.TryParse(v, out c.m_AcquisitionInfo.m_cSignalInputMode) },
            { ParamShowDefine.SHOW_CHANNEL_ANTIFILTER, (c, v) => Int32.TryParse(v, out c.m_AcquisitionInfo.m_nAntiFilter) },
            { ParamShowDefine.SHOW_TRIGGER_USE, (c, v) => c.m_TrigInfo.m_bTrigger = v == "1" },
            { ParamShowDefine.SHOW_TRIGGER_VALUE, (c, v) => Single.TryParse(v, out c.m_TrigInfo.m_fltTriggerLevel) },
            { ParamShowDefine.SHOW_TRIGGER_MODE, (c, v) => Int32.TryParse(v, out c.m_TrigInfo.m_nTriggerPolarity) },
        };

        //通道本身保存的参数值；不是通道保存的参数返回false，由仪器查询
        public bool GetParamValue(int nParamShowID, ref string strValue)
        {
            Func<HardChannel, string> getter;
            if (!s_ParamGetter.TryGetValue(nParamShowID, out getter))
                return false;
            strValue = getter(this);
            return true;
        }

        //设置通道本身保存的参数；不是通道保存的参数返回false
        public bool SetParamValue(int nParamShowID, string strValue)
        {
            Action<HardChannel, string> setter;
            if (!s_ParamSetter.TryGetValue(nParamShowID, out setter))
                return false;
            setter(this, strValue);
            return true;
        }

        //把源通道的指定参数粘贴到本通道，返回粘贴了的参数编号
        public List<int> PasteParam(HardChannel source, List<int> lstParamID)
        {
            List<int> lstPasted = new List<int>();
            foreach (int nParamID in lstParamID)
            {
                string strValue = "";
                if (source.GetParamValue(nParamID, ref strValue) && SetParamValue(nParamID, strValue))
                    lstPasted.Add(nParamID);
            }
            return lstPasted;
        }

        //下发给仪器的通道参数串
        public string ConvertToXML()
        {
            return (string)DownChannel();
        }

        //带控制模块的仪器：机器号按每个控制IP下的机箱数(GetControlMaxCasePerIP)依次编排，得到模块号和模块内的采集组号(均从0开始)
        public static void GetCollectInfo(int nInstrumentType, int nMachineID, ref int nModuleID, ref int nCollectID)
        {
            int nMaxCase = Math.Max(1, IniCfgQuery.GetControlMaxCasePerIP(nInstrumentType));
            nModuleID = nMachineID / nMaxCase;
            nCollectID = nMachineID % nMaxCase;
        }
    }
}
