namespace Algorithm
{
    /// <summary>
    /// 报警信号
    /// </summary>
    public class AlaramSignal : Signal
    {
        public AlaramSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_ALARM;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        private SourceDataOperator m_PosOperator;

        /// <summary>
        /// 设置读取数据位置所用的数据操作对象
        /// </summary>
        public void SetPosOperator(SourceDataOperator oper)
        {
            m_PosOperator = oper;
        }
    }
}
