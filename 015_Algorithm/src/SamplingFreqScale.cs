namespace Algorithm
{
    /// <summary>
    /// 采样频率(Hz)
    /// </summary>
    public enum SamplingFreqScale
    {
        SAMPLINGFREQ_1kHz = 1000,
    }
}
