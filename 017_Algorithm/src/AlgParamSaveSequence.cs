namespace Algorithm
{
    /// <summary>
    /// 倍频程参数存储顺序(OctaveAlgParam.SaveAlgParam 按 1 到 28 依次写出)；按 SaveAlgParam 中各项的先后编号
    /// </summary>
    public enum AlgParamSaveSequence
    {
        AnalysisBlcokSize = 1,
        OctaveType,
        WeightType,
        OctaveHighIndex,
        OctaveLowIndex,
        StartPos,
        CenterFreqNum,
        StartFreq,
        EndFreq,
        IsAverage,
        ExpValue,
        AverageType,
        WindowParam,
        Overlap,
        nSpectrumType,
        bMaxValue,
        bTenValue,
        bDbAmp,
        dDB,
        strDBRefMeterage,
        bFreqValueNotAddWeight,
        m_bManualAverageCount,
        m_ManualAverageCount,
    }
}
