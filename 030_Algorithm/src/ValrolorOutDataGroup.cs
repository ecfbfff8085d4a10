namespace Algorithm
{
    /// <summary>
    /// 莫格输出通道组（类型12）
    /// </summary>
    public class ValrolorOutDataGroup : OutDataGroup
    {
        public ValrolorOutDataGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.ValrolorOutData;
        }

        protected override string FilePrefix { get { return "ValrolorOut"; } }
        protected override string FileSuffix { get { return ".ValrolorOut"; } }
    }
}
