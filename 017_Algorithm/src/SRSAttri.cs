namespace Algorithm
{
    /// <summary>
    /// 冲击响应谱信号属性
    /// </summary>
    public class SRSAttri : SignalAttri
    {
        /// <summary>冲击响应谱算法参数</summary>
        public SRSParam srsParam = new SRSParam();

        public override SignalAttri Clone()
        {
            SRSAttri attri = (SRSAttri)base.Clone();
            // 参数对象各自复制一份，克隆与源不共用参数
            if (srsParam != null)
                attri.srsParam = srsParam.Clone();
            return attri;
        }
    }
}
