/*
 * Sends the data of chosen real-time signals out through a hardware control. ChangeOutSignal
 * replaces the signal list and subscribes to each signal's data-changed and deleted events.
 * PrePareTrans first checks that the hardware supports output. If it does, it resets the position
 * tracker, rebuilds the serial-number list, sends each channel's name and unit to the hardware and
 * turns transfer on. After that, every data-changed event reads matching blocks from all output
 * signals and sends each block only while both m_bOutput and m_bTrans are true. StopTrans stops
 * the sending but leaves the event subscriptions in place.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Algorithm;
using Channel;
using AxDHHardWareLib;

namespace LorveRa
{
    public partial class RealTimeToValrolor
    {
        /// <summary>
        /// 硬件控件
        /// </summary>
        public AxDHHardWareLib.AxRenbeTo m_HardWareControl;

        /// <summary>
        /// 输出压缩数据
        /// </summary>
        protected Algorithm.ProcessData m_ProcessData = null;
        /// <summary>
        /// 输出信号
        /// </summary>
        protected List<Signal> m_OutputSignal = null;

        /// <summary>
        /// 输出信号编号列表
        /// </summary>
        protected List<string> m_OutSerialNumber = null;

        /// <summary>
        /// 是否允许输出
        /// </summary>
        protected bool m_bOutput = false;

        /// <summary>
        /// 是否允许数据转移
        /// </summary>
        protected bool m_bTrans = false;

        /// <summary>
        /// 数据转移准备
        /// </summary>
        public void PrePareTrans()
        {
            // Returns before changing any state when output is not supported, so m_bTrans keeps
            // its previous value.
            bool isSupportOut = IsSupportOutput();
            if (!isSupportOut) return;
            m_ProcessData.Reset();
            m_OutSerialNumber.Clear();
            // Holds one entry per output signal, in list order, with the name as path and the unit
            // as info, and is sent to the hardware as XML.
            List<Channel_Key_Value> hardchanlist = new List<Channel_Key_Value>();
            string UsedHardStr;
            for (int i = 0; i < m_OutputSignal.Count; i++)
            {
                m_OutSerialNumber.Add(m_OutputSignal[i].GetSerialNumber());
                Channel_Key_Value share = new Channel_Key_Value(null);
                share.m_strPath = m_OutputSignal[i].GetName();
                share.m_strInfo = m_OutputSignal[i].GetUnit();

                hardchanlist.Add(share);
            }
            UsedHardStr = Channel_Key_Value.ConvertListToXML(hardchanlist);
            // iRet is not checked, so transfer is switched on whatever the call returns.
            m_HardWareControl.SendDataOutputChnInfo(UsedHardStr, out int iRet);
            m_bTrans = true;
        }

        /// <summary>
        /// 停止转移
        /// </summary>
        public void StopTrans()
        {
            m_bTrans = false;
        }

        /// <summary>
        /// 获取转移信号
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetOutputSignal()
        {
            // Returns a new list, so callers can add or remove items without changing
            // m_OutputSignal; the Signal objects in it are the same ones.
            List<Signal> lstSig = new List<Signal>();
            lstSig.AddRange(m_OutputSignal);
            return lstSig;
        }

        /// <summary>
        /// 是否允许转移数据
        /// </summary>
        /// <returns></returns>
        public bool IsOutTrans()
        {
            // This reports only m_bOutput; data is sent only when m_bTrans is also true.
            return m_bOutput;
        }

        /// <summary>
        /// 设置转移数据
        /// </summary>
        /// <param name="bOutput"></param>
        public void SetOutTrans(bool bOutput)
        {
            m_bOutput = bOutput;
        }
        /// <summary>
        /// 改变转移信号
        /// </summary>
        /// <param name="lstoutsignal"></param>
        public void ChangeOutSignal(List<Signal> lstoutsignal)
        {
            // Unsubscribes from the old signals first, so they stop triggering output and a signal
            // that appears in both lists is not subscribed twice. m_OutSerialNumber is rebuilt
            // only by PrePareTrans.
            RemoveEvent(m_OutputSignal);
            m_OutputSignal.Clear();
            m_OutputSignal.AddRange(lstoutsignal);
            AddEvent(m_OutputSignal);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="lstSignal"></param>
        protected void AddEvent(List<Signal> lstSignal)
        {
            for (int i = 0; i < lstSignal.Count; i++)
            {
                // A change on any one signal runs the handler, and the handler reads all output
                // signals together.
                lstSignal[i].EventDataChanged += RealTimeDataOutput_EventDataChanged;
                lstSignal[i].EventDelSignal += RealTimeDataOutput_EventDelSignal;
            }
        }
        /// <summary>
        /// 去掉添加事件
        /// </summary>
        /// <param name="lstSignal"></param>
        protected void RemoveEvent(List<Signal> lstSignal)
        {
            for (int i = 0; i < lstSignal.Count; i++)
            {
                lstSignal[i].EventDataChanged -= RealTimeDataOutput_EventDataChanged;
                lstSignal[i].EventDelSignal -= RealTimeDataOutput_EventDelSignal;
            }
        }
        /// <summary>
        /// 删除信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RealTimeDataOutput_EventDelSignal(object sender, SignalEventArgs e)
        {
            for (int i = 0; i < m_OutputSignal.Count; i++)
            {
                // Matches by serial number and removes only the first match.
                if (m_OutputSignal[i].GetSerialNumber() == e.datachangesignal.GetSerialNumber())
                {
                    m_OutputSignal.Remove(m_OutputSignal[i]);
                    return;
                }
                else
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// 数据改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RealTimeDataOutput_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // Nothing is sent when output is off, the list is empty, or PrePareTrans has not
            // enabled transfer.
            if (m_bOutput == false || m_OutputSignal.Count == 0 || m_bTrans == false) return;
            int nout;
            bool bReset;
            // datapos lists the blocks to read across all output signals; nout is passed on to
            // SetPosCount and to each read.
            List<DATAPOS> datapos = m_ProcessData.GetSyncPos(m_OutputSignal, out nout, out bReset);
            if (datapos.Count == 0)
            {
                return;
            }
            // The end of the last block is its start plus its count; for example, start 2000 with
            // count 500 gives 2500, which is stored through SetPosCount with nout.
            long nMappos = datapos[datapos.Count - 1].nTotalDataPos + datapos[datapos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nout, nMappos);

            // One dictionary serves every block, and each signal's serial-number key is
            // overwritten for each block.
            Dictionary<string, float[]> dicData = new Dictionary<string, float[]>();
            for (int i = 0; i < datapos.Count;i++ )
            {
                bool bSend = true;
                long nCount = 0;
                for (int j = 0; j < m_OutputSignal.Count; j++)
                {
                    float[] arrbuffer = null;
                    float[] arrtime = null;
                    long nEndPos = m_OutputSignal[j].ReadSerialDataFromBuffer(nout, datapos[i].nTotalDataPos, datapos[i].nPerDataCount, ref arrbuffer, ref arrtime, false);
                    dicData[m_OutputSignal[j].GetSerialNumber()] = arrbuffer;
                    // The first signal's end position is the reference for the block. If another
                    // signal ends elsewhere, for example 2500 against 2480, the block is not sent
                    // and the remaining signals are not read.
                    if (j == 0)
                    {
                        nCount = nEndPos;
                    }
                    else if (nEndPos != nCount)
                    {
                        bSend = false;
                        break;
                    }
                }
                if (bSend)
                {
                    // The shared end position is cast to int and passed as the count.
                    SendOutputData((int)nCount, dicData);
                }
            }
        }

        /// <summary>
        /// 是否支持谈质量输出
        /// </summary>
        /// <returns></returns>
        protected bool IsSupportOutput()
        {
            int nMultiCard;
            // Output is supported only when this call sets nMultiCard to 1 and the status query
            // for source 1 reports protocol type 1. Every other combination returns false.
            m_HardWareControl.IsSupportValrolorOutData(out nMultiCard);
            m_HardWareControl.GetOutDataSourceStatusEx(1, out int nProtocolType, out string UsedHardwareID, out int nMultiCollectCardMode);
            if (nMultiCard == 1)
            {
                if (nProtocolType == 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
