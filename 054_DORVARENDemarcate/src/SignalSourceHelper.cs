/*
 * Wraps the hardware calls reached through DemarcateEnv.Instance.HardWare so that calibration code
 * can select, configure and drive a signal source using typed enums instead of raw integers. Most
 * methods are thin casts around one hardware call. Two pieces of static state are shared:
 * SIGNAL_CHANNEL_COUNT, refreshed by GetSignalSourceType and used to fold a channel ID into a
 * per-chip channel, and m_IsChangeHandleSource, set by SetHandelSignalSource. ChangeVoltageSource
 * always uses the stored count, so GetSignalSourceType must run first on devices whose count
 * differs from 16.
 */
using System;
using ParamCommonControl;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定信号源处理Helper
    /// </summary>
    public sealed class SignalSourceHelper
    {
        /// <summary>
        /// Channels per signal chip. It starts at 16 and is overwritten each time
        /// GetSignalSourceType reads the hardware. It is the divisor in ChangeVoltageSource and the
        /// fallback divisor in ChangeStrainSource.
        /// </summary>
        static public int SIGNAL_CHANNEL_COUNT = 16;

        /// <summary>
        /// 信号源辅助类
        /// </summary>
        static public ParamCommonControl.SignalSourceHelper m_ChnSignalHelper = new ParamCommonControl.SignalSourceHelper();

        /// <summary>
        /// 获取外标信号源的串口号、波特率
        /// </summary>
        ///<param name="signalType">signalType: SignalSourceType枚举常量</param>
        public static bool GetSignalPortAndBoundRate(SignalSourceType signalType, out int comPort, out int boundRate)
        {
            // The enum is passed as its integer value, and the hardware call's boolean result is
            // returned unchanged.
            return DemarcateEnv.Instance.HardWare.GetSignalPortAndBoundRate((int)signalType, out comPort, out boundRate);
        }

        /// <summary>
        /// 设置当前外标信号源的串口号、波特率
        /// </summary>
        public static int SetSignalPortAndBoundRate(
            SignalSourceType signalType,		// 外标信号源类型
            int comPort,						// 串口号
            int boundRate)						// 波特率
        {
            return DemarcateEnv.Instance.HardWare.SetSignalPortAndBoundRate((int)signalType, comPort, boundRate);
        }

        /// <summary>
        /// 选定当前外标信号源
        /// </summary>
        public static bool SelectSignalSouceType(SignalSourceType signalType)
        {
            return DemarcateEnv.Instance.HardWare.SelectSinalSouceType((int)signalType);
        }
        /// <summary>
        /// 获取当前采集仪的信号源类型
        /// </summary>
        /// <returns>SignalSourceType枚举常量</returns>
        public static SignalSourceType GetSignalSourceType()
        {
            try
            {
                // The channel count is read first. If reading the source type then throws,
                // SIGNAL_CHANNEL_COUNT has still been updated even though the caller gets the
                // fallback value.
                SIGNAL_CHANNEL_COUNT = DemarcateEnv.Instance.HardWare.GetSignalChannelNumber();

                return (SignalSourceType)DemarcateEnv.Instance.HardWare.GetSignalSourceType();
            }
            catch (Exception)
            {
                // Any exception from the hardware is swallowed and reported as -1 cast to
                // SignalSourceType.
                return ((SignalSourceType)(-1));
            }
        }

        /// <summary>
        /// 检测当前采集仪是否支持6位半复用表
        /// </summary>
        public static bool IsMultimeterUsed()
        {
            return DemarcateEnv.Instance.HardWare.IsUseMultimeter();
        }


        /// <summary>
        /// 更改Agilent信号源的参数
        ///对于需要读取6位半复用表这种情况，如果读数出错，不对外抛出异常，而是返回 false
        /// </summary>
        /// <returns>配置结果</returns>
        public static AglientConfigResult ChangeAgilentSource(AgilentWaveType waveType, float frequence, float voltage, float delta, out float multimeterValue)
        {
            AglientConfigResult ret = (AglientConfigResult)DemarcateEnv.Instance.HardWare.SendAgilentSignalSourceVoltage((int)waveType, frequence, voltage, delta, out multimeterValue);

            // The hardware reading is scaled by 1000 before it reaches the caller, so 0.0125
            // becomes 12.5. The configuration result is returned as-is.
            multimeterValue = multimeterValue * 1000;

            return ret;
        }

        /// <summary>
        /// 更改应变信号源的配置，本方法能够输出任意PC100/400的信号
        /// </summary>
        /// <param name="machineId">采集仪器ID</param>
        /// <param name="channelId">通道ID</param>
        /// <param name="bridgeType">半桥，全桥</param>
        /// <param name="strainValue">信号应变值</param>
        /// <returns>配置结果</returns>
        public static bool ChangeStrainSource(int machineId, int channelId, StrainSourceBridgeType bridgeType, int strainValue)
        {
            int nSignalChannelCount = 0;

            int chnInChip = 0;
            
            // The global channel ID is folded into a channel on its chip. The per-machine count is
            // used when the hardware reports one, otherwise SIGNAL_CHANNEL_COUNT. For example,
            // channel 37 with 16 channels per chip becomes 5.
            if (DemarcateEnv.Instance.HardWare.GetStrainSignalChnNumber(machineId, out nSignalChannelCount))
            {
                chnInChip = channelId % nSignalChannelCount;
            }
            else
            {
                chnInChip = channelId % SIGNAL_CHANNEL_COUNT;
            }
            
            int val = DemarcateEnv.Instance.HardWare.SendStrainSignalSourceValue(machineId, chnInChip, (int)StrainSourceMeasureType.Strain, (int)bridgeType, strainValue);
            // Only a hardware result of exactly 1 counts as success; any other code returns false.
            if (val != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 更改电压信号源的配置，本方法能够输出任意PC100/400的信号
        /// </summary>
        /// <param name="machineId">采集仪器ID</param>
        /// <param name="channelId">通道ID</param>
        /// <param name="voltageType">电压档位</param>
        /// <param name="strainValue">信号电压值</param>
        /// <returns>配置结果</returns>
        public static bool ChangeVoltageSource(int machineId, int channelId, VoltageSourceType voltageType, int strainValue)
        {
            // No per-machine count is queried here; the stored SIGNAL_CHANNEL_COUNT is always the
            // divisor, so channel 20 with the default 16 maps to 4.
            int chnInChip = channelId % SIGNAL_CHANNEL_COUNT;

            // This uses the same hardware send as strain, with the measure type set to Voltage and
            // the voltage range passed in the slot where strain passes the bridge type.
            int val = DemarcateEnv.Instance.HardWare.SendStrainSignalSourceValue(machineId, chnInChip, (int)StrainSourceMeasureType.Voltage, (int)voltageType, strainValue);
            if (val != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置信号源是否由手动控制
        /// </summary>
        /// <param name="IsHandle">0,自动 1 手动</param>
        public static void SetHandelSignalSource(int IsHandle)
        {
            // When the requested mode equals the current one, the hardware is not touched and only
            // the flag is cleared.
            if (IsSignalSourceHandler() != IsHandle) //如果之前和设置的值不相同
            {
                m_IsChangeHandleSource = true;//说明修改了采集模式
                // Sampling is stopped before the mode is switched and restarted afterwards, so the
                // switch happens while sampling is halted.
                DemarcateEnv.Instance.SysMainController.StopSample(false);
                DemarcateEnv.Instance.HardWare.SetSignalSourceHandle(IsHandle);
                DemarcateEnv.Instance.SysMainController.ScopSample();
            }
            else
            {
                m_IsChangeHandleSource = false;
            }
        }
        /// <summary>
        /// 显示目前设备采集信号源模式
        /// </summary>
        /// <returns>0 自动 1 手动</returns>
        public static int IsSignalSourceHandler()
        {
            int nRes = 0;
            DemarcateEnv.Instance.HardWare.IsSignalSourceHandle(out nRes);
            return nRes;
        }

        //只用来返回是否改变手动自动信号源
        public static bool m_IsChangeHandleSource = false; 
    }
}
