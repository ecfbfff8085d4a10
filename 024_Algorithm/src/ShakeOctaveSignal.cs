// Written from its callers (ShakeAlgorithm, OctaveSignalDeal): no file of the project holds it.
namespace Algorithm
{
    /// <summary>
    /// 1/3倍频程结果信号：one weighted 1/3-octave spectrum per analysis block of one channel.
    /// </summary>
    class ShakeOctaveSignal : Signal
    {
        //通道序号(0起)
        int m_DataIndex;

        public ShakeOctaveSignal()
        {
            m_SignalAttri = new ShakeOctaveAttri();
            m_Header = new ShakeOctaveHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_OCTAVE;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public ShakeOctaveAttri GetOctaveAttri()
        {
            return (ShakeOctaveAttri)m_SignalAttri;
        }

        public ShakeOctaveHeader GetOctaveHeader()
        {
            return (ShakeOctaveHeader)m_Header;
        }

        public void UpdateDataIndex(int dataIndex)
        {
            m_DataIndex = dataIndex;
        }

        public int GetDataIndex()
        {
            return m_DataIndex;
        }
    }

    /// <summary>
    /// 总值结果信号：one weighted total per analysis block of one channel.
    /// </summary>
    class ShakeTotalSignal : Signal
    {
        int m_DataIndex;

        public ShakeTotalSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_TOTAL;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public void UpdateDataIndex(int dataIndex)
        {
            m_DataIndex = dataIndex;
        }

        public int GetDataIndex()
        {
            return m_DataIndex;
        }
    }

    /// <summary>
    /// 倍频程信号属性：the channel's weighting parameters.
    /// </summary>
    class ShakeOctaveAttri : SignalAttri
    {
        public ShakeAlgParam m_AlgParam = new ShakeAlgParam();

        public override SignalAttri Clone()
        {
            ShakeOctaveAttri attri = (ShakeOctaveAttri)base.Clone();
            if (m_AlgParam != null)
                attri.m_AlgParam = m_AlgParam.Clone();
            return attri;
        }
    }

    /// <summary>
    /// 倍频程信号文件头：the channel id, indicator type and weight type it was computed with.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    class ShakeOctaveHeader : SignalHeader
    {
        public int m_ShakeID;
        public int m_ShakeType;
        public int m_WeightType;

        public void UpdateHeader(ShakeOctaveAttri attri)
        {
            if (attri == null || attri.m_AlgParam == null)
                return;
            m_ShakeID = attri.m_AlgParam.m_ShakeID;
            m_ShakeType = attri.m_AlgParam.m_nShakeType;
            m_WeightType = attri.m_AlgParam.m_WeightType;
        }
    }

    /// <summary>
    /// 振动分析的信号及算法类型：the result signals' types are those of SIGNAL_TYPE; the algorithm
    /// type is the one ShakeGroup.CreateDHAlgorithm builds again when a saved group loads.
    /// </summary>
    enum EM_DETECT_TYPE
    {
        DETECT_TL_SHAKE = ShakeDefine.Shake_ALGORITHM,
        DETECT_TL_OCT = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_OCTAVE,
        DETECT_TL_SPLTOTAL = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_TOTAL,
        DETECT_TL_SYNTHESIS = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_COMPREHENSIVE,
        DETECT_TL_COMFORTBILITY = SIGNAL_TYPE.SIGNAL_TYPE_SHAKE_FEELING,
    }

    /// <summary>
    /// 分析模型分组 (ShakeDefine.Shake_GROUP)
    /// </summary>
    public enum ShakeGroupType
    {
        Shake = ShakeDefine.Shake_GROUP,
    }

    /// <summary>
    /// 组内分析模型 (ShakeDefine.Shake_ALGORITHM)
    /// </summary>
    public enum ShakeAlgorithmType
    {
        Shake = ShakeDefine.Shake_ALGORITHM,
    }

    /// <summary>
    /// 振动指标：ids 0 to 8 (ShakeAlgParam.UpdateShakeType), one per channel; Cout is their count.
    /// </summary>
    public enum ShakeType
    {
        Desplacement = 0,
        Cout = 9,
    }

    /// <summary>
    /// 信号状态：STARTED is the status SetAlgSignalStatus forces on when an offline run writes new files.
    /// </summary>
    enum SIGNAL_STATUS
    {
        STARTED = SignalAttri.SIGNAL_STATUS_ON,
    }
}
