/*
 * Exposes the NI external-scan settings by delegating to an injected IHardWareCtrl on data source
 * 0, and keeps a local HardwareSampleInfo that mirrors the hardware's channel parameter XML.
 * SetStatus forwards the settings and, on success, refreshes the local info through
 * GetNIOutDataChannelParam. SetNIOutDataChannelParam pushes the local info back as XML.
 * m_HardWareCtrl must be assigned before any method that uses it is called.
 */
using System.Runtime.CompilerServices;
using Channel;
using Common;
using ObdeVio;

namespace LorveRa
{
    /// <summary>
    /// 允许NI数据采集核心类
    /// </summary>
    public class NICore : INIControl, I29BaseControl
    {
        public IHardWareCtrl m_HardWareCtrl;
        /// <summary>
        /// GetHardwareSampleInfo returns this same instance, so a caller can edit it and then call
        /// SetNIOutDataChannelParam to send the edits to the hardware.
        /// </summary>
        private HardwareSampleInfo m_HardwareSampleInfo = new HardwareSampleInfo();

        /// <summary>
        /// 获取NI外扫参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HardwareSampleInfo GetHardwareSampleInfo()
        {
            return m_HardwareSampleInfo;
        }

        /// <summary>
        /// 判断NI外扫功能是否可用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUse()
        {
            // Returns false regardless of the hardware state.
            return false;
        }

        /// <summary>
        /// 判断NI外扫功能是否已经连接
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsLink()
        {
            return false;
        }

        /// <summary>
        /// 获取NI外扫参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetStatus(out string strServerIP, out int nPort)
        {
            // Reads data source 0; the returned flag is the source's in-use state.
            m_HardWareCtrl.GetOutDataSource(0, out bool flag, out strServerIP, out nPort);
            return flag;
        }

        /// <summary>
        /// 设置NI外扫参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetStatus(bool bUse, string strServerIP, int nPort)
        {
            bool bRet = false;

            bRet = m_HardWareCtrl.SetOutDataSource(0, bUse, strServerIP, nPort);
            if (bRet)
            {
                // A refresh happens only after a successful set, so the local info is not changed
                // when the hardware rejects the settings.
                GetNIOutDataChannelParam();
            }
            return bRet;
        }

        /// <summary>
        /// 获取NI外扫的参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetNIOutDataChannelParam()
        {
            m_HardWareCtrl.GetNIOutDataChannelParam(out string strXml);
            // Null or empty XML clears the local info instead of loading it, so stale channel
            // settings do not survive.
            if (string.IsNullOrEmpty(strXml))
            {
                m_HardwareSampleInfo.Reset();
            }
            else
            {
                m_HardwareSampleInfo.Load(strXml);
            }
        }

        /// <summary>
        /// 设置NI外扫参数给相应的DLL模块,推荐使用该方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNIOutDataChannelParam()
        {
            string strXml = m_HardwareSampleInfo.GetParamXML();
            m_HardWareCtrl.SetNIOutDataChannelParam(strXml);
        }
    }
}
