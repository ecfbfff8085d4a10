namespace Channel
{
    /// <summary>
    /// 距离测量通道参数
    /// </summary>
    public class DistanceChnParam : SignalBaseParam
    {
        public bool m_bNewVersion;          //新版本的距离数据格式
    }
}
