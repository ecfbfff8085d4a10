/*
 * Forwards PFI output-data calls to the hardware controller and caches two XML-loaded objects, the
 * channel group and the selected-parameter list. SetStatus keeps that cache in step. When PFI
 * output is disabled or the hardware does not report success, both objects are reset; otherwise
 * GetPFIOutDataChannelsInfo reloads them. m_HardWareCtrl must be assigned before any forwarding
 * method is called.
 */
using System.Collections.Generic;
namespace LorveRa
{
    public class PFICore : Common.IPFIControl, Common.I29BaseControl
    {
        /// <summary>
        /// Set from outside this class; every hardware call goes through it.
        /// </summary>
        public Common.IHardWareCtrl m_HardWareCtrl;
        private Channel.GroupChannel28000 m_GroupChannel28000 = new Channel.GroupChannel28000();
        private Channel.GroupParamList28000 m_ChannelParamList28000 = new Channel.GroupParamList28000();//暂时的临时实例

        #region PFI接口实现
        public Channel.GroupChannel28000 GetGroupChannel()
        {
            // Returns the cached instance. SetStatus and GetPFIOutDataChannelsInfo reset or reload
            // this same object rather than replacing it.
            return m_GroupChannel28000;
        }

        public Channel.GroupParamList28000 GetChannelParamList()
        {
            return m_ChannelParamList28000;
        }

        public bool IsUse()
        {
            return false;
        }
        public bool IsLink()
        {
            return false;
        }

        public bool GetStatus(out string strServerIP, out int nPort)
        {
            int nStatus;
            m_HardWareCtrl.GetPFIOutDataSourceStatus(out nStatus, out strServerIP, out nPort);
            // Only a status of 1 counts as in use. The server address and port are passed through
            // as the hardware reports them.
            return (nStatus == 1);
        }

        public bool SetStatus(bool bUse, string strServerIP, int nPort)
        {
            int result;
            // The bool is sent as 1 or 0, and a result of 1 means success.
            m_HardWareCtrl.SetPFIOutDataSourceStatus((bUse == true ? 1 : 0), strServerIP, nPort, out result);
            // Disabling, or an enable that fails, clears both caches. A successful enable
            // refreshes them from the hardware.
            if (bUse == false || result != 1)
            {
                m_GroupChannel28000.Reset();
                m_ChannelParamList28000.Reset();
            }
            else
            {
                GetPFIOutDataChannelsInfo();
            }
            return (result == 1);
        }
        public List<Channel.Channel_Key_Value> TestInintVltAndResist()
        {
            return new List<Channel.Channel_Key_Value>();
        }
        public bool ModifyParam(List<Channel.Channel_Key> channels, int paramID, string paramValue)
        {

            return false;
        }

        public void GetPFIOutDataChannelsInfo()
        {
            string strChannelsXML;
            m_HardWareCtrl.GetPFIOutDataChannelsInfo(out strChannelsXML);
            // A null or empty XML string resets the cache instead of loading it. Each of the two
            // sources is handled independently.
            if (string.IsNullOrEmpty(strChannelsXML))
            {
                m_GroupChannel28000.Reset();
            }
            else
            {
                m_GroupChannel28000.Load(strChannelsXML);
            }

            string strSelectXML;
            m_HardWareCtrl.GetPFIOutDataSelectedList(out strSelectXML);
            if (string.IsNullOrEmpty(strSelectXML))
            {
                m_ChannelParamList28000.Reset();
            }
            else
            {
                m_ChannelParamList28000.Load(strSelectXML);
            }
        }
        /// <summary>
        /// 获取PFI选中的声道
        /// </summary>
        /// <param name="strSelectedListXML"></param>
        public void GetPFIOutDataSelectedList(out string strSelectedListXML)
        {
            // Returns the raw XML without updating m_ChannelParamList28000.
            m_HardWareCtrl.GetPFIOutDataSelectedList(out strSelectedListXML);
            return;
        }
        /// <summary>
        /// 设置PFI关联项
        /// </summary>
        /// <param name="showParamID"></param>
        /// <param name="strParamValue"></param>
        /// <param name="nChnCount"></param>
        /// <param name="strChnIDList"></param>
        /// <param name="result"></param>
        /// <param name="strChannelInfoXML"></param>
        public void SetPFIOutDataChannelParam(int showParamID, string strParamValue, int nChnCount, string strChnIDList, out int result, out string strChannelInfoXML)
        {
            // Forwards the call unchanged, and the cached channel objects are not reloaded
            // afterwards.
            m_HardWareCtrl.SetPFIOutDataChannelParam(showParamID, strParamValue, nChnCount, strChnIDList, out result, out strChannelInfoXML);
            return;
        }

        public void CheckNIBindPFIIsCorrect(out int returnValue)
        {
            m_HardWareCtrl.CheckNIBindPFIIsCorrect(out returnValue);
        }

        public void GetInitialVolAndRes(out string strXML)
        {
            m_HardWareCtrl.GetInitialVolAndRes(out strXML);
            return;
        }

        public void PFIAmpBalance(out int returnValue)
        {
            returnValue = 0;
            m_HardWareCtrl.PFIAmpBalance(out returnValue);
        }

        public void PFIConstCurrentRegulate(out int returnValue)
        {
            returnValue = 0;
            m_HardWareCtrl.PFIConstCurrentRegulate(out returnValue);
        }

        #endregion

    }
}
