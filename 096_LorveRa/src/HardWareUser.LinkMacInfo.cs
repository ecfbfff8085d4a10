/*
 * Reloads the channel-group layout from m_HardWareControl into m_OnlineGroupChannelManage, and
 * applies edits to the MAC link table. Each edit turns a Channel_Key list into XML and passes it
 * to the hardware control. It reads back an out flag where only 1 means success, then deletes or
 * rebuilds the affected signals in m_OnLineAnalysisTime. Most edits run between LeavePrePareSample
 * and EnterPrePareSample, with FireParamPreChange before the change and FireParamChanged after it.
 * Reconnect and disconnect calls end in CreateAllSignal, which reloads everything through
 * GetAllGroupChannelInfo.
 */
#region Using directives

using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using Common;
using Channel;
using ExtraInterface;

using Algorithm;
#endregion

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl
    {
        #region IHardWareCtrl Members

        #region 初始化中的本地函数

        /// <summary>
        /// 获取所有组通道信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetAllGroupChannelInfo()
        {
            Stopwatch watch;
            int nBufferXmlSize = 0;
            string strBufferXml;
            IntPtr pBufferBinary;
            bool blCallBack = false;
            bool bUseXml;
            watch = new Stopwatch();
            // In single-client mode the transfer format follows m_bUseBinary, and blCallBack stays
            // false.
            if (m_bSupportMultiClient == false)
            {
                bUseXml = !m_bUseBinary;
            }
            else
            {
                blCallBack = m_CSControlType == 1 || m_CSControlType == 2;
                // The server's soft-sample parameters are fetched and replaced only when
                // IsExistClientControl is true and m_CSControlType is 0 or 1.
                if (IsExistClientControl() && (m_CSControlType == 0 || (m_CSControlType == 1 && IsExistClientControl())))
                {
                    m_HardWareControl.GetServerSoftParam(out strBufferXml);
                    m_OnlineGroupChannelManage.m_SoftSampleParam = new SoftSampleParam(strBufferXml);
                }
                // On this branch blCallBack ends up true whatever m_CSControlType is.
                blCallBack = true;
                // m_bSupportMultiClient is true inside this branch, so bUseXml is false and
                // multi-client mode always takes the binary path.
                bUseXml = !m_bSupportMultiClient;
            }

            if (bUseXml)
            {
                // Only the XML path times the fetch and the load separately; the trace line also
                // logs the XML string length.
                watch.Start();
                m_HardWareControl.GetAllGroupChannel(out strBufferXml);
                watch.Stop();
                Trace.WriteLine(string.Concat(new object[] { "GetAllGroupChannel ", watch.ElapsedMilliseconds.ToString(), " xmlsize: ", strBufferXml.Length }));
                watch.Restart();
                m_OnlineGroupChannelManage.LoadAndCreateChannelGroup(strBufferXml, blCallBack, IsUseGrouping());
                watch.Stop();
                Trace.WriteLine("LoadAndCreateChannelGroup " + watch.ElapsedMilliseconds.ToString());
            }
            else
            {
                // The binary path makes three transfers, with selectors 1, 2 and 0 in that order.
                // Each one asks for the byte size, allocates an unmanaged buffer of that size, has
                // the hardware fill it, and passes it to the manager. Selector 1 loads group info,
                // 2 updates group data, and 0 creates the groups using the callback and grouping
                // flags.
                watch.Start();
                m_HardWareControl.GetGroupChannelBinarySize(1, out nBufferXmlSize);
                pBufferBinary = Marshal.AllocHGlobal(nBufferXmlSize);
                m_HardWareControl.GetGroupChannelFromBinary(1, pBufferBinary.ToInt32(), nBufferXmlSize);
                m_OnlineGroupChannelManage.LoadChannelGroupInfoFromBinary(pBufferBinary, nBufferXmlSize);
                // The buffer is freed straight after the manager call, so the manager must copy
                // out whatever it needs before returning.
                Marshal.FreeHGlobal(pBufferBinary);

                m_HardWareControl.GetGroupChannelBinarySize(2, out nBufferXmlSize);
                pBufferBinary = Marshal.AllocHGlobal(nBufferXmlSize);
                m_HardWareControl.GetGroupChannelFromBinary(2, pBufferBinary.ToInt32(), nBufferXmlSize);
                m_OnlineGroupChannelManage.UpdateChannelGroupDataFromBinary(pBufferBinary, nBufferXmlSize);
                Marshal.FreeHGlobal(pBufferBinary);

                m_HardWareControl.GetGroupChannelBinarySize(0, out nBufferXmlSize);
                pBufferBinary = Marshal.AllocHGlobal(nBufferXmlSize);
                m_HardWareControl.GetGroupChannelFromBinary(0, pBufferBinary.ToInt32(), nBufferXmlSize);
                m_OnlineGroupChannelManage.LoadAndCreateChannelGroupFromBinary(pBufferBinary, nBufferXmlSize, blCallBack, IsUseGrouping());
                Marshal.FreeHGlobal(pBufferBinary);
                watch.Stop();
                Trace.WriteLine("LoadAndCreateChannelGroupFromBinary " + watch.ElapsedMilliseconds.ToString());
            }

            // NI and PFI output parameters are refreshed on every reload, before the IsNeedDeal
            // check, so they update even when the rest of this step is skipped.
            GetNIAndPFIParam();
            if (!IsNeedDeal())
                return;
            if (blCallBack)
            {
                // The start/stop rule is forced to type 1 only when no continuous sampling exists
                // and the manager reports that a reset is needed. ChangeStartStopRule(0) then runs
                // whenever blCallBack is true.
                if (!IsExistContinueSample() && m_OnlineGroupChannelManage.NeedResetStartStopRule())
                    m_OnlineGroupChannelManage.SetStartStopRuleType(1);
                ChangeStartStopRule(0);
            }
        }
        /// <summary>
        /// 获取NI与PFI参数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetNIAndPFIParam()
        {
            // Each core is optional, and a null core is skipped without error.
            if (m_NICore != null)
            {
                m_NICore.GetNIOutDataChannelParam();
            } if (m_PFICore != null)
            {
                m_PFICore.GetPFIOutDataChannelsInfo();
            }
        }
        /// <summary>
        /// 重新连接服务端
        /// </summary>
        /// <param name="serverIP"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ReConnectServer(string serverIP)
        {
            bool result = false;
            int nLinkFlag = 1;
            // nLinkFlag is overwritten by the out parameter; only a returned value of 1 counts as
            // a successful reconnect.
            m_HardWareControl.ReConnectServer(serverIP, out nLinkFlag);
            // Signals are rebuilt even when the reconnect fails, so the channel view matches
            // whatever servers are currently linked.
            CreateAllSignal();
            if (nLinkFlag == 1) result = true;
            return result;
        }
        /// <summary>
        /// 重新连接所有服务端
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ReConnectAllServer()
        {
            bool result = false;
            int nLinkFlag = 1;
            // This uses the same flag rule as ReConnectServer: a returned 1 means success, and
            // signals are rebuilt either way.
            m_HardWareControl.ReConnectAllServer(out nLinkFlag);
            CreateAllSignal();
            if (nLinkFlag == 1) result = true;
            return result;
        }
        /// <summary>
        /// 断开与服务端的连接
        /// </summary>
        /// <param name="serverIP"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DisConnectServer(string serverIP)
        {
            int nLinkFlag = 1;
            // Signals are rebuilt after every disconnect attempt, and the result is true only when
            // the hardware reports 1.
            m_HardWareControl.DisconnectServer(serverIP, out nLinkFlag);
            CreateAllSignal();
            return (nLinkFlag == 1);

        }
        /// <summary>
        /// 该函数主要用于开始采集后当网络连接服务器失败后客户端初始化所有硬件采集信号
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateAllSignal()
        {
            Stopwatch watch;
            watch = new Stopwatch();
            watch.Start();
            // Listeners get the pre-change event before channel groups are reloaded. After the
            // analysis signals are recreated from the new groups, they get the changed event and
            // then the MAC link event.
            FireParamPreChange();

            GetAllGroupChannelInfo();
            m_OnLineAnalysisTime.CreateAllSignal(m_OnlineGroupChannelManage);

            FireParamChanged();
            FireMacLinkChange();
            watch.Stop();
            Trace.WriteLine("CreateAllSignal ElapsedMilliseconds = " + watch.ElapsedMilliseconds);
        }
        /// <summary>
        /// 改变参数后触发改变事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateAllSignal()
        {
            Stopwatch watch;
            watch = new Stopwatch();
            watch.Start();

            // Sampling preparation is left before the reload and entered again at the end. Here
            // the MAC link event fires before FireParamChanged, the reverse of CreateAllSignal.
            // The analysis side is updated in place rather than recreated.
            LeavePrePareSample();
            FireParamPreChange();
            GetAllGroupChannelInfo();
            m_OnLineAnalysisTime.UpdateAllSignal(m_OnlineGroupChannelManage);
            FireMacLinkChange();
            FireParamChanged();
            EnterPrePareSample();

            watch.Stop();
            Trace.WriteLine("UpdateAllSignal ElapsedMilliseconds = " + watch.ElapsedMilliseconds);
        }
        #endregion

        /// <summary>
        /// 通过输入ip和组通道标志来删除mac位
        /// </summary>
        /// <param name="lstMacInfo">Mac表</param>
        /// <param name="strDelIP">删除组通道的ip</param>
        /// <param name="nDelChannelGroupID">删除的组通道</param>
        /// <returns>
        /// true 修改/更新数据库成功
        /// false 失败
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DelLinkMac(List<Channel_Key> lstMacInfo, string strDelIP, int nDelChannelGroupID)
        {
            // When IsNeedDeal is false, the method returns false without sending anything to the
            // hardware.
            if (IsNeedDeal() == false)
                return false;
            LeavePrePareSample();
            String xmlbuffer = Channel_Key.ConvertToXML(lstMacInfo);
            int nBufferMax;
            // lstMacInfo is the whole table to keep, not the deleted part. nBufferMax comes back
            // as the success flag.
            m_HardWareControl.ModifyLinkMacInfo(xmlbuffer, out nBufferMax);
            bool bResult = false;
            if (nBufferMax == 1)
            {
                bResult = true;
                // The group is removed from the manager first, because
                // DelChannelGroupAssicateGroup receives the manager and works from its updated
                // state.
                m_OnlineGroupChannelManage.DelChannelGroup(strDelIP, nDelChannelGroupID);
                FireParamPreChange();
                m_OnLineAnalysisTime.DelChannelGroupAssicateGroup(m_OnlineGroupChannelManage, false, strDelIP, nDelChannelGroupID);
                FireParamChanged();
                FireMacLinkChange();
            }
            // Preparation is entered again on both outcomes. For example, a flag of 0 skips every
            // local deletion and event, and the method returns false.
            EnterPrePareSample();

            return bResult;
        }
        /// <summary>
        /// 通过输入ip和组通道标志来删除mac位
        /// </summary>
        /// <param name="lstMacInfo">Mac表</param>
        /// <param name="strDelIP">删除组通道的ip</param>
        /// <param name="nDelChannelGroupID">删除的组通道</param>
        /// <returns>
        /// true 修改/更新数据库成功
        /// false 失败
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DelLinkMac(int instrumentType, int interfaceType, List<Channel_Key> lstMacInfo, string strDelIP, int nDelChannelGroupID)
        {
            if (IsNeedDeal() == false)
                return false;
            LeavePrePareSample();
            String xmlbuffer = Channel_Key.ConvertToXML(lstMacInfo);
            int nBufferMax;
            // This works like the overload above, except the table is sent through
            // ModifyLinkMacInfoEx along with the instrument and interface types.
            m_HardWareControl.ModifyLinkMacInfoEx(instrumentType, interfaceType, xmlbuffer, out nBufferMax);
            bool bResult = false;
            if (nBufferMax == 1)
            {
                bResult = true;
                m_OnlineGroupChannelManage.DelChannelGroup(strDelIP, nDelChannelGroupID);
                FireParamPreChange();
                m_OnLineAnalysisTime.DelChannelGroupAssicateGroup(m_OnlineGroupChannelManage, false, strDelIP, nDelChannelGroupID);
                FireParamChanged();
                FireMacLinkChange();
            }
            EnterPrePareSample();

            return bResult;
        }

        /// <summary>
        /// 通过输入ip和组通道标志来删除mac位
        /// </summary>
        /// <param name="lstMacInfo">Mac表</param>
        /// <param name="lstDelMacInfo">删除的mac位部分</param>
        /// <returns>
        /// true 修改/更新数据库成功
        /// false 失败
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DelLinkMac(List<Channel_Key> lstMacInfo, List<Channel_Key> lstDelMacInfo)
        {
            if (IsNeedDeal() == false)
                return false;
            String xmlbuffer = Channel_Key.ConvertToXML(lstMacInfo);
            LeavePrePareSample();
            int nBufferMax;
            // nBufferMax equal to 1 is the only value that triggers the local deletions below.
            m_HardWareControl.ModifyLinkMacInfo(xmlbuffer, out nBufferMax);
            bool bResult = false;
            if (nBufferMax == 1)
            {
                bResult = true;
                FireParamPreChange();
                // One pre/post event pair wraps the whole batch of deletions. An empty
                // lstDelMacInfo still fires both events and the MAC link event while deleting
                // nothing.
                for (int i = 0; i < lstDelMacInfo.Count; i++)
                {
                    // Each key's IP and group ID pick the group to drop from the manager and then
                    // from the analysis signals.
                    m_OnlineGroupChannelManage.DelChannelGroup(lstDelMacInfo[i].m_strIP, lstDelMacInfo[i].m_nChannelGroupID);
                    m_OnLineAnalysisTime.DelChannelGroupAssicateGroup(m_OnlineGroupChannelManage, false, lstDelMacInfo[i].m_strIP, lstDelMacInfo[i].m_nChannelGroupID);
                }
                FireParamChanged();
                FireMacLinkChange();
            }
            EnterPrePareSample();
            return bResult;
        }

        /// <summary>
        /// 通过输入ip和组通道标志来删除mac位
        /// </summary>
        /// <param name="lstMacInfo">Mac表</param>
        /// <param name="lstDelMacInfo">删除的mac位部分</param>
        /// <returns>
        /// true 修改/更新数据库成功
        /// false 失败
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DelLinkMac(int instrumentType, int interfaceType, List<Channel_Key> lstMacInfo, List<Channel_Key> lstDelMacInfo)
        {
            if (IsNeedDeal() == false)
                return false;
            String xmlbuffer = Channel_Key.ConvertToXML(lstMacInfo);
            LeavePrePareSample();
            int nBufferMax;
            // This is the Ex variant of the batch deletion: the table goes out with instrument and
            // interface types, and local cleanup follows the same per-key loop.
            m_HardWareControl.ModifyLinkMacInfoEx(instrumentType, interfaceType, xmlbuffer, out nBufferMax);
            bool bResult = false;
            if (nBufferMax == 1)
            {
                bResult = true;
                FireParamPreChange();
                for (int i = 0; i < lstDelMacInfo.Count; i++)
                {
                    m_OnlineGroupChannelManage.DelChannelGroup(lstDelMacInfo[i].m_strIP, lstDelMacInfo[i].m_nChannelGroupID);
                    m_OnLineAnalysisTime.DelChannelGroupAssicateGroup(m_OnlineGroupChannelManage, false, lstDelMacInfo[i].m_strIP, lstDelMacInfo[i].m_nChannelGroupID);
                }
                FireParamChanged();
                FireMacLinkChange();
            }
            EnterPrePareSample();
            return bResult;
        }

        /// <summary>
        /// 修改Mac位通道表
        /// </summary>
        /// <param name="lstMacInfo">要修改的表格</param>
        /// <returns>true 修改/更新数据库成功,false 失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ModifyLinkMacInfo(List<Channel_Key> lstMacInfo, out List<Channel_Key> lstSpaceNotEnough)
        {
            // The out list has to be assigned on the early return, so callers get an empty list
            // together with false.
            if (IsNeedDeal() == false)
            {
                lstSpaceNotEnough = new List<Channel_Key>();
                return false;
            }
            Stopwatch watch = new Stopwatch();
            watch.Start();
            String xmlbuffer = Channel_Key.ConvertToXML(lstMacInfo);

            int nBufferMax;
            // The elapsed time traced below covers only the serialization and this hardware call.
            m_HardWareControl.ModifyLinkMacInfo(xmlbuffer, out nBufferMax);
            watch.Stop();
            Trace.WriteLine("ModifyLinkMacInfo " + watch.ElapsedMilliseconds);

            // UpdateAllSignal fires FireParamPreChange again and leaves and re-enters preparation
            // itself. LeavePrePareSample is then called again so the cleanup steps below run
            // outside preparation.
            FireParamPreChange();
            UpdateAllSignal();
            LeavePrePareSample();
            // Overdue instrument data is deleted only when the global option is on; m_MacSaveDay
            // is passed as the retention setting.
            if (m_GlobalOption.m_IsDelMacOverdueData)
            {
                DeleteInstrumentData(m_GlobalOption.m_MacSaveDay);
            }
            //修改后仪器通道与分配情况
            GetInstrumentSpaceNotEnough(out lstSpaceNotEnough);
            // On hardware that supports high-speed sampling, the start/stop rule is reapplied to
            // match the rebuilt groups.
            if (IsSupportHighSpeedSample())
                ChangeStartStopRule(0);
            //更新一下EID与仪器通道的对应关系
            List<Channel_Key> lstMacs = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(0);
            UpdateChnInfoFromEID(lstMacs);
            FireParamChanged();
            EnterPrePareSample();
            // Signals, space checks and EID mapping are refreshed whatever the hardware returned.
            // The return value reflects only whether nBufferMax was 1.
            if (nBufferMax == 1)
                return true;
            return false;
        }
        /// <summary>
        /// 修改Mac位通道表
        /// </summary>
        /// <param name="lstMacInfo">要修改的表格</param>
        /// <returns>true 修改/更新数据库成功,false 失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ModifyLinkMacInfo(int instrumentType, int interfaceType, List<Channel_Key> lstMacInfo, out List<Channel_Key> lstSpaceNotEnough)
        {
            if (IsNeedDeal() == false)
            {
                lstSpaceNotEnough = new List<Channel_Key>();
                return false;
            }
            Stopwatch watch = new Stopwatch();
            watch.Start();
            String xmlbuffer = Channel_Key.ConvertToXML(lstMacInfo);

            int nBufferMax;
            // This follows the same sequence as the overload above, but the table is sent through
            // ModifyLinkMacInfoEx with the instrument and interface types.
            m_HardWareControl.ModifyLinkMacInfoEx(instrumentType, interfaceType, xmlbuffer, out nBufferMax);
            watch.Stop();
            Trace.WriteLine("ModifyLinkMacInfo " + watch.ElapsedMilliseconds);

            FireParamPreChange();
            UpdateAllSignal();
            LeavePrePareSample();
            if (m_GlobalOption.m_IsDelMacOverdueData)
            {
                DeleteInstrumentData(m_GlobalOption.m_MacSaveDay);
            }
            //修改后仪器通道与分配情况
            GetInstrumentSpaceNotEnough(out lstSpaceNotEnough);
            // High-speed sampling hardware gets its start/stop rule reset after the rebuild, as in
            // the other overload.
            if (IsSupportHighSpeedSample())
                ChangeStartStopRule(0);
            //更新一下EID与仪器通道的对应关系
            List<Channel_Key> lstMacs = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(0);
            UpdateChnInfoFromEID(lstMacs);
            FireParamChanged();
            EnterPrePareSample();
            if (nBufferMax == 1)
                return true;
            return false;
        }
        /// <summary>
        /// 根据IP地址的来修改相应采集计算机的Mac位通道表
        /// </summary>
        /// <param name="serverIP">采集计算机的IP</param>
        /// <param name="lstMacInfo">要修改的表格</param>
        /// <returns>true 修改/更新数据库成功,false 失败</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ModifyLinkMacInfo(string serverIP, List<Channel_Key> lstMacInfo)
        {
            // This per-server overload has no IsNeedDeal guard, deletes no overdue data and runs
            // no space check. It sends the table to a single server and then rebuilds all signals.
            String xmlbuffer = Channel_Key.ConvertToXML(lstMacInfo);
            int nBufferMax;
            m_HardWareControl.ModifyServerLinkMacInfo(serverIP, xmlbuffer, out nBufferMax);
            FireParamPreChange();
            UpdateAllSignal();
            LeavePrePareSample();
            if (IsSupportHighSpeedSample())
                ChangeStartStopRule(0);
            //更新一下EID与仪器通道的对应关系
            List<Channel_Key> lstMacs = m_OnlineGroupChannelManage.GetChannelKeyBaseChannelStyle(0);
            UpdateChnInfoFromEID(lstMacs);
            FireParamChanged();
            EnterPrePareSample();
            // The result follows only the server's flag; the local rebuild above has already
            // happened even when it is not 1.
            if (nBufferMax == 1)
                return true;
            return false;
        }
        /// <summary>
        /// 设置千赫兹的数据源是否多仪器采集
        /// </summary>
        /// <param name="bMulti">多仪器采集</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ChangeKiloUseMultiInstr(bool bMulti)
        {
            // The hardware receives the mode as an integer flag, 1 for multi-instrument and 0 for
            // single.
            m_HardWareControl.ChangeKiolMulitInstrStatus(bMulti ? 1 : 0);
            // Turning multi-instrument mode on needs nothing more. Turning it off re-submits the
            // matching link table below so the groups are rebuilt for a single instrument.
            if (bMulti)
                return;

            List<int> anInstrType = new List<int>();
            List<int> anInterfaceType = new List<int>();
            // The two out lists are parallel: the same index gives a default instrument type and
            // its interface type.
            m_MainController.GetDefInstrumentTypeAndInterfaceType(out anInstrType, out anInterfaceType);
            bool bFind = false;
            int instrumentType = 0;
            int interfaceType = 7;
            // The first default pairing whose interface type equals interfaceType provides the
            // instrument type; later matches are ignored.
            for (int i = 0; i < anInterfaceType.Count; i++)
            {
                if (anInterfaceType[i] == interfaceType)
                {
                    instrumentType = anInstrType[i];
                    bFind = true;
                    break;
                }
            }
            // Without a matching default pairing, nothing beyond the hardware mode flag changes.
            if (!bFind)
                return;

            // All group keys for this instrument and interface pair are resubmitted unchanged. The
            // Ex overload then rebuilds the signals, and its space-shortage list is discarded
            // here.
            List<Channel_Key> lstChannelKeys = m_OnlineGroupChannelManage.GetAllGroupIPByInstrTypeAndInterfaceType(instrumentType, interfaceType);
            List<Channel_Key> lstSpaceNotEnough;
            ModifyLinkMacInfo(instrumentType, interfaceType, lstChannelKeys, out lstSpaceNotEnough);
        }

        #endregion
    }
}
