namespace Algorithm
{
    /// <summary>
    /// FFTW 2 变换方向(fftw_direction),传给 KKFFT.fftw_create_plan
    /// </summary>
    public enum FftwDirection
    {
        Forward = -1
    }

    /// <summary>
    /// FFTW 2 计划标志(FFTW_ESTIMATE 等),传给 KKFFT.fftw_create_plan
    /// </summary>
    public enum FftwFlags
    {
        Estimate = 0
    }
}
