namespace Algorithm
{
    /// <summary>
    /// AE保存设置信号
    /// </summary>
    public class AESaveSetSignal : Signal
    {
        public AESaveSetSignal()
        {
            m_SignalAttri = new AESaveSetAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_AESAVESET;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public AESaveSetAttri GetAESaveSetAttri()
        {
            return (AESaveSetAttri)m_SignalAttri;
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
