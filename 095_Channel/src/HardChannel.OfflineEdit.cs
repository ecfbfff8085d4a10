using System.Collections.Generic;

namespace Channel
{
    //离线(数据文件)的通道参数修改：只改通道对象本身，不经过仪器
    public partial class HardChannel
    {
        //修改通道保存的参数：名称(107)、描述(108)以及通道参数表中的参数；bCalcCoief为true时随后重算换算系数
        public bool ModifyParam(int nParamShowID, string strValue, bool bCalcCoief)
        {
            if (strValue == null)
                strValue = "";

            bool bSet = true;
            switch (nParamShowID)
            {
                case ParamShowDefine.SHOW_CHN_NAME: m_cMeaName = strValue; break;
                case ParamShowDefine.SHOW_CHN_DETAIL: m_cDetail = strValue; break;
                default: bSet = SetParamValue(nParamShowID, strValue); break;
            }

            if (bSet && bCalcCoief)
                CalcChannelCoiefs();
            return bSet;
        }

        //通道自身可给出的下拉选择值：工程单位(按换档类型)和换档类型(按测量类型)，其余返回false、列表为空
        public bool GetParamSelectValue(int nParamShowID, out List<string> lstValue)
        {
            switch (nParamShowID)
            {
                case ParamShowDefine.SHOW_CHANNEL_EU:
                    lstValue = IniCfgQuery.GetUnitByMeterage(m_nMeterageType);
                    return true;
                case ParamShowDefine.SHOW_MEASURE_METERAGE:
                    lstValue = IniCfgQuery.GetMeterageByMeasureType(MeasureType);
                    return true;
            }
            lstValue = new List<string>();
            return false;
        }

        //AD值转工程量的系数：物理量 = 电压 / 灵敏度(灵敏度为0时不换算)
        public void CalcChannelCoiefs()
        {
            m_fltADtoEUCoef = VoltageToPhysicsValue(m_fltADtoMVCoef);
        }

        //修改工程单位；积分通道的工程单位即积分单位，积分系数随之更新
        public void ModifyEngiUnit(string strUnit, float fltCapacitorCoief)
        {
            SetEngiUnit(strUnit);
            if (m_AmplifierInfo.m_nIntegralType != 0)
                m_fltIntegralUnitCoief = GetIntegralUnitCoief(strUnit, fltCapacitorCoief);
        }

        //修改积分单位：不积分的通道没有积分单位，不作修改
        public void ModifyIntegralUnit(string strUnit, float fltCapacitorCoief)
        {
            if (m_AmplifierInfo.m_nIntegralType == 0)
                return;
            ModifyEngiUnit(strUnit, fltCapacitorCoief);
        }

        //积分时转到单位值的系数 = 积分电容系数 × 基准单位/所选单位
        //基准单位(选定)：一次积分(速度)为mm/s，二次积分(位移)为μm，即积分单位列表的首项；长度单位不识别时只用电容系数
        private float GetIntegralUnitCoief(string strUnit, float fltCapacitorCoief)
        {
            double dbBase = m_AmplifierInfo.m_nIntegralType == 1 ? 1e-3 : 1e-6;
            double dbUnit = GetLengthInMeter(strUnit);
            if (dbUnit == 0)
                return fltCapacitorCoief;
            return (float)(fltCapacitorCoief * dbBase / dbUnit);
        }

        //单位中的长度量级(米)，如"mm/s"为0.001
        private static double GetLengthInMeter(string strUnit)
        {
            string str = ConvertToChangedUnit(strUnit) ?? "";
            if (str.StartsWith("um")) return 1e-6;
            if (str.StartsWith("mm")) return 1e-3;
            if (str.StartsWith("cm")) return 1e-2;
            if (str.StartsWith("m")) return 1;
            return 0;
        }

        //通道描述存于硬件通道(参数108)：通道只对应一个信号时；拆分为多个子信号或转速切换为扭矩时描述属于各信号
        public static bool IsNeedSetDetailToHardChannel(HardChannel channel)
        {
            if (channel == null)
                return false;
            SignalBaseParam param = channel.m_MeasureInfo as SignalBaseParam;
            if (param == null)
                return true;
            bool bSplitMulti = param.m_ChnParams != null && param.m_ChnParams.Length > 1;
            return !bSplitMulti && !param.m_IsSwitchRenneliaToTorque;
        }
    }
}
