namespace Algorithm
{
    /// <summary>
    /// 电缆频谱平均信号的属性：FFT属性加上该索的参数
    /// </summary>
    public class CableFFTAttri : FFTAttri
    {
        /// <summary>索的参数</summary>
        public CableAlgParam CableAlgParam = new CableAlgParam();

        public override SignalAttri Clone()
        {
            CableFFTAttri attri = (CableFFTAttri)base.Clone();
            if (CableAlgParam != null)
                attri.CableAlgParam = CableAlgParam.Clone();
            return attri;
        }
    }
}
