namespace Algorithm
{
    /// <summary>
    /// 倒谱信号文件头
    /// </summary>
    public class CepHeader : SignalHeader
    {
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam = new WindowParam();
    }
}
