namespace Algorithm
{
    /// <summary>
    /// 应变数据信号
    /// </summary>
    public class YBDataSignal : SerialSignal
    {
        public YBDataSignal()
        {
            m_SignalAttri = new YBDataAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_YBData;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public YBDataAttri GetYBDataAttri()
        {
            return (YBDataAttri)m_SignalAttri;
        }

        /// <summary>
        /// 结果数据类型即本输出在存盘数据中的序号(与 YBHSignal 相同)
        /// </summary>
        public override int GetSaveDataIndex()
        {
            return GetYBDataAttri().m_DataType;
        }
    }
}
