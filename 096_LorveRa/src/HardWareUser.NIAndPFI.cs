/*
 * Implements the acquisition, DC, PFI/NI and clock parts of HardWareUser by forwarding each call
 * to m_HardWareControl and converting what comes back. Most methods pass their arguments straight
 * through and turn the control's int result code into a bool by checking for exactly 1, so any
 * other code counts as failure. Structured data crosses the boundary as XML or delimited strings,
 * converted with Channel_Key_Value or parsed here. Calls that change output-source settings reload
 * the source layout afterwards, either through LoadOutDataSourceInfo(false) or through
 * PFILoadOutDataSourceInfo, which wraps its reload in FireParamPreChange and FireParamChanged.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;

using Channel;
using Common;
using Algorithm;
using AxDHHardWareLib;
using System.Windows.Forms;

#endregion

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        #region 采集状态

        // 获取采集状态索引
        public string GetSampleStatusIndex()
        {
            string sampleStatus = "";
            int returnValue = 0;
            // The result code is discarded, so the caller gets only the status string the control
            // wrote, with no sign of whether the query succeeded.
            m_HardWareControl.GetSampleStatusIndex(out sampleStatus, out returnValue);

            return sampleStatus;
        }
        // 更改采集状态
        public void ChangeSampleStatus(string strSampleStatus)
        {
            int returnValue = 0;
            // This call, HandleTrig, DownLoadMTSParam and ModifySampleStatusList all drop the
            // control's result code, so the caller cannot tell whether the hardware accepted the
            // request.
            m_HardWareControl.ChangeSampleStatus(strSampleStatus, out returnValue);
        }
        // 强制停止并保存 在线分析中使用
        public void HandleTrig()
        {
            int returnValue = 0;
            m_HardWareControl.HandleTrig(out returnValue);
        }
        // MTS下载采集参数
        public void DownLoadMTSParam(string MTSInfo)
        {
            int returnValue = 0;
            m_HardWareControl.DownLoadMTSParam(MTSInfo, out returnValue);
        }
        // 修改采集状态列表
        public void ModifySampleStatusList(string strSampleStatusList)
        {
            int returnValue = 0;
            m_HardWareControl.ModifySampleStatusList(strSampleStatusList, out returnValue);
        }
        // 获取传感器连接状态
        public bool GetSensorLinkStatus(out List<Channel_Key_Value> lstChnKey)
        {
            int returnValue = 0;
            string szXML = null;
            m_HardWareControl.GetSensorLinkStatus(out szXML, out returnValue);
            // The XML is converted whatever the result code is, so lstChnKey is filled even when
            // the method then returns false.
            Channel_Key_Value.ConvertXMLToString(szXML, out lstChnKey);

            // Only a result code of exactly 1 counts as a linked sensor report; 0 or any other
            // code returns false.
            return returnValue == 1;
        }
        // 写DC通道DA值(控制力值高低)
        public bool WritePWMChnDutyValue(int groupID, string ip, int channelID, float fltValue)
        {
            int returnValue = 0;
            // The fourth argument is always 0 here; only group, address, channel and value come
            // from the caller.
            m_HardWareControl.WritePWMChnDutyValue(groupID, ip, channelID, 0, fltValue, out returnValue);
            return returnValue == 1;
        }
        // 获取DC通道DA值
        public bool GetPWMChnDutyValue(int groupID, string ip, int channelID, out float fltValue)
        {
            int returnValue = 0;
            fltValue = 0.0f;
            return returnValue == 1;
        }
        // 读取IO值
        public bool GetCurIOValue(int groupID, string ip, int channelID, out int iovalue)
        {
            int returnValue = 0;
            iovalue = 0;
            // The same 0 is passed in the fourth position as in the duty write; iovalue holds
            // whatever the control reports, and the bool only reflects the result code.
            m_HardWareControl.GetDIOCurrentStatus(groupID, ip, channelID, 0, out iovalue, out returnValue);
            return returnValue == 1;
        }
        // 设置外触发保持时间(针对等效相机)
        public void ChangeExtTrigKeepTime(int keepTime)
        {
            int returnValue = 0;
            m_HardWareControl.ChangeExtTrigKeepTime(keepTime, out returnValue);
        }
        // 设置是否支持自定义振幅
        public bool IsSupportAmpA(int groupID, string ip, int channelID)
        {
            int returnValue = 0;
            // The channel sits between two fixed zero arguments of IsSupportCustomA, so custom
            // amplitude is asked for one channel only.
            m_HardWareControl.IsSupportCustomA(groupID, ip, 0, channelID, 0, out returnValue);

            return returnValue == 1;
        }

        // 判断是否支持回块功能
        public bool IsSupportMultiRebackData()
        {
            int returnValue = 0;
            m_HardWareControl.IsSupportMultiRebackData(out returnValue);

            return returnValue == 1;
        }

        // 是否允许回块
        public void ChangeMultiRebackDataStatus(bool bRebackData)
        {
            // The control takes an int flag, so true maps to 1 and false to 0;
            // ChangeHighStoreRuleStatus below maps the same way.
            int nRebackData = bRebackData ? 1 : 0;
            m_HardWareControl.SetMultiRebackDataStatus(nRebackData);
        }

        // 判断是否支持CAN发送
        public bool IsSupportCANSendData(int groupID, string ip)
        {
            int returnValue = 0;

            m_HardWareControl.IsSupportCANSendData(groupID, ip, out returnValue);

            return returnValue == 1;
        }

        // 判断高速存储规则是否有效
        public bool IsHighStoreRuleValid()
        {
            int returnValue = 0;

            // Validity comes from the control's IsHighStoreExcuteRule query; a result code of 1
            // means the rule applies.
            m_HardWareControl.IsHighStoreExcuteRule(out returnValue);

            return returnValue == 1;
        }
        // 是否允许高速存储规则
        public void ChangeHighStoreRuleStatus(bool bUseRule)
        {
            int nbUseRule = bUseRule ? 1 : 0;

            m_HardWareControl.ChangeHighStoreRuleStatus(nbUseRule);
        }
        #endregion

        #region NI/PFI仪器控制
        /// <summary>
        /// 获取NI控制器
        /// </summary>
        /// <returns></returns>
        public INIControl GetNIControl()
        {
            // Both getters return the stored core fields, so every call hands out the same
            // instance and none is created here.
            return m_NICore;
        }
        /// <summary>
        /// 获取PFI控制器
        /// </summary>
        /// <returns></returns>
        public IPFIControl GetPFIControl()
        {
            return m_PFICore;
        }

        #region 外输出
        /// <summary>
        /// 设置PFI外输出源状态
        /// </summary>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="serverPort"></param>
        /// <param name="returnValue"></param>
        public void SetPFIOutDataSourceStatus(int bUseOutDataSource, string strServerIP, int serverPort, out int returnValue)
        {
            returnValue = 0;
            // The out parameters start at defaults only because C# requires out values to be
            // assigned; the control's call overwrites them.
            m_HardWareControl.SetPFIOutDataSourceStatus(bUseOutDataSource, strServerIP, serverPort, out returnValue);
            // The reload runs after the control call so it reads the source state the hardware has
            // just applied; returnValue is not checked first, so it also runs when the set fails.
            LoadOutDataSourceInfo(false);
        }
        /// <summary>
        /// 获取PFI外输出源状态
        /// </summary>
        /// <param name="bUseOutDataSource"></param>
        /// <param name="strServerIP"></param>
        /// <param name="serverPort"></param>
        public void GetPFIOutDataSourceStatus(out int bUseOutDataSource, out string strServerIP, out int serverPort)
        {
            bUseOutDataSource = 0;
            strServerIP = "";
            serverPort = 0;
            // Values start as 0, empty and 0 to satisfy the out rules; the control's output
            // replaces them.
            m_HardWareControl.GetPFIOutDataSourceStatus(out bUseOutDataSource, out strServerIP, out serverPort);
        }
        /// <summary>
        /// 获取PFI外输出通道信息
        /// </summary>
        /// <param name="strChannelInfoXML"></param>
        public void GetPFIOutDataChannelsInfo(out string strChannelInfoXML)
        {
            strChannelInfoXML = "";
            m_HardWareControl.GetPFIOutDataChannelsInfo(out strChannelInfoXML);
        }
        /// <summary>
        /// 获取输出源选择列表
        /// </summary>
        /// <param name="strSelectedListXML"></param>
        public void GetPFIOutDataSelectedList(out string strSelectedListXML)
        {
            strSelectedListXML = "";
            m_HardWareControl.GetPFIOutDataSelectedList(out strSelectedListXML);
        }
        /// <summary>
        /// 设置通道参数
        /// </summary>
        /// <param name="showParamID"></param>
        /// <param name="strParamValue"></param>
        /// <param name="nChnCount"></param>
        /// <param name="strChnIDList"></param>
        /// <param name="result"></param>
        /// <param name="strChannelInfoXML"></param>
        public void SetPFIOutDataChannelParam(int showParamID, string strParamValue, int nChnCount, string strChnIDList, out int result, out string strChannelInfoXML)
        {
            result = 0;
            strChannelInfoXML = "";
            m_HardWareControl.SetPFIOutDataChannelParam(showParamID, strParamValue, nChnCount, strChnIDList, out result, out strChannelInfoXML);
            // Unlike the other setters, a PFI channel change reloads through
            // PFILoadOutDataSourceInfo; its true or false result is not passed to the caller.
            PFILoadOutDataSourceInfo();
        }
        /// <summary>
        /// 加载PFI外输出源信息
        /// </summary>
        private bool PFILoadOutDataSourceInfo()
        {
            string szChnGroup;
            // 查询外输出源通道组
            m_HardWareControl.GetOutDataSourceGroupChannel(out szChnGroup);

            XmlNode xmlNodeChannelGroup = null;
            try
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // An empty or malformed string makes LoadXml throw; the catch turns that into a
                // null node, so no exception reaches the caller.
                xmlDoc.LoadXml(szChnGroup);
                // The path only matches a root element named GroupChannelManage; any other root
                // also yields null.
                xmlNodeChannelGroup = xmlDoc.SelectSingleNode("GroupChannelManage");
            }
            catch (Exception)
            {
                xmlNodeChannelGroup = null;
            }

            bool bChange = false;
            // With a null node nothing is loaded, no change events fire and the method returns
            // false.
            if (xmlNodeChannelGroup != null)
            {
                // The pre-change event fires before the group manager is touched, so listeners see
                // the old parameters first.
                FireParamPreChange();
                m_OnlineGroupChannelManage.LoadOutDataSourceNode(xmlNodeChannelGroup);

                // 分解通道
                List<ChannelGroup> lstChnGroup = m_OnlineGroupChannelManage.GetAllOutDataSourceChnGroup();

                int nOut = 0;
                // The flag loop visits each out-data-source group once in list order; an empty
                // list creates nothing. For 3 groups it handles indices 0, 1 and 2, then stops
                // when nOut reaches 3.
                bool bAdd = (nOut < lstChnGroup.Count);
                while (bAdd)
                {
                    m_OnLineAnalysisTime.CreateChnAssicateSignal(lstChnGroup[nOut]);
                    nOut ++;
                    bAdd = (nOut < lstChnGroup.Count);
                }

                // 重新配置OnLine分析
                GetNIAndPFIParam();
                // NI and PFI parameters are re-read only after all signals exist, and
                // FireParamChanged comes last, so listeners see the finished configuration.
                FireParamChanged();
                bChange = true;
            }

            return bChange;
        }
        #endregion
        #region 其他
        /// <summary>
        /// 检查NI绑定的PFI是否匹配
        /// </summary>
        /// <param name="returnValue"></param>
        public void CheckNIBindPFIIsCorrect(out int returnValue)
        {
            returnValue = 0;
            m_HardWareControl.CheckNIBindPFIIsCorrect(out returnValue);
        }
        /// <summary>
        /// 获取初始化电压和电阻
        /// </summary>
        /// <param name="strXML"></param>
        public void GetInitialVolAndRes(out string strXML)
        {
            strXML = "";
            m_HardWareControl.GetInitialVolAndRes(out strXML);
        }
        #endregion
        #region NIControl
        /// <summary>
        /// 设置外输出通道参数
        /// </summary>
        /// <param name="strChannelInfoXML"></param>
        public void SetNIOutDataChannelParam(string strChannelInfoXML)
        {
            m_HardWareControl.SetNIOutDataChannelParam(strChannelInfoXML);
            LoadOutDataSourceInfo(false);
        }
        /// <summary>
        /// 获取外输出源信息
        /// </summary>
        /// <param name="strChannelInfoXML"></param>
        public void GetNIOutDataChannelParam(out string strChannelInfoXML)
        {
            strChannelInfoXML = "";
            m_HardWareControl.GetNIOutDataChannelParam(out strChannelInfoXML);
        }
        #endregion
        #region PFIControl
        /// <summary>
        /// PFI幅值平衡操作
        /// </summary>
        /// <param name="returnValue"></param>
        public void PFIAmpBalance(out int returnValue)
        {
            // The balance result goes straight to the caller, and the reload then runs whatever
            // the result; PFIConstCurrentRegulate below does the same.
            m_HardWareControl.PFIAmpBalance(out returnValue);
            LoadOutDataSourceInfo(false);
        }
        /// <summary>
        /// PFI恒流速调节操作
        /// </summary>
        /// <param name="returnValue"></param>
        public void PFIConstCurrentRegulate(out int returnValue)
        {
            m_HardWareControl.PFIConstCurrentRegulate(out returnValue);
            LoadOutDataSourceInfo(false);
        }
        #endregion
        #endregion
        #region 获取时钟状态

        /// <summary>
        /// MAC卡GPS状态获取
        /// </summary>
        /// <param name="bGet"></param>       获取状态标识
        /// <param name="count"></param>      卫星个数
        /// <param name="bReady"></param>     收星状态标识
        /// <param name="b5953Get"></param>     5953获取状态标识
        /// <param name="n5953count"></param>   5953卫星个数
        /// <param name="b5953Ready"></param>   5953收星状态标识
        /// <returns></returns>
        public bool GetGPSClockStatus(out bool bGet, out int count, out bool bReady, out bool b5953Get, out int n5953count, out bool b5953Ready)
        {
            // Every output starts at false or 0, so a reply in the wrong shape returns false with
            // these defaults.
            bGet = false;
            count = 0;
            bReady = false;
            b5953Get = false;
            n5953count = 0;
            b5953Ready = false;

            string szGPSStatus = null;
            m_HardWareControl.GetGPSClockStatus(out szGPSStatus);
 
            // The reply must split into exactly two ';' parts, the MAC card first and the 5953
            // second, each holding exactly three ','-separated fields: get flag, satellite count
            // and ready flag.
            string[] mabandwgwinfo = szGPSStatus.Split(';');
            if (mabandwgwinfo != null && mabandwgwinfo.Length == 2)
            {
                string[] parts = mabandwgwinfo[0].Split(',');
                string[] parts1 = mabandwgwinfo[1].Split(',');
                if (parts != null && parts.Length == 3 && parts1 != null && parts1.Length == 3)
                {
                    int iRead = 0;
                    // A flag is set only when its field parses as exactly 1; text such as "2" or
                    // "x" leaves it false. iRead is reused for all four flags.
                    if (int.TryParse(parts[0], out iRead))
                    {
                        bGet = (iRead == 1);
                    }
                    // A count that fails to parse is set to 0 by TryParse.
                    int.TryParse(parts[1], out count);
                    if (int.TryParse(parts[2], out iRead))
                    {
                        bReady = (iRead == 1);
                    }

                    if (int.TryParse(parts1[0], out iRead))
                    {
                        b5953Get = (iRead == 1);
                    }
                    int.TryParse(parts1[1], out n5953count);
                    if (int.TryParse(parts1[2], out iRead))
                    {
                        b5953Ready = (iRead == 1);
                    }

                    // True means only that the shape matched, not that each field parsed. For
                    // "1,8,1;0,0,0" the outputs are get true, 8 satellites and ready true for the
                    // MAC card, and false, 0 and false for 5953.
                    return true;
                }
            }
            return false;
        }

        #endregion
        #region 修改MacSerialNo
        /// <summary>
        /// 获取所有MAC的SN
        /// </summary>
        /// <returns></returns>
        public List<Channel_Key_Value> GetAllMacSerialNo()
        {
            List<Channel_Key_Value> lstKey = new List<Channel_Key_Value>();
            string szXML;
            m_HardWareControl.GetAllMacSerialNo(out szXML);
            // The empty list created above is replaced, because the converter assigns its own list
            // through the out parameter.
            Channel_Key_Value.ConvertXMLToString(szXML, out lstKey);

            return lstKey;
        }
        /// <summary>
        /// 修改所有MAC的SN
        /// </summary>
        /// <param name="lstKey"></param>
        /// <returns></returns>
        public bool ChangeAllMacSerialNo(List<Channel_Key_Value> lstKey)
        {
            // The whole list goes to the control as one XML string, so every MAC serial number is
            // written in a single call.
            string szXML = Channel_Key_Value.ConvertListToXML(lstKey);
            int nRes;
            m_HardWareControl.ChangeAllMacSerialNo(szXML, out nRes);

            // Success is reported only when the control returns 1.
            return (nRes == 1);
        }

        // 是否收到重启Mac数据
        public bool IsReceiveMacReconnect()
        {
            int nReturnReconnect;
            m_HardWareControl.IsReceiveMacReconnect(out nReturnReconnect);

            // A reply of 1 means a MAC reconnect was received; any other value returns false.
            return (nReturnReconnect == 1);
        }
        #endregion
    }
}
