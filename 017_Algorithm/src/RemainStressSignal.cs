namespace Algorithm
{
    /// <summary>
    /// 残余应力信号
    /// </summary>
    public class RemainStressSignal : SerialSignal
    {
        public RemainStressSignal()
        {
            m_SignalAttri = new RemainStressAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_REMAINSTRESS;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public RemainStressAttri GetRemainStressAttri()
        {
            return (RemainStressAttri)m_SignalAttri;
        }

        // the data column the algorithm stores this result and its jump data in: its data type
        public override int GetSaveDataIndex()
        {
            return GetRemainStressAttri().m_DataType;
        }
    }
}
