namespace Algorithm
{
    /// <summary>
    /// 逆倒谱信号：与倒谱信号 CepDuplicateSignal 同为一个分析块的倒谱，读法与横轴同它
    /// </summary>
    public class CepIDuplicateSignal : CepDuplicateSignal
    {
        public CepIDuplicateSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_CEP_IDUPLICATE;
            // 文件头的类型取自属性，两者一致
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
    }
}
