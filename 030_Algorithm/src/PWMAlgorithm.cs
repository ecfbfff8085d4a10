/*
 * Sets up an algorithm that owns PWM output signals. LinkSourceSignal first removes existing
 * algorithms, then creates a PWM signal tied to the data operator, sets its real-time flag and
 * serial, and fills in its attributes from the channel. During sampling, PrepareSample runs the
 * base preparation and then, when online only, binds each PWM signal to the analog and pulse
 * signals from the online query plus the write IO. StopSample undoes the binding before the base
 * stop, reversing that order.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using Channel;

namespace Algorithm
{
    public class PWMAlgorithm : DHHardwareAlgorithm
    {
        public PWMAlgorithm()
        {
            // Only the PWM signal type is registered, so CreateSignal returns null for other
            // types.
            m_AlgorithmType = DHConstants.ALG_PWM_Out;
            m_ExistSignalTypes.Add(SIGNAL_TYPE.SIGNAL_TYPE_PWM);
        }

         /// <summary>
        /// 虚函数：实现一个空的SIGNAL（如果是MULTI_SIGNAL算法则先创建一个MULTI_SIGNAL）
        /// </summary>
        /// <param name="_type">空的SIGNAL类型</param>
        /// <returns>空的SIGNAL</returns>
        public override Signal CreateSignal(int _type)
        {
            Signal _signal = null;
            switch (_type)
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_PWM:
                    _signal = CreatePWMSignal();
                    break;
                default:
                    break;
            }
            return _signal;
        }
        /// <summary>
        /// 创建时域Signal
        /// </summary>
        protected PWMSignal CreatePWMSignal()
        {
            PWMSignal signal = new PWMSignal();
            this.InitSignal(signal);
            // The data operator is attached before the signal joins the destination list.
            signal.SetDataOperator(this.m_DataOperator);
            this.AddDesSignal(signal);
            return signal;//返回创建的Signal
        }
        public PWMSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            //删除所有ALG
            DelAlgorithm();
            // Instrument and interface types are taken from the group after the old algorithms are
            // deleted.
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();

            PWMSignal pwmSignalBase = CreatePWMSignal();
            pwmSignalBase.GetAttri().m_IsRealTime = m_IsOnLineStatus;
            // Online links keep the hardware serial; offline links get a new GUID each time.
            if (m_IsOnLineStatus)
                pwmSignalBase.SetSerialNumber(strSerialNumber);
            else
                pwmSignalBase.SetSerialNumber(Guid.NewGuid().ToString());
            pwmSignalBase.UpdateSignalAttri(channel, groupchannel, false);
            return pwmSignalBase;
        }
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // Base preparation runs first, so sample state exists before the PWM signals are
            // bound.
            base.PrepareSample(sampleinfo);
            RegisterIOSourceSignal(sampleinfo.m_WriteIO);
        }
        public override void StopSample()
        {
            // Bindings are removed before the base stop, the reverse of PrepareSample.
            UnRegisterIOSourceSignal();
            base.StopSample();
        }

        private void RegisterIOSourceSignal(IWriteIO writeIO)
        {
            //只有在线才创建
            if (!m_IsOnLineStatus)
                return;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                PWMSignal pwmSignalBase = DesSignals[i] as PWMSignal;
                if (pwmSignalBase != null)
                {
                    // A fresh result list is built for each PWM signal, so the query runs once per
                    // signal.
                    List<Signal> sourceSignals = new List<Signal>();
                    List<int> signalTypeList = new List<int>() { DHConstants.TYPE_Analog, DHConstants.TYPE_Plus };
                    m_OnlineSignalQuery.FindSignal(signalTypeList, ref sourceSignals, true, false);//model
                    // The found analog and pulse signals and the write IO are handed to the PWM
                    // signal, which is then prepared for sampling.
                    pwmSignalBase.SetBindSignal(sourceSignals, writeIO);//同Algindex对应绑定
                    pwmSignalBase.PrepareSample();
                }
            }
        }
        private void UnRegisterIOSourceSignal()
        {
            //只有在线才创建
            if (!m_IsOnLineStatus)
                return;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                PWMSignal pwmSignalBase = DesSignals[i] as PWMSignal;
                if (pwmSignalBase != null)
                {
                    // Every PWM signal in the destination list is unbound; other signal types are
                    // skipped.
                    pwmSignalBase.RemoveBindSignal();
                }
            }
        }
    }
}
