/*
 * Pushes channel configuration changes to the hardware control object and then brings the
 * in-memory channel and signal state back in line with it. Each setter turns its list into an XML
 * string and passes it to an m_HardWareControl call, which reports a length or result code through
 * an out parameter. Most setters return early when IsNeedDeal() is false. Changes to channel
 * parameters are wrapped in FireParamPreChange/FireParamChanged so that listeners see one change.
 * Zero values are read back either as a packed binary buffer or as XML, and are copied into the
 * visible analog channels.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Common;
using Algorithm;
using Channel;
using AxDHHardWareLib;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, IMTS, IWriteIO
    {
        #region "PreSampleAndSampleThread--开始采样和进入采样状态之前的准备线程相关变量"

        // 在采样状态下重新采样
        public event EventHandler<ReconnectEventArgs> EventStartSample;
        // 开始采样线程结束
        public event EventHandler<StopSampleEventArgs> EventEndSample;
        // 接收数据线程开始重连
        public event EventHandler<ReconnectEventArgs> EventRecSampleSample;

        // 返回零点和平衡请求是否成功，并且一次返回采样结束，回买数据为空
        public event EventHandler<System.EventArgs> EventRebackEnd;
        // 返回采样丢失的数据
        public event EventHandler<System.EventArgs> EventRebackLostDataEnd;
        // 返回触发时间
        public event EventHandler<TrigSampleEndEventArgs> EventTrigEnd;

        public event EventHandler<System.EventArgs> EventAllBanace;
        // 单个通道或设备请求成功
        public event EventHandler<BalanceEventArgs> EventSingleBalance;
        // 清平衡请求成功
        public event EventHandler<System.EventArgs> EventClearZero;

        public event EventHandler<SampleFreqEventArgs> EventSampleFreqChange;

        public event EventHandler<System.EventArgs> NewMacLink;

        public event EventHandler<SetIPEventArgs> SetLocalIP;

        #endregion

        #region "成员变量取值设置函数"
        /// <summary>
        /// Returns the cached field and does not query the hardware.
        /// </summary>
        public DateTime GetLastReceiveDataTime()
        {
            return m_LastReceiveDateTime;
        }

        /// <summary>
        /// Passes the call on to m_OnlineSensor, like IsAllMacReceiveData below.
        /// </summary>
        public Int64 GetReceiveCount()
        {
            return m_OnlineSensor.GetReceiveCount();
        }

        public bool IsAllMacReceiveData()
        {
            return m_OnlineSensor.IsAllMacReceiveData();
        }

        #endregion

        #region "设置端口号和波特率"


        /// <summary>
        /// Returns false when IsNeedDeal() fails or when the hardware reports iRet == 0, and true
        /// otherwise.
        /// </summary>
        public bool SetPortAndBoundrate(List<Channel_Key_Value> portBoundrates)
        {
            #region String 版本

            string strXml = Channel_Key_Value.ConvertListToXML(portBoundrates);
            int iRet;
            m_HardWareControl.SetPortAndBoundRateEx(strXml, out iRet);
            if (!IsNeedDeal())
                return false;

            // The signals are rebuilt and hardware-style channels are refreshed from EID before
            // iRet is checked. Local state is therefore updated whenever IsNeedDeal passes, even
            // if the call then returns false.
            CreateAllSignal();
            List<Channel_Key> chnsNeedGetAbnormalAttribute = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle((int)(CHANNEL_STYLE_MAIN)emMainChannelStyle.CHANNEL_STYLE_MAIN_HARDWARE);
            UpdateChnInfoFromEID(chnsNeedGetAbnormalAttribute);
            if (0 == iRet)
                return false;

            return true;

            #endregion
        }

        #endregion

        #region "设置模拟源参数"

        /// <summary>
        /// The out len is not inspected, so this always returns true once the parameters are sent.
        /// </summary>
        public bool SetDemoWaveParam(List<DemoWaveParam> lstDemo)
        {
            #region "更新参数"

            //更新参数
            WaveParamManage waveManage = new WaveParamManage();
            waveManage.m_lstDemoWaveParam = lstDemo;
            string strXml = waveManage.GetWaveParamXML();
            Int32 len;
            m_HardWareControl.SetDemoWaveParam(strXml, out len);

            #endregion

            #region "重新构建采样前内存"

            // The order is: leave pre-sample, announce the coming change, rebuild channels and
            // signals, announce link and parameter changes, then re-enter pre-sample. Memory is
            // rebuilt only while out of the pre-sample state.
            LeavePrePareSample();

            FireParamPreChange();

            // The count is taken before GetAllGroupChannelInfo so a change in channel count can be
            // detected. For example, 16 channels before and 24 after leads to a full
            // CreateAllSignal, while 16 and 16 leads only to UpdateAllSignal.
            Int32 nChnCount = m_OnlineGroupChannelManage.GetAllChannel().Count;

            //通道改变
            GetAllGroupChannelInfo();

            if (nChnCount != m_OnlineGroupChannelManage.GetAllChannel().Count)
            {
                m_OnLineAnalysisTime.CreateAllSignal(m_OnlineGroupChannelManage);
            }
            else
            {
                m_OnLineAnalysisTime.UpdateAllSignal(m_OnlineGroupChannelManage);
            }

            FireMacLinkChange();
            FireParamChanged();

            EnterPrePareSample();

            #endregion

            return true;
        }

        #endregion

        #region "刷新TEDS传感器相关信息"

        /// <summary>
        /// Returns false if IsNeedDeal fails or if the hardware reports len == 0. Otherwise it
        /// updates the channel parameters and then pushes EID info from the channels.
        /// </summary>
        public bool RefreshTEDSChn(List<Channel_Key> lstChn)
        {
            if (!IsNeedDeal())
                return false;

            //刷新TEDS
            string strXml = Channel_Key.ConvertToXML(lstChn);
            Int32 len;
            m_HardWareControl.RefreshTedsSensorInfo(strXml, out len);

            if (0 == len)
                return false;

            UpdateChnParam(lstChn);
            UpdateEIDInfoFromChn(lstChn);
          
            return true;
        }

        /// <summary>
        /// Keys that do not resolve to an online channel are skipped silently, and the loop is
        /// wrapped in a single pre-change/changed pair.
        /// </summary>
        protected void UpdateChnParam(List<Channel_Key> lstChn)
        {
          
            FireParamPreChange();
            
            //修改设备参数， 更新内存
            for (Int32 i = 0; i < lstChn.Count; i++)
            {
                if (m_OnlineGroupChannelManage.GetChannel(lstChn[i], out ChannelGroup ownGroup, out HardChannel chn) == false)
                    continue;
                UpdateChn(true, chn, ownGroup);
            }

            FireParamChanged();
        }

        #endregion

        #region "刷新eid"
        public bool RefreshEIDChn(List<Channel_Key> lstChn)
        {
            if (!IsNeedDeal())
                return false;


            string strXml = Channel_Key.ConvertToXML(lstChn);

            // Keeps references to the channels that had an EID before the refresh. After
            // UpdateChn, m_strEID is read again on these same objects to find the channels whose
            // EID was removed.
            List<HardChannel> lstChnWithEid = new List<HardChannel>();
            for (int i = 0; i < lstChn.Count; i++)
            {
                if (m_OnlineGroupChannelManage.GetChannel(lstChn[i], out ChannelGroup ownGroup, out HardChannel chn) == false)
                    continue;
                if (!string.IsNullOrEmpty(chn.m_strEID))
                    lstChnWithEid.Add(chn);

            }
            int len;
            m_HardWareControl.RefreshEIDChn(strXml, out len);


            
            // If the hardware reports len == 0, nothing has changed yet: no events fire and no
            // channels are updated.
            if (0 == len)
                return false;

            FireParamPreChange();

            #region "修改设备参数， 更新内存"
            for (int i = 0; i < lstChn.Count; i++)
            {
                if (m_OnlineGroupChannelManage.GetChannel(lstChn[i], out ChannelGroup ownGroup, out HardChannel chn) == false)
                    continue;
                UpdateChn(true, chn, ownGroup);
            }

            for (int i = 0; i < lstChnWithEid.Count; i++)
            {
                var chn = lstChnWithEid[i];
                // Channels that still have an EID after the update are left alone. Only those that
                // lost their EID get the three parameters reset to an empty string. For example, a
                // channel with a non-empty EID before the refresh and an empty EID after it gets
                // all three ModifyParam calls.
                if (false == string.IsNullOrEmpty(chn.m_strEID))
                    continue;

                Channel_Key key = new Channel_Key(chn);

                ModifyParam(key, TEXT_TYPE_SENDDATA_END, "", false, true, false);
                ModifyParam(key, 219, "", false, true, false);
                ModifyParam(key, 220, "", false, true, false);
            }
            #endregion

            // Runs for the full requested list and still inside the pre-change/changed bracket, so
            // listeners see the EID-derived info together with the parameter updates.
            UpdateChnInfoFromEID(lstChn);

            FireParamChanged();
            return true;
        }
        #endregion        

        #region "修改EID"

        /// <summary>
        /// The hardware's out len is not checked; after IsNeedDeal passes, the result is always
        /// true. Only keys that resolve to an online channel are added to lstChn and passed to
        /// UpdateEIDInfoFromChn, which runs after FireParamChanged.
        /// </summary>
        public bool ChangeChnEID(List<Channel_Key_Value> lstEid)
        {
            if (!IsNeedDeal())
                return false;


            string strXml = Channel_Key_Value.ConvertListToXML(lstEid);
            int len;
            m_HardWareControl.ChangeChnEIDInfo(strXml, out len);

            FireParamPreChange();

            List<Channel_Key> lstChn = new List<Channel_Key>();
            for (int i = 0; i < lstEid.Count; i++)
            {
                if (m_OnlineGroupChannelManage.GetChannel(lstEid[i], out ChannelGroup ownGroup, out HardChannel chn) == false)
                    continue;

                UpdateChn(true, chn, ownGroup);

                lstChn.Add(lstEid[i]);
            }
            FireParamChanged();
            UpdateEIDInfoFromChn(lstChn);
            return true;

        }

        #endregion

        #region "清正负零点"

        /// <summary>
        /// Has no IsNeedDeal guard and refreshes all signals whatever the outcome. It reports
        /// success only when len is exactly 1, and DownZeroData follows the same pattern.
        /// </summary>
        public bool DownBalanceData(List<Channel_Key_Value> lstBalanceData)
        {
            string strXml = Channel_Key_Value.ConvertListToXML(lstBalanceData);
            int len;
            m_HardWareControl.DownBalanceData(strXml, out len);
            UpdateAllSignal();
            return (1 == len);
        }

        public bool DownZeroData(List<Channel_Key_Value> lstZeroData)
        {
            string strXml = Channel_Key_Value.ConvertListToXML(lstZeroData);
            int len;
            m_HardWareControl.DownZeroData(strXml, out len);
            UpdateAllSignal();
            return (1 == len);
        }
        #endregion

        #region "修改小组ID"

        /// <summary>
        /// A null list is ignored. Otherwise the team info flag is cleared before GetMapTeamID is
        /// called, and then all signals are updated.
        /// </summary>
        public void ChangeMapTeamID(List<MapTeam> mapTeamID)
        {
            if (mapTeamID == null)
                return;

            string strXml = MapTeam.ConvertToXML(mapTeamID);
            int len;
            m_HardWareControl.ChangeTeamInfo(strXml, out len);

            //更新小组
            this.m_bGetTeamInfo = false;
            GetMapTeamID();
            UpdateAllSignal();

            return;
        }
        #endregion

        #region "获取通道零点值"
        /// <summary>
        /// Returns the zero-value keys read from the hardware, either from the shared binary buffer
        /// or from XML depending on m_bUseBinary. It returns an empty list when nothing is read.
        /// </summary>
        public List<Channel_Key> GetAllChannelZeroValue()
        {
            List<Channel_Key> lstChn = new List<Channel_Key>();

            #region "更新通道零点值"
            if (true == m_bUseBinary)
            {
                // 首先获取结构体的大小.
                Int32 cbsize = Marshal.SizeOf(typeof(Channel_Key));
                //获取二进制队列.
                Int32 iLen = 0;
                m_HardWareControl.GetAllChannelZeroValueEx(m_BinaryPoint.ToInt32(), out iLen);
                // The byte length is divided by the marshalled size to get the number of entries,
                // and integer division drops any leftover bytes. For example, iLen 100 with cbsize
                // 24 gives 4 entries.
                Int32 count = iLen / cbsize;
                for (int i = 0; i < count; i++)
                {
                    // Each entry is unmarshalled from the buffer at offset i * cbsize.
                    Channel_Key val = (Channel_Key)Marshal.PtrToStructure(m_BinaryPoint + i * cbsize, typeof(Channel_Key));
                    lstChn.Add(val);
                }
            }
            else
            {
                string strXml = "";
                m_HardWareControl.GetAllChannelZeroValue(out strXml);
                if (string.IsNullOrEmpty(strXml))
                    return lstChn;
                Channel_Key.ConvertXMLToC(strXml, out lstChn);
            }

            #endregion

            // When nothing is read back, the analog channels are left untouched.
            if (lstChn.Count == 0)
                return lstChn;

            List<HardChannel> lstChnAnalog = m_OnlineGroupChannelManage.GetShowAnalogChannels();

            //将零点值更新到参数里
            if (lstChnAnalog == null || lstChnAnalog.Count == 0)
                return lstChn;

            // For each visible analog channel, the first key that IsTheSameChannel matches
            // supplies m_fltCoief1 as the new zero value. Channels with no matching key keep their
            // previous m_fltZeroValue.
            foreach (var chn in lstChnAnalog)
            {
                Channel_Key key = null;
                foreach (var cc in lstChn)
                {
                    if (cc.IsTheSameChannel(chn))
                    {
                        key = cc;
                        break;
                    }
                }

                if (key == null)
                    continue;

                chn.m_fltZeroValue = key.m_fltCoief1;
            }

            // The full list is returned whether or not any channel matched.
            return lstChn;
        }
        #endregion
    }
}
