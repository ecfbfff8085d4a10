/*
 * Event data for sending a calibrator parameter to an acquisition channel: it carries the
 * parameter object, the target channel, and a Cancel flag. A handler can set Cancel to true to
 * stop the send.
 */
using System;
using Channel;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 将校准器参数下发至采集器，撤销或者预案修复采集器的处理情况 
    /// </summary>
    public sealed class ParameterDownloadingEventArgs : EventArgs
    {
        ADemarcateDeviceParameter m_parameter;
        HardChannel m_Channel;
        /// <summary>
        /// Cancel starts as false, so the send goes ahead unless a handler sets it.
        /// </summary>
        bool m_Cancel;
        #region 属性
        /// <summary>
        /// 将校准器参数下发至采集器，撤销或者预案修复采集器的处理情况 （如果设置为TRUE) 发送中断
        /// </summary>
        public bool Cancel
        {
            get { return this.m_Cancel; }
            set { this.m_Cancel = value; }
        }
        /// <summary>
        /// 校准器的参数对象
        /// </summary>
        public ADemarcateDeviceParameter Parameter
        {
            get { return this.m_parameter; }
            set { this.m_parameter = value; }
        }
        /// <summary>
        /// 通道对象
        /// </summary>
        public HardChannel Channel
        {
            get { return this.m_Channel; }
            set { this.m_Channel = value; }
        }
        #endregion
    }
}
