/*
 * Holds the per-line display state and the statistics for one line. It keeps coordinate conversion
 * ratios, precision settings, base lines and axis unit text. Its statistics come in two forms: an
 * array indexed like the stat item names, and separate named values. It also stores arrays of
 * peak, valley and square-wave point numbers. The constructor only sets starting values, and other
 * code fills in the real ones.
 */
namespace Display
{
    public class Information
    {
        public double m_dbSingleRatioY; //Y意义下的坐标转化比率

        public double m_dbSingleRatioX; //X意义下的坐标转化比率

        public int m_nSinglePrecisionLogX; //自动精度

        public int m_nSinglePrecisionLogY; //自动精度

        public long m_lGraphBaseLineY; //GraphBaseLine

        public long m_lGraphBaseLineX; //在slide的时候

        public double[] m_fltStatValue;
        public double m_fltValueMax; //最大值
        public double m_fltValueMin; //最小值
        public double m_fltValueAve; //平均值
        public double m_fltValueVir; //有效值
        public double m_fltValueCrest; //峰值系数
        public double m_fltValueForm; //波形系数
        public double m_fltValueSkewness; //偏度指标
        public double m_fltValueKurtosis; //峭度指标
        public double m_fltValueSze; //波形熵值
        public double m_fltValueTotal; //功率
        public double m_fltValueSlope; //斜度
        public double m_fltValueVir1; //有效值（不去基线）
        public double m_fltValuePulse; //脉冲因子
        public double m_fltValueClf; //裕度
        public long[] m_aPeakList; //峰值方波点号
        public string m_strXUnit; //显示的横轴单位
        public string m_strYUnit; //显示的纵轴单位
        public long[] m_aFzUpList; //峰值方波点号
        public long[] m_aFzDownList; //谷值方波点号
        public float m_aFz; //方波低频
        public long[] m_aValleyList; //谷值点号

        public Information()
        {
            // Both axes start with the same precision setting, and the X and Y conversion ratios
            // both start at 1.0.
            m_nSinglePrecisionLogX = -10; //自动精度
            m_nSinglePrecisionLogY = -10; //纵轴也自动精度用
            m_dbSingleRatioY = 1.0; //Y意义下的坐标转化比率
            m_dbSingleRatioX = 1.0; //X意义下的坐标转化比率
            // The Y base line starts at 100 and the X base line starts at 0, so the two axes do
            // not share a starting offset.
            m_lGraphBaseLineY = 100;
            m_lGraphBaseLineX = 0; //在slide的时候

            // The array gets one slot per entry of ViewDefine.StatItemName, so index i of
            // m_fltStatValue matches the stat item name at index i. If that name list grows, this
            // array grows with it.
            m_fltStatValue = new double[ViewDefine.StatItemName.Length];
            for (int i = 0; i < ViewDefine.StatItemName.Length; i++)
                m_fltStatValue[i] = 0;

            m_fltValueMax = 0;
            m_fltValueMin = 0;
            m_fltValueAve = 0;
            m_fltValueVir = 0;
            m_fltValueCrest = 0;
            m_fltValueForm = 0;
            m_fltValueSkewness = 0;
            m_fltValueKurtosis = 0;
            m_fltValueSze = 0;
            m_fltValueTotal = 0;
            m_fltValueSlope = 0;
            m_fltValueVir1 = 0;
            m_fltValuePulse = 0;
            m_fltValueClf = 0;
            // Each point-number list starts with room for exactly 10 entries, and each entry
            // starts at zero.
            m_aPeakList = new long[10];
            m_aFzUpList = new long[10];
            m_aFzDownList = new long[10];
            m_aValleyList = new long[10];
        }
    }
}
