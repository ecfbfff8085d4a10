using System.Collections.Generic;
using Algorithm;
using Channel;
using AxDHHardWareLib;

namespace LorveRa
{
    /// <summary>
    /// 标准实时数据输出：按输出类型把选中的在线信号经硬件控件发给数据输出源
    /// （做法同 RealTimeToValrolor：先发通道信息，再在信号数据改变时发同步的数据块）
    /// </summary>
    public class RealTimeDataOutput
    {
        /// <summary>
        /// 硬件控件
        /// </summary>
        public AxDHHardWareLib.AxRenbeTo m_HardWareControl;

        /// <summary>
        /// 在线信号查询
        /// </summary>
        public ILookupSignal m_OnlineQuery;

        /// <summary>
        /// 按通道输出(OutSerialPerMac)：每个信号单独发送
        /// </summary>
        public static bool m_bSplitOut = false;

        /// <summary>
        /// 各输出类型可输出的信号ID：0 标准(BlockOutSignalID)、1 统计(StatOutSignalID)、2 串口(SerialOutSignalID)
        /// （类型号为选定值，无文件记载）
        /// </summary>
        protected Dictionary<int, List<int>> m_dicSupportID = new Dictionary<int, List<int>>();

        /// <summary>
        /// 各输出类型当前选中的信号及其处理位置
        /// </summary>
        protected Dictionary<int, List<Signal>> m_dicOutSignal = new Dictionary<int, List<Signal>>();
        protected Dictionary<int, ProcessData> m_dicProcessData = new Dictionary<int, ProcessData>();

        /// <summary>
        /// 是否允许数据转移
        /// </summary>
        protected bool m_bTrans = false;

        public void SetSupportSignalID(string strID) { m_dicSupportID[0] = ParseID(strID); }

        public void SetSupportStatSignalID(string strID) { m_dicSupportID[1] = ParseID(strID); }

        public void SetSupportSerialOutSignalID(string strID) { m_dicSupportID[2] = ParseID(strID); }

        /// <summary>
        /// 逗号分隔的信号ID，不能解析的项忽略
        /// </summary>
        private static List<int> ParseID(string strID)
        {
            List<int> lstID = new List<int>();
            foreach (string str in (strID ?? "").Split(','))
            {
                int nID;
                if (int.TryParse(str.Trim(), out nID))
                    lstID.Add(nID);
            }
            return lstID;
        }

        /// <summary>
        /// 可以被选择的输出信号
        /// </summary>
        public List<Signal> GetCanOutSignal(int nType)
        {
            List<Signal> lstSignal = new List<Signal>();
            List<int> lstID;
            if (m_OnlineQuery != null && m_dicSupportID.TryGetValue(nType, out lstID) && lstID.Count > 0)
                m_OnlineQuery.FindSignal(lstID, ref lstSignal);
            return lstSignal;
        }

        /// <summary>
        /// 当前输出信号(副本)
        /// </summary>
        public List<Signal> GetOutputSignal(int nType)
        {
            List<Signal> lstSignal;
            return m_dicOutSignal.TryGetValue(nType, out lstSignal) ? new List<Signal>(lstSignal) : new List<Signal>();
        }

        /// <summary>
        /// 改变输出信号；转移中则重发通道信息
        /// </summary>
        public void ChangeSelOutputSignal(int nType, List<Signal> lstSignal)
        {
            ClearSelOutChn(nType);
            m_dicOutSignal[nType] = new List<Signal>(lstSignal);
            m_dicProcessData[nType] = new ProcessData();
            foreach (Signal signal in lstSignal)
            {
                signal.EventDataChanged += Signal_EventDataChanged;
                signal.EventDelSignal += Signal_EventDelSignal;
            }
            if (m_bTrans)
                SendChnInfo(nType);
        }

        /// <summary>
        /// 清除输出信号（服务器通知）
        /// </summary>
        public void ClearSelOutChn(int nType)
        {
            List<Signal> lstSignal;
            if (!m_dicOutSignal.TryGetValue(nType, out lstSignal))
                return;
            foreach (Signal signal in lstSignal)
            {
                signal.EventDataChanged -= Signal_EventDataChanged;
                signal.EventDelSignal -= Signal_EventDelSignal;
            }
            m_dicOutSignal.Remove(nType);
            m_dicProcessData.Remove(nType);
        }

        /// <summary>
        /// 服务器选定的输出通道：按名称(m_strPath，同 PrePareTrans 发出的通道信息)从可选信号中选出
        /// </summary>
        public void SelOutChnInfo(int nType, List<Channel_Key_Value> lstChn)
        {
            List<Signal> lstCan = GetCanOutSignal(nType);
            List<Signal> lstSel = new List<Signal>();
            foreach (Channel_Key_Value chn in lstChn)
            {
                Signal signal = lstCan.Find(s => s.GetName() == chn.m_strPath);
                if (signal != null && !lstSel.Contains(signal))
                    lstSel.Add(signal);
            }
            ChangeSelOutputSignal(nType, lstSel);
        }

        /// <summary>
        /// 服务器存储状态：1 开始存储即开始转移，否则停止
        /// </summary>
        public void SetStoreStatus(int nStatus)
        {
            if (nStatus == 1)
                PrePareTrans();
            else
                StopTrans();
        }

        /// <summary>
        /// 服务器结束存储：1 停止转移
        /// </summary>
        public void SetEndStoreStatus(int nStatus)
        {
            if (nStatus == 1)
                StopTrans();
        }

        /// <summary>
        /// 数据源为文件时从头计算
        /// </summary>
        public void ResetReadFromFileStatus()
        {
            foreach (ProcessData process in m_dicProcessData.Values)
                process.Reset();
        }

        /// <summary>
        /// 数据转移准备：发出各类型的通道信息
        /// </summary>
        public void PrePareTrans()
        {
            foreach (int nType in m_dicOutSignal.Keys)
            {
                m_dicProcessData[nType].Reset();
                SendChnInfo(nType);
            }
            m_bTrans = true;
        }

        /// <summary>
        /// 停止转移
        /// </summary>
        public void StopTrans()
        {
            m_bTrans = false;
        }

        private void SendChnInfo(int nType)
        {
            List<Channel_Key_Value> lstChn = new List<Channel_Key_Value>();
            foreach (Signal signal in m_dicOutSignal[nType])
            {
                Channel_Key_Value chn = new Channel_Key_Value(null);
                chn.m_strPath = signal.GetName();
                chn.m_strInfo = signal.GetUnit();
                lstChn.Add(chn);
            }
            int nRet;
            m_HardWareControl.SendDataOutChnInfo(nType, Channel_Key_Value.ConvertListToXML(lstChn), out nRet);
        }

        private void Signal_EventDelSignal(object sender, SignalEventArgs e)
        {
            foreach (List<Signal> lstSignal in m_dicOutSignal.Values)
                lstSignal.RemoveAll(s => s.GetSerialNumber() == e.datachangesignal.GetSerialNumber());
        }

        /// <summary>
        /// 数据改变：各类型把所有信号都已到达的数据块依次发出（按通道输出时每个信号单独发）
        /// </summary>
        private void Signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!m_bTrans)
                return;
            foreach (KeyValuePair<int, List<Signal>> pair in m_dicOutSignal)
            {
                if (pair.Value.Count == 0)
                    continue;
                ProcessData process = m_dicProcessData[pair.Key];
                int nInstant;
                bool bContinue;
                List<DATAPOS> lstPos = process.GetSyncPos(pair.Value, out nInstant, out bContinue);
                if (lstPos.Count == 0)
                    continue;
                process.SetPosCount(nInstant, lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount);
                foreach (DATAPOS pos in lstPos)
                {
                    List<float[]> lstData = new List<float[]>();
                    foreach (Signal signal in pair.Value)
                    {
                        float[] arrData = null;
                        float[] arrTime = null;
                        signal.ReadSerialDataFromBuffer(nInstant, pos.nTotalDataPos, pos.nPerDataCount, ref arrData, ref arrTime, false);
                        lstData.Add(arrData);
                    }
                    SendData(pair.Key, pos.nTotalDataPos, lstData);
                }
            }
        }

        private void SendData(int nType, long nTotalPos, List<float[]> lstData)
        {
            int nRet;
            int nCount = lstData[0].Length;
            if (m_bSplitOut)
            {
                foreach (float[] arrData in lstData)
                    m_HardWareControl.SendDataOut(nType, nTotalPos, 1, nCount, arrData, out nRet);
                return;
            }
            // 各通道数据依次相接
            float[] arrAll = new float[nCount * lstData.Count];
            for (int i = 0; i < lstData.Count; i++)
                System.Array.Copy(lstData[i], 0, arrAll, i * nCount, System.Math.Min(nCount, lstData[i].Length));
            m_HardWareControl.SendDataOut(nType, nTotalPos, lstData.Count, nCount, arrAll, out nRet);
        }
    }
}
