namespace Algorithm
{
    /// <summary>
    /// 剪切波速信号
    /// </summary>
    public class ShearWaveSpeedSignal : Signal
    {
        public ShearWaveSpeedSignal()
        {
            m_SignalAttri = new ShearWaveSpeedAttri();
            m_Header = new SignalHeader();
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SHEARWAVESPEED;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public ShearWaveSpeedAttri GetShearWaveSpeedAttri()
        {
            return (ShearWaveSpeedAttri)m_SignalAttri;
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
