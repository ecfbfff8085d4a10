namespace Algorithm
{
    /// <summary>
    /// NI输出通道组（类型22）
    /// </summary>
    public class NIOutDataGroup : OutDataGroup
    {
        public NIOutDataGroup()
        {
            m_GroupType = (int)DataConvert.DHAlgorithmType.NIOutData;
        }

        protected override string FilePrefix { get { return "NIOut"; } }
        protected override string FileSuffix { get { return ".NIOut"; } }
    }
}
