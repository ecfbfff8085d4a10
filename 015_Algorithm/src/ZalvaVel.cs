namespace ZalvaVel.Common
{
    /// <summary>
    /// 通道的播放方式(与通道样式m_nChannelStyle比较)。编号树中无处记载，选定单通道播放为0
    /// </summary>
    public enum PlayType
    {
        PLAY_SINGLE = 0,
    }
}
