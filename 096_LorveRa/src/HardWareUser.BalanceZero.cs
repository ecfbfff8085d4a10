using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using AxDHHardWareLib;
using System.Windows;
using System.Windows.Controls;
using Channel;
using Common;
using ObdeVio;
using WelviRex;
using DHMedia;
using Algorithm;

namespace LorveRa
{
    public partial class HardWareUser : Common.IHardWareCtrl, Algorithm.IMTS, Algorithm.IWriteIO
    {
        #region 内部wrapper带视频的校正系数专用

        /// <summary>
        /// 获取所有通道校正系数
        /// </summary>
#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        private void UpdateChnRectifyCoief(bool bForceGet)
        {
            int num;
            int itemsize;
            Stopwatch watch;

            List<Channel.Channel_Key> lstChannelKey;
            Channel.ChannelGroup channelGroup;
            Channel.HardChannel channel;

            if (!IsNeedDeal())
                return;

            if (!bForceGet && !m_OnlineGroupChannelManage.IsExistChannel())
                return;

            FireParamPreChange();

            watch = new Stopwatch();
            watch.Start();

            lstChannelKey = new List<Channel.Channel_Key>();

            #region 公共
            if (!m_bUseBinary)
            {
                string strXml;
                m_HardWareControl.GetAllChnRectifyCoief(out strXml);
                Channel.Channel_Key.ConvertXMLToC(strXml, out lstChannelKey);
            }
            else
            {
                itemsize = Marshal.SizeOf(typeof(Channel.Channel_Key));
                num = 0;
                m_HardWareControl.GetAllChnRectifyCoiefEx(m_BinaryPoint.ToInt32(), out num);
                watch.Stop();
                int itemnum = num / itemsize;
                for (int i = 0; i < itemnum; i++)
                {
                    Channel.Channel_Key value = (Channel.Channel_Key)Marshal.PtrToStructure(m_BinaryPoint + i * itemsize, typeof(Channel.Channel_Key));
                    lstChannelKey.Add(value);
                }
            }
            #endregion

            Trace.WriteLine("GetAllChnRectifyCoief " + watch.ElapsedMilliseconds.ToString());
            watch.Restart();

            for (int i = 0; i < lstChannelKey.Count; i++)
            {
                if (m_OnlineGroupChannelManage.GetChannel(lstChannelKey[i], out channelGroup, out channel))
                {
                    if (channel.m_fltRectifyCoief != lstChannelKey[i].m_fltCoief1 || channel.m_fltZeroValue != lstChannelKey[i].m_fltCoief2)
                    {
                        channel.m_fltRectifyCoief = lstChannelKey[i].m_fltCoief1;
                        channel.m_fltZeroValue = lstChannelKey[i].m_fltCoief2;
                        m_OnLineAnalysisTime.UpdateChannelInfo(channelGroup, channel, true);
                    }
                }
            }

            watch.Stop();
            Trace.WriteLine("UpdateChnRectifyCoief " + watch.ElapsedMilliseconds.ToString());

            //回调
            if (null != ZeroValueChange)
            {
                ZeroValueChange(this, null);
            }
            FireParamChanged();
        }
#endregion

        #region 黑屏通道采样频率处理

        /// <summary>
        /// 断线之后检测采样频率的更改并设置为通道采样频率
        /// </summary>
#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool CheckAndChangeSampleFreqAndChnFreqSampleRate()
        {
            #region 公共
            int nvalue;
            bool bValue;
            #endregion

            m_HardWareControl.ChangeSampleFreqAndChnSampleRate(out nvalue);
            if (nvalue != 1)
            {
                bValue = false;
                return bValue;
            }

            FireParamPreChange();
            UpdateChnSampleRate();
            ReGetSampleParam();
            FireParamChanged();
            bValue = true;
            return bValue;
        }


        /// <summary>
        /// 断线之后黑屏等操作之后需要更新通道采样频率
        /// </summary>
#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        private List<HardChannel> UpdateChnSampleRate()
        {
            List<HardChannel> lstResChannel = new List<HardChannel>();
            if (!IsNeedDeal())
                return lstResChannel;

            if (!IsSupportChnMultiFreq())
                return lstResChannel;

            FireParamPreChange();

            #region 公共
            string strXml;

            List<Channel.Channel_Key_Value> lstChannelKeyValue;

            // 采样频率
            int status = 1;

            ChannelGroup channelGroup;
            HardChannel channel;
            #endregion

            m_HardWareControl.GetAllChnSampleRate(out strXml);
            Channel.Channel_Key_Value.ConvertXMLToString(strXml, out lstChannelKeyValue);

            for (int i = 0; i < lstChannelKeyValue.Count; i++)
            {
                status = lstChannelKeyValue[i].m_bStatus;
                if (status <= 0)
                {
                    continue;
                }

                // 获取通道
                if (m_OnlineGroupChannelManage.GetChannel(lstChannelKeyValue[i], out channelGroup, out channel))
                {
                    if (channel.GetSampleRate() != status || channel.m_bChanUsedFlag != (lstChannelKeyValue[i].m_nValue3 == 1))
                    {
                        channel.SetSampleRate(status);
                        channel.m_bChanUsedFlag = (lstChannelKeyValue[i].m_nValue3 == 1);
                        lstResChannel.Add(channel);

                        m_OnLineAnalysisTime.UpdateChannelInfo(channelGroup, channel, true);
                    }
                }
            }

            FireParamChanged();
            return lstResChannel;
        }
        #endregion

        #region 平衡/调零

        /// <summary>
        /// 单通道接地平衡
        /// </summary>
#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool SingleGNDBalanceOperate(List<Channel_Key> lstchannelkey)
        {
            #region 公共

            if (!IsNeedDeal())
            {
                return false;
            }

            if (!IsSupportBalance())
            {
                return true;
            }


            #endregion

            LeavePrePareSample();

            #region 公共
            string strXml = Channel.Channel_Key.ConvertToXML(lstchannelkey);

            // 平衡结果
            int nvalue = 0;

            // 获取平衡设备返回的信息
            string strMsg;

            #endregion

            m_HardWareControl.ChannelGNDBalance(strXml, ref nvalue, out strMsg);
            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            UpdateEIDInfoFromChn(lstchannelkey);
            //消除电表读取波形和数字信号监测的数据闷头
            EnterPrePareSample();

            if (nvalue == -1)
            {
                if (!IsExistClientControl())
                    System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1332));
                return false;
            }
            else
            {
                return true;
            }
        }


#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool AllChnGNDBalance()
        {
            #region 公共
            List<Channel.Channel_Key> lstChannelKey;
            int nValue;
            bool bResult;
            #endregion

            if (!IsNeedDeal())
            {
                return false;
            }
            if (!IsSupportBalance())
            {
                return true;
            }

            LeavePrePareSample();

            bResult = false;

            string nMsg;
            m_HardWareControl.AllChannelGNDBalance(out nValue, out nMsg);

            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            lstChannelKey = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            UpdateEIDInfoFromChn(lstChannelKey);
            EnterPrePareSample();

            if (nValue == -1)
            {
                if (!IsExistClientControl())
                    System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1332));
                bResult = false;
            }
            else
            {
                bResult = true;
            }

            return bResult;
        }


#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool SingleBalanceOperate(Channel_Key channelkey)
        {

            #region 公共
            List<Channel.Channel_Key> lstChannelKey;

            string strXml;
            int value;
            #endregion

            #region 公共
            if (!IsNeedDeal())
            {
                return false;
            }

            if (!IsSupportBalance())
            {
                return true;
            }
            #endregion

            LeavePrePareSample();
            lstChannelKey = new List<Channel.Channel_Key>();

            lstChannelKey.Add(channelkey);

            strXml = Channel.Channel_Key.ConvertToXML(lstChannelKey);
            m_HardWareControl.ChannelBalance(strXml, out value);

            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            UpdateEIDInfoFromChn(lstChannelKey);
            EnterPrePareSample();

            if (value != 1)
                return false;

            return true;
        }

#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool SingleBalanceOperate(List<Channel_Key> lstchannelkey)
        {
            #region 公共

            if (!IsNeedDeal())
            {
                return false;
            }

            if (!IsSupportBalance())
            {
                return true;
            }

            
            #endregion

            LeavePrePareSample();

            #region 公共
            int nvalue;
            string strXml = Channel.Channel_Key.ConvertToXML(lstchannelkey);
            #endregion

            m_HardWareControl.ChannelBalance(strXml, out nvalue);

            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            UpdateEIDInfoFromChn(lstchannelkey);
            EnterPrePareSample();

            if (nvalue == 1)
                return true;

            return false;
        }

#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool SingleClearZero(Channel_Key channelkey)
        {

            #region 公共
            List<Channel.Channel_Key> lstChannelKey;
            int value;
            bool bResult;
            #endregion

            #region 公共
            if (!IsNeedDeal())
            {
                bResult = false;
                return bResult;
            }
            #endregion

            LeavePrePareSample();

            lstChannelKey = new List<Channel.Channel_Key>();

            lstChannelKey.Add(channelkey);

            string strXml = Channel.Channel_Key.ConvertToXML(lstChannelKey);
            m_HardWareControl.ChannelClearZero(strXml, out value);

            if (value != 1)
                bResult = false;
            else
                bResult = true;

            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            UpdateEIDInfoFromChn(lstChannelKey);
            EnterPrePareSample();
            return bResult;

        }

#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool SingleClearZero(List<Channel_Key> lstchannelkey)
        {
            if (!IsNeedDeal())
            {
                return false;
            }

            LeavePrePareSample();

            int value;
            string strXml = Channel.Channel_Key.ConvertToXML(lstchannelkey);

            m_HardWareControl.ChannelClearZero(strXml, out value);

            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            UpdateEIDInfoFromChn(lstchannelkey);
            EnterPrePareSample();

            if (value == 1)
                return true;

            return false;
        }

#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool AllChnBalance()
        {
            #region 公共
            List<Channel.Channel_Key> lstChannelKey;
            int nValue;
            bool bResult;
            #endregion

            if (!IsNeedDeal())
            {
                return false;
            }
            if (!IsSupportBalance())
            {
                return true;
            }

            LeavePrePareSample();

            bResult = false;

            m_HardWareControl.AllChannelBalance(out nValue);

            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            lstChannelKey = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            UpdateEIDInfoFromChn(lstChannelKey);

            //消除电表读取波形和数字信号监测的数据闷头
            EnterPrePareSample();

            if (nValue == 1)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }

#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool AllChnClearZero(bool bGND)
        {
            #region 公共
            int nValue;
            bool bResult;
            List<Channel.Channel_Key> lstChannelKey;
            #endregion

            if (!IsNeedDeal())
            {
                bResult = false;
                return bResult;
            }

            LeavePrePareSample();

            m_HardWareControl.AllChannelClearZeroEx(bGND ? 1 : 0, out nValue);

            //获取所有通道校正系数
            UpdateChnRectifyCoief(true);
            lstChannelKey = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            UpdateEIDInfoFromChn(lstChannelKey);

            //消除电表读取波形和数字信号监测的数据闷头
            EnterPrePareSample();

            if (nValue == 1)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }
            return bResult;
        }
        #endregion

        #region 串口设备管理

        /// <summary>
        /// 设置串口设备的串口号和波特率
        /// </summary>
        /// <param name="nPort">串口号</param>
        /// <param name="nBoundrate">波特率</param>
#if APP_PRO_RELEASR
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
#endif
        public bool SetPortAndBoundrate(int nPort, int nBoundrate)
        {
            int value;
            bool bResult;

            #region 公共
            List<Channel.Channel_Key> lstChannelKey;
            #endregion

            m_HardWareControl.SetPortAndBoundRate(nPort, nBoundrate, out value);

            if (!IsNeedDeal())
            {
                bResult = false;
                return bResult;
            }

            CreateAllSignal();

            lstChannelKey = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            UpdateChnInfoFromEID(lstChannelKey);

            if (value == 0)
            {
                bResult = false;
            }
            else
            {
                bResult = true;
            }

            return bResult;

        }
        #endregion
    }
}
