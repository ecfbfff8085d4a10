namespace DrateZa
{
    /// <summary>
    /// EIS数据信息
    /// </summary>
    public struct EISData
    {
        /// <summary>
        /// 阻抗实部
        /// </summary>
        public float Zre;

        /// <summary>
        /// 阻抗虚部
        /// </summary>
        public float Zim;

        /// <summary>
        /// 阻抗
        /// </summary>
        public float ZValue;

        /// <summary>
        /// 频率
        /// </summary>
        public float Freq;

        /// <summary>
        /// 角度
        /// </summary>
        public float JiaoDu;

        /// <summary>
        /// Requires an array of at least 5 elements in the order Zre, Zim, ZValue, Freq, angle. A
        /// shorter array throws IndexOutOfRangeException.
        /// </summary>
        public EISData(float[] data)
        {
            Zre = data[0];
            Zim = data[1];
            ZValue = data[2];
            Freq = data[3];
            JiaoDu = data[4];
        }
    }
}
