namespace DataConvert
{
    /// <summary>
    /// 硬件测量组类型（HardWareGroup.m_GroupType），取值与AnalysisTime.CreateGroup一致
    /// </summary>
    public enum DHAlgorithmType
    {
        Time = 0,
        Rennelia = 1,
        CAN = 2,
        GPS = 3,
        SignalSource = 4,
        PulseCount = 5,
        IO = 6,
        Video = 7,
        Audio = 8,
        OutData = 9,
        Digital = 10,
        WiFi = 11,
        ValrolorOutData = 12,
        ForceSignal = 13,
        MIC = 14,
        PCI1553 = 15,
        ValrolorIO = 16,
        OutStat = 17,
        RS422 = 18,
        PWM = 19,
        Torque = 20,
        FlexRay = 21,
        NIOutData = 22,
    }
}
