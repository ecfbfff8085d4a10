namespace Channel
{
    /// <summary>
    /// 信号源波形的附加参数（WaveChanParam.m_WaveForm），由 WaveChanParam.SetWaveFormType 按波形类型创建
    /// </summary>
    public class WaveForm
    {
    }
}
