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

        /// <summary>
        /// 存盘的第nBlockIndex次触发的块读回，同存盘块信号(EnvelopeWaveSignal)
        /// </summary>
        public override int ReadBlockDataFromFile(int nBlockIndex, int iStart, int nCount, ref float[] lstYData, ref float[] lstXData)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadBlockDataFromFile(nBlockIndex, iStart, nCount, ref lstYData, ref lstXData);
            nCount = m_DataOperator.ReadBlockData(nBlockIndex, iStart, nCount, ref lstYData, 1, 0);
            CalXData(iStart, nCount, ref lstXData);
            return nCount;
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
