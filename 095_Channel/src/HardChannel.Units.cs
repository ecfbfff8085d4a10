using System;

namespace Channel
{
    public partial class BaseChannel
    {
        public float m_fltFullVoltage;          //满度电压
        public float m_fltADtoMVCoef = 1;       //AD值转mV的系数
        public float m_fltADtoEUCoef = 1;       //AD值转工程量的系数
        public int m_nADBase;
        public float m_fltVoltageBase;
        public int m_nAvgDataCount;             //平均点数
        public string m_cSetup = "";            //测量位置
        public string m_cSort = "";             //测量分量
        public float m_fltIntegralUnitCoief = 1;    //积分时转到单位值的系数
        public float m_fltCurrentBaseValue = 240;   //电流基准值
        public float m_fltAForceArm = 1;        //应变通道的力臂(作为温度换算的冷端系数)
        public bool m_bResample;                //是否重采样
        public byte m_OrderUpLimit = 32;        //最大谐次
        public byte m_CycCount = 16;            //周期数
        public int m_Color;                     //通道颜色，0为使用自动生成的颜色
        public int m_TeamID;                    //通道所在的采样队列(同组内按采样频率分队)
        public float m_fltHardSampleFreq;       //通道单独的硬件采样频率，0为使用所在组的采样频率
        protected string m_strEngiUnit = "";    //工程单位
        protected string m_strElecUnit = "mV";  //电压单位
    }

    public partial class HardChannel
    {
        /// <summary>
        /// 常用的通道参数编号(与ParamShowDefine一致)
        /// </summary>
        public enum HARD_CH_TYPE
        {
            ENUM_CH_SENSOR_TYPE = ParamShowDefine.SHOW_CHANNEL_MEASURETYPE,
            ENUM_CH_RANGE = ParamShowDefine.SHOW_CHANNEL_FULLVALUE,
            ENUM_CH_SENSIBILITY = ParamShowDefine.SHOW_CHANNEL_SENSECOEF,
            ENUM_CH_RANGE_UNIT = ParamShowDefine.SHOW_CHANNEL_EU,
            ENUM_CH_OUT_TYPE = ParamShowDefine.SHOW_CHANNEL_INPUTMODE,
        }

        public static class ChannelParameterIds
        {
            /// <summary>
            /// 应变通道的参数编号(与ParamShowDefine一致)
            /// </summary>
            public enum ChannelParameterId
            {
                ShowScope = ParamShowDefine.SHOW_CHANNEL_FULLVALUE,
                UpperFrequence = ParamShowDefine.SHOW_CHANNEL_UPFREQ,
                AntiFilter = ParamShowDefine.SHOW_CHANNEL_ANTIFILTER,
                BridgeType = ParamShowDefine.SHOW_STRAIN_BRIDGETYPE,
                StrainGuage = ParamShowDefine.SHOW_STRAIN_GAUGE,
                Lead = ParamShowDefine.SHOW_STRAIN_LEAD,
                Coffie = ParamShowDefine.SHOW_STRAIN_SENSECOEF,
                BridgeVoltage = ParamShowDefine.SHOW_STRAIN_BRIDGEVOLTAGE,
            }
        }

        //放大器通道类型
        public int ChannelType
        {
            get { return m_AmplifierInfo.m_nAmpChannelType; }
            set { m_AmplifierInfo.m_nAmpChannelType = value; }
        }

        public int m_cSignalInputMode
        {
            get { return m_AcquisitionInfo.m_cSignalInputMode; }
            set { m_AcquisitionInfo.m_cSignalInputMode = value; }
        }

        public bool IsExtraRotateChn() { return IsStyle(CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE); }
        public bool IsDHCOutDataChn() { return IsMeasure(MEASURE_TYPE.MEASUER_TYPE_DHCOUT); }

        //频率通道作为转速通道使用
        public bool IsExtraSpeedAsChn()
        {
            return IsExtraSignalSource() && IsMeasure(MEASURE_TYPE.MEASURE_TYPE_ROTATE_SPEED);
        }

        //有桥压的通道：应变类
        public bool IsExistBridgeVoltage()
        {
            return IsStrainMeter() || m_MeasureInfo is StrainParam;
        }

        //单位显示为电压单位：不使用灵敏度换算时
        public bool IsUnitShowElc()
        {
            return m_fltTransFactor == 0;
        }

        #region 单位
        public string GetUnit() { return CovertToCorrectUnit(m_strEngiUnit); }
        public string GetFactUnit() { return GetUnit(); }
        public void SetEngiUnit(string strUnit) { m_strEngiUnit = ConvertToChangedUnit(strUnit); }

        public string GetElecUnit(bool bCorrect = true)
        {
            return bCorrect ? CovertToCorrectUnit(m_strElecUnit) : m_strElecUnit;
        }

        public void SetMeterageType(int nMeterageType) { m_nMeterageType = nMeterageType; }

        public static string CovertUnit(string strUnit) { return CovertToCorrectUnit(strUnit); }
        #endregion

        #region 电压与物理量：物理量 = 电压 / 灵敏度
        public float VoltageToPhysicsValue(float fltVoltage)
        {
            return m_fltTransFactor == 0 ? fltVoltage : fltVoltage / m_fltTransFactor;
        }

        public float PhysicsValueToVoltageValue(float fltValue)
        {
            return m_fltTransFactor == 0 ? fltValue : fltValue * m_fltTransFactor;
        }
        #endregion

        #region 补偿通道
        public void SetRepairChannelGroupID(int nGroupID) { m_nRepairChannelGroupID = nGroupID; }
        public void SetRepairChannelID(int nChannelID) { m_nRepairChannelID = nChannelID; }

        public void ResetRepairChn()
        {
            m_strRepairMachineIP = "";
            m_nRepairChannelGroupID = -1;
            m_nRepairChannelID = -1;
            m_nRepairCellID = -1;
        }
        #endregion
    }
}
