/*
 * Forwards hardware queries and commands to m_HardWareControl, turning its integer flags into
 * bools and channel lists into XML strings, and builds the list of display parameters for a
 * channel. GetShowParamList reads the base parameter list for an instrument, interface and measure
 * type from the control as XML and caches non-empty results in m_lstShowParamBuffer.
 * IsShowParamList keeps a second cache in m_lstParamShowStatus on top of it. CreateShowParamList
 * starts from a copy of the base list, removes one entry and inserts or appends fixed IDs
 * depending on channel and hardware state. GetEIDShowParamInfo and GetCopyShowParamInfo then
 * append their own extra items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Channel;
using Common;
using System.Windows.Forms;

namespace LorveRa
{
    /// <summary>
    /// 用户使用硬件接口
    /// </summary>
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        /// <summary>
        /// Maps true to 1 and false to 0 for the control, and returns true without reading any
        /// status back.
        /// </summary>
        public bool SetGPSSync(bool bUseSync)
        {
            bool bRet = true;
            int nIsUseSync = 0;
            if (bUseSync)
            {
                nIsUseSync = 1;
            }

            m_HardWareControl.SetUseGPSSynch(nIsUseSync);
            return bRet;
        }

        /// <summary>
        /// This and the next four methods pass straight through to the control; returnValue is
        /// whatever the control writes.
        /// </summary>
        public void IsSignalSourceHandle(out int returnValue)
        {
            m_HardWareControl.IsSignalSourceHandle(out returnValue);
        }

        public void IsSignalSourceStart(out int returnValue)
        {
            m_HardWareControl.IsSignalSourceStart(out returnValue);
        }

        public void SetSignalSourceHandle(int bHandle)
        {
            m_HardWareControl.SetSignalSourceHandle(bHandle);
        }

        public void StartSignalSource()
        {
            m_HardWareControl.StartSignalSource();
        }

        public void StopSignalSource()
        {
            m_HardWareControl.StopSignalSource();
        }

        public bool IsUseGrouping()
        {
            int nIsUseTeam;
            // Any nonzero team flag counts as grouping in use.
            m_HardWareControl.GetUseTeam(out nIsUseTeam);
            return nIsUseTeam != 0;
        }

        public bool IsAllowEndHandTrig()
        {
            float fltFeq = 1000;
            // The control's maximum continuous sample frequency is read into fltFeq, and the
            // online group channel manager decides from it whether the hand trigger may be ended.
            m_HardWareControl.GetMaxContinueSampleFeq(out fltFeq);
            return m_OnlineGroupChannelManage.IsAllowEndHandTrig(fltFeq);
        }
        /// <summary>
        /// 是否存在外部控制判断（硬件是否支持）
        /// </summary>
        /// <returns></returns>
        public bool IsExistExtraTrigInstant()
        {
            int nExist;
            // Any nonzero value from the control counts as present.
            m_HardWareControl.IsExistExtraTrigSignal(out nExist);
            return nExist != 0;
        }

        /// <summary>
        /// 软件是否支持软件外部控制实时判断功能
        /// </summary>
        /// <returns></returns>
        public bool IsSupportSoftExtraTrigInstant()
        {
            int nValue;
            // Only exactly 1 counts as supported, unlike the nonzero checks around it; a value of
            // 2 gives false.
            m_HardWareControl.IsSupportSoftExtraTrigInstant(out nValue);
            return nValue == 1;
        }

        /// <summary>
        /// 是否存在外部控制判断（硬件是否支持）
        /// </summary>
        /// <returns></returns>
        public bool IsExistExtraTrig()
        {
            int nExist;
            // Any nonzero value counts as present.
            m_HardWareControl.IsExistExtraTrig(out nExist);
            return nExist != 0;
        }


        /// <summary>
        /// 是否存在硬件控制
        /// </summary>
        /// <returns></returns>
        public bool IsExistHardTrig()
        {
            int nExist;
            m_HardWareControl.IsExistHardTrig(out nExist);
            // Only exactly 1 counts as present, so a value of 2 from the control gives false here.
            if (1 == nExist)
            {
                return true;
            }
            return false;
        }

        public bool IsExistContinueSample()
        {
            int nExist;
            m_HardWareControl.IsExistContinueSampleMode(out nExist);
            // Only 0 means absent; any other value gives true.
            if (0 == nExist)
            {
                return false;
            }
            return true;
        }

        public bool SingleResistanceTest(Channel_Key channelinfo, out int nStatus, out float fltValue)
        {
            // The single channel is wrapped in a one-element list so it can go through the same
            // list-to-XML conversion that SetupHardWare uses.
            List<Channel_Key> lst = new List<Channel_Key>();
            lst.Add(channelinfo);
            string strChn = Channel_Key.ConvertToXML(lst);
            nStatus = 0;
            fltValue = 0;
            int nSave;
            m_HardWareControl.SingleResistanceTest(strChn, out nStatus, out fltValue, out nSave);
            // The returned bool reflects only nSave; nStatus and fltValue carry the measurement
            // whatever it is.
            return nSave == 1;
        }


        /// <summary>
        /// 所有通道电阻测试
        /// </summary>
        public bool AllChannelResistanceTest(out List<Channel_Key_Value> lstValue)
        {
            int nSave;
            string strChnValue;
            // The control returns all channel readings as one XML string, which is parsed into
            // lstValue; true only when nSave is exactly 1.
            m_HardWareControl.AllChannelResistanceTest(out strChnValue, out nSave);
            Channel_Key_Value.ConvertXMLToString(strChnValue, out lstValue);
            return nSave == 1;
        }

        /// <summary>
        /// Mac自动测试
        /// </summary>
        /// <returns></returns>
        public bool MacAutoCheck(out List<Channel_Key_Value> lstValue)
        {
            int nSave;
            string strChnValue;
            // This list is replaced by the one produced by ConvertXMLToString below.
            lstValue = new List<Channel_Key_Value>();
            m_HardWareControl.MacAutoCheck(out strChnValue, out nSave);
            Channel_Key_Value.ConvertXMLToString(strChnValue, out lstValue);
            return nSave == 1;
        }



        public bool SetupHardWare(List<Channel_Key> lstkey)
        {
            // An empty list counts as success without sending anything to the control.
            if (lstkey.Count == 0) return true;
            string strChn = Channel_Key.ConvertToXML(lstkey);
            int nSaveFail = 0;
            m_HardWareControl.SendChannelParamCode(strChn, out nSaveFail);
            // A zero nSaveFail gives false; any other value gives true.
            if (nSaveFail == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Cached lookup keyed on the three type values; on a miss the control is asked and a
        /// non-empty answer is stored for later calls.
        /// </summary>
        public List<ShowParamInfo> GetShowParamList(int nInstrumentType, int nInterfaceType, int nMeasureType)
        {
            List<ShowParamInfo> lstParam = new List<ShowParamInfo>();
            for (int i = 0; i < m_lstShowParamBuffer.Count; ++i)
            {
                if (m_lstShowParamBuffer[i].nInstrumentType == nInstrumentType
                    && m_lstShowParamBuffer[i].nMeasureType == nMeasureType
                    && m_lstShowParamBuffer[i].nInterfaceType == nInterfaceType)
                {
                    // A matching cache entry with a null or empty list is removed and the search
                    // stops, so the code below fetches the list from the control again.
                    if (m_lstShowParamBuffer[i].lstparam == null || m_lstShowParamBuffer[i].lstparam.Count == 0)
                    {
                        m_lstShowParamBuffer.RemoveAt(i);
                        break;
                    }
                    // Callers get a new list holding the cached items, so adding to or removing
                    // from it leaves the cache entry's list unchanged.
                    lstParam.AddRange(m_lstShowParamBuffer[i].lstparam);
                    return lstParam;
                }
            }

            List<ShowParamInfo> lstInfo;
            string strXML;
            m_HardWareControl.GetShowParamInfo(nInstrumentType, nInterfaceType, nMeasureType, out strXML);
            ShowParamInfo.ConvertXMLToC(strXML, out lstInfo);
            // Empty results are not cached, so each later call with the same three values asks the
            // control again.
            if (lstInfo.Count != 0)
            {
                SHOW_PARAM_BUFFER stBuff = new SHOW_PARAM_BUFFER();
                stBuff.nInstrumentType = nInstrumentType;
                stBuff.nInterfaceType = nInterfaceType;
                stBuff.nMeasureType = nMeasureType;
                stBuff.lstparam = lstInfo;
                m_lstShowParamBuffer.Add(stBuff);
            }

            // A new list is returned here as well, so CreateShowParamList can edit its result
            // without touching the list just stored.
            lstParam.AddRange(lstInfo);

            return lstParam;
        }


        public List<ShowParamInfo> GetEIDShowParamInfo(HardChannel channel)
        {
            // Starts from the base list with all five strain items forced on for strain meters,
            // then appends the items below in order.
            List<ShowParamInfo> lstInfo = CreateShowParamList(channel, true);

            ShowParamInfo item;
            string name = null;
            // ParamShowDefine decides whether ID 90 (as a list parameter) and ID 159 apply to this
            // channel; each is added only when it returns true.
            if (ParamShowDefine.CreateShowParamInfo(channel, lstInfo, 90, (int)ParamShowDefine.Param_Type.ListParam, out item))
            {
                lstInfo.Add(item);
            }
            if (ParamShowDefine.CreateShowParamInfo(channel, lstInfo, 159, 0, out item))
            {
                lstInfo.Add(item);
            }
            // ID 138 is added only when coefficients are shown, while ID 139 is also added for
            // strain meters, so a strain meter without coefficients gets 139 alone.
            if (channel.IsShowCoief())
            {
                item = new ShowParamInfo();
                item.ShowParamID = 138;
                IniCfgQuery.GetParamName(item.ShowParamID, out name);
                item.ShowParamName = name;
                item.ShowType = (int)ParamShowDefine.Param_Type.ListParam;
                lstInfo.Add(item);
            }
            if (channel.IsShowCoief() || channel.IsStrainMeter())
            {
                item = new ShowParamInfo();
                item.ShowParamID = 139;
                IniCfgQuery.GetParamName(item.ShowParamID, out name);
                item.ShowParamName = name;
                item.ShowType = (int)ParamShowDefine.Param_Type.ListParam;
                lstInfo.Add(item);
            }
            return lstInfo;
        }

        public List<ShowParamInfo> GetCopyShowParamInfo(HardChannel channel)
        {
            // Uses the strain subset from StrainParam instead of all five strain items.
            List<ShowParamInfo> lstInfo = CreateShowParamList(channel, false);

            if (channel.IsShowCoief())
            {
                ShowParamInfo item = new ShowParamInfo();
                item.ShowParamID = 140;
                string name;
                // The item's name is localized text chosen by the coefficient type; 0, 1 and 2 map
                // to three texts and any other value leaves the name empty.
                switch (channel.m_nUseCoiefType)
                {
                    case 0: name = ObdeVio.MultiLanguage.GetText(7287); break;
                    case 1: name = ObdeVio.MultiLanguage.GetText(7288); break;
                    case 2: name = ObdeVio.MultiLanguage.GetText(7289); break;
                    default: name = ""; break;
                }
                item.ShowParamName = name;
                item.ShowType = (int)ParamShowDefine.Param_Type.ListParam;
                lstInfo.Add(item);
            }
            return lstInfo;
        }

        private List<ShowParamInfo> CreateShowParamList(HardChannel channel, bool bAllStrainParam)
        {
            // This is a copy from GetShowParamList, so the removals and inserts below do not alter
            // the cached list.
            List<ShowParamInfo> lstInfo = GetShowParamList(channel.m_nInstrumentType, channel.m_nInterfaceType, channel.MeasureType);
            ShowParamInfo stRmove = null;
            // Only the first TEXT_TYPE_REBACKLOST_END item is found; removal waits until after the
            // loop because changing a list during foreach throws.
            foreach (ShowParamInfo item in lstInfo)
            {
                if (item.ShowParamID == TEXT_TYPE_REBACKLOST_END)
                {
                    stRmove = item;
                    break;
                }
            }
            if (stRmove != null) lstInfo.Remove(stRmove);

            //增加系统通道量程挡位
            string name = null;
            ShowParamInfo stInfo = new ShowParamInfo();
            stInfo.ShowParamID = 7;
            IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
            stInfo.ShowParamName = name;
            // Inserted at index 1, or at index 0 when lstInfo is empty.
            int nInsertIndex = Math.Min(1, lstInfo.Count);
            lstInfo.Insert(nInsertIndex, stInfo);

            stInfo = new ShowParamInfo();
            stInfo.ShowParamID = 80;
            IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
            stInfo.ShowParamName = name;
            // Also inserted at the same index, so ID 80 ends up before ID 7. For example, [A, B] becomes
            // [A, 80, 7, B].
            lstInfo.Insert(nInsertIndex, stInfo);

            // The multi-frequency status item goes at the end, after the two inserted items.
            if (IsSupportChnMultiFreq())
            {
                stInfo = new ShowParamInfo();
                stInfo.ShowParamID = TEXT_TYPE_TEMP_JUFU_CONTROL_STATUS_INFO;
                IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                stInfo.ShowParamName = name;
                lstInfo.Add(stInfo);
            }


            if (channel.IsStrainMeter())
            {
                // The meterage type, bridge type and custom bridge voltage flag select which
                // strain items StrainParam allows.
                int nMeasureType = channel.m_nMeterageType;
                int nBridgeType = channel.GetBridgeType();

                List<int> lstParamShowID = null;
                // With bAllStrainParam all five strain IDs are used; otherwise only those
                // StrainParam returns.
                if (bAllStrainParam)
                {
                    lstParamShowID = new List<int>();
                    lstParamShowID.Add(TEXT_TYPE_COMMON_CHN);
                    lstParamShowID.Add(TEXT_TYPE_UPDATE_GROUPCHANNEL);
                    lstParamShowID.Add(TEXT_TYPE_SAMPLEFREQ_LIST);
                    lstParamShowID.Add(TEXT_TYPE_SERVER_LINKCUT);
                    lstParamShowID.Add(TEXT_TYPE_UPDATE_CHANNEL);
                }
                else
                {
                    lstParamShowID = StrainParam.GetDisplayParam(nMeasureType, nBridgeType, channel.m_AmplifierInfo.m_bCustomBridgeVol);
                }

                // The appended order is fixed by the order of these checks, not by the order of
                // IDs in lstParamShowID.
                if (lstParamShowID.Contains(TEXT_TYPE_COMMON_CHN))
                {
                    stInfo = new ShowParamInfo();
                    stInfo.ShowParamID = TEXT_TYPE_COMMON_CHN;
                    IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                    stInfo.ShowParamName = name;
                    lstInfo.Add(stInfo);
                }
                if (lstParamShowID.Contains(TEXT_TYPE_UPDATE_GROUPCHANNEL))
                {
                    stInfo = new ShowParamInfo();
                    stInfo.ShowParamID = TEXT_TYPE_UPDATE_GROUPCHANNEL;
                    IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                    stInfo.ShowParamName = name;
                    lstInfo.Add(stInfo);
                }
                if (lstParamShowID.Contains(TEXT_TYPE_SAMPLEFREQ_LIST))
                {
                    stInfo = new ShowParamInfo();
                    stInfo.ShowParamID = TEXT_TYPE_SAMPLEFREQ_LIST;
                    IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                    stInfo.ShowParamName = name;
                    lstInfo.Add(stInfo);
                }
                if (lstParamShowID.Contains(TEXT_TYPE_SERVER_LINKCUT))
                {
                    stInfo = new ShowParamInfo();
                    stInfo.ShowParamID = TEXT_TYPE_SERVER_LINKCUT;
                    IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                    stInfo.ShowParamName = name;
                    lstInfo.Add(stInfo);
                }
                if (lstParamShowID.Contains(TEXT_TYPE_UPDATE_CHANNEL))
                {
                    stInfo = new ShowParamInfo();
                    stInfo.ShowParamID = TEXT_TYPE_UPDATE_CHANNEL;
                    IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                    stInfo.ShowParamName = name;
                    lstInfo.Add(stInfo);
                }


            }


            // These two items are appended for every channel, after any strain items.
            stInfo = new ShowParamInfo();
            stInfo.ShowParamID = TEXT_TYPE_REBACKDATA;
            IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
            stInfo.ShowParamName = name;
            lstInfo.Add(stInfo);


            stInfo = new ShowParamInfo();
            stInfo.ShowParamID = TEXT_TYPE_SENDDATA_END;
            IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
            stInfo.ShowParamName = name;
            lstInfo.Add(stInfo);

            //增加电极分组
            if (Channel.EIDAssManage.m_bSupportSort)
            {
                // IDs 219 and 220 are appended together, only when the static m_bSupportSort flag
                // on EIDAssManage is set.
                stInfo = new ShowParamInfo();
                stInfo.ShowParamID = 219;
                IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                stInfo.ShowParamName = name;
                lstInfo.Add(stInfo);


                stInfo = new ShowParamInfo();
                stInfo.ShowParamID = 220;
                IniCfgQuery.GetParamName(stInfo.ShowParamID, out name);
                stInfo.ShowParamName = name;
                lstInfo.Add(stInfo);
            }

            return lstInfo;
        }

        /// <summary>
        /// 是否显示某一个参数
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <param name="nInterfaceType"></param>
        /// <param name="nMeasureType"></param>
        /// <param name="nShowParamID"></param>
        /// <returns></returns>
        public bool IsShowParamList(int nInstrumentType, int nInterfaceType, int nMeasureType, int nShowParamID)
        {

            // Answers are cached per instrument, interface, measure type and parameter ID; a
            // stored answer is returned without consulting GetShowParamList again.
            for (int i = 0; i < m_lstParamShowStatus.Count; ++i)
            {
                if (m_lstParamShowStatus[i].nInstrumentType == nInstrumentType
                    && m_lstParamShowStatus[i].nMeasureType == nMeasureType
                    && m_lstParamShowStatus[i].nShowParamID == nShowParamID
                    && m_lstParamShowStatus[i].nInterfaceType == nInterfaceType)
                {

                    return m_lstParamShowStatus[i].bShow;
                }
            }
            // On a miss, the parameter counts as shown only if its ID is in the base list for the
            // three types; the extra items added by CreateShowParamList are not considered.
            List<ShowParamInfo> lstInfo = GetShowParamList(nInstrumentType, nInterfaceType, nMeasureType);
            bool bShow = false;
            for (int i = 0; i < lstInfo.Count; ++i)
            {
                if (nShowParamID == lstInfo[i].ShowParamID)
                {
                    bShow = true;
                    break;
                }
            }

            // Negative answers are stored as well, so a repeated query for an absent ID also skips
            // the list scan.
            PARAM_SHOW_STATUS stShow = new PARAM_SHOW_STATUS();
            stShow.bShow = bShow;
            stShow.nInstrumentType = nInstrumentType;
            stShow.nMeasureType = nMeasureType;
            stShow.nShowParamID = nShowParamID;
            stShow.nInterfaceType = nInterfaceType;

            m_lstParamShowStatus.Add(stShow);
            return bShow;
        }


        public void ShowTip(string strTip)
        {
            // With no subscribers the tip is dropped.
            if (ToolTipChange == null)
            {
                return;
            }
            // Every tip is raised with ID 0 and the given text.
            ToolTipChange.Invoke(this, new HardWareMessageArgs { m_nID = 0, m_strText = strTip });
        }

    }
}
