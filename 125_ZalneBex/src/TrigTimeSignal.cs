using System;
using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 触发时域信号：按触发截取的源信号时域块，带传递函数分析用的加窗参数
    /// </summary>
    public class TrigTimeSignal : Signal
    {
        /// <summary>
        /// 窗类型或窗宽改变
        /// </summary>
        public event EventHandler<WindowChangedEventArgs> WindowChanged;

        public TrigTimeSignal()
            : base()
        {
            m_SignalAttri = new TrigTimeAttri();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_TRIG_TIME;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(DataBuffer.BLOCK_DATA);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public TrigTimeAttri GetTrigTimeAttri()
        {
            return (TrigTimeAttri)m_SignalAttri;
        }

        public override int GetOverlap()
        {
            TrigTimeAttri attri = GetTrigTimeAttri();
            // 仅时间窗存储(0)时有重叠
            return (attri.m_nStoreType == 0) ? attri.m_nOverlap : 0;
        }

        /// <summary>
        /// 离线时从触发块文件读，X为块内时间（与存入缓冲时相同）
        /// </summary>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime || m_DataOperator == null)
            {
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            }
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
        }

        public void SetWindowType(WIN_TYPE type)
        {
            GetTrigTimeAttri().m_WindowParam.m_nWinType = type;
            FireWindowChanged();
        }

        public void SetWindowWidth(float fltStart, float fltEnd)
        {
            WindowParam param = GetTrigTimeAttri().m_WindowParam;
            param.m_fltStartWinWidth = fltStart;
            param.m_fltEndWinWidth = fltEnd;
            FireWindowChanged();
        }

        private void FireWindowChanged()
        {
            if (WindowChanged != null)
            {
                WindowChanged(this, new WindowChangedEventArgs(this));
            }
        }
    }
}
