
/*
 * Holds one analysis record: identifying names, a spectral-line count, a frequency, and two
 * complex arrays, the load data and the data after analysis. The constructor stores every value as
 * given and the Get methods hand them back. The two float getters flatten a complex array into an
 * interleaved real/imaginary float array each time they are called.
 */
namespace MilaRix
{
    /// <summary>
    /// 分析计算的结果
    /// </summary>
    public class AnalysisResulst
    {
        private int m_Id;
        private string m_TargetName;
        private string m_GongKuangName;
        private string m_FrameName;
        private string m_RouteName;
        private float m_Frequency; //该记录所属的频率
        /// <summary>
        /// Stored exactly as passed to the constructor; nothing here checks it against the length
        /// of either complex array.
        /// </summary>
        private int m_SpecLInesSize;
        private string m_LoadName;
        /// <summary>
        /// Both complex arrays are kept by reference, not copied. Changes the caller makes to the
        /// passed arrays, or to arrays returned by the getters, are therefore seen by this object.
        /// </summary>
        private Algorithm.fcomplex[] m_pdLoadForce;
        private Algorithm.fcomplex[] m_pdAnalysisForce;  //分析计算后的数据

        /// <summary>
        /// Cache fields for the flattened arrays. Each float getter replaces its field with a fresh
        /// array on every call, so a float array returned earlier is not updated by later calls.
        /// </summary>
        private float[] m_pdFloatLoadForce;  //转化为float[]格式数据
        private float[] m_pdFloatAnalysisForce;  //转换float[]格式数据

        /// <summary>
        /// 获取id
        /// </summary>
        /// <returns></returns>
        public int GetId()
        {
            return m_Id;
        }
        /// <summary>
        /// 获取目标名称
        /// </summary>
        /// <returns></returns>
        public string GetTargetName()
        {
            return m_TargetName;
        }

        /// <summary>
        /// 获取工况名称
        /// </summary>
        /// <returns></returns>
        public string GetGongKuangName()
        {
            return m_GongKuangName;
        }

        /// <summary>
        /// 获取帧名称
        /// </summary>
        /// <returns></returns>
        public string GetFrameName()
        {
            return m_FrameName;
        }

        public string GetRouteName()
        {
            return m_RouteName;
        }

        /// <summary>
        /// 获取频率
        /// </summary>
        /// <returns></returns>
        public float GetFrequency()
        {
            return m_Frequency;
        }

        /// <summary>
        /// 获取频谱线个数
        /// </summary>
        /// <returns></returns>
        public int GetSpecLines()
        {
            return m_SpecLInesSize;
        }

        /// <summary>
        /// 获取载荷名称
        /// </summary>
        /// <returns></returns>
        public string GetLoadName()
        {
            return m_LoadName;
        }

        /// <summary>
        /// 获取载荷数据
        /// </summary>
        /// <returns></returns>
        public Algorithm.fcomplex[] GetpdLoadForce()
        {
            return m_pdLoadForce;
        }

        /// <summary>
        /// 获取分析计算后的数据
        /// </summary>
        /// <returns></returns>
        public Algorithm.fcomplex[] GetpdAnalysisForce()
        {
            return m_pdAnalysisForce;
        }

        /// <summary>
        /// 获取float格式的载荷数据
        /// </summary>
        /// <returns></returns>
        public float[] GetpdFloatLoadForce()
        {
            // The output is twice as long as the input because each complex value takes two slots.
            // A null load array throws here, and an empty one gives an empty result.
            m_pdFloatLoadForce = new float[m_pdLoadForce.Length * 2];
            for (int i = 0; i < m_pdLoadForce.Length; i++)
            {
                // The even index holds the real part and the odd index the imaginary part, so
                // loads {1+2i, 3+4i} become {1, 2, 3, 4}.
                m_pdFloatLoadForce[2 * i] = m_pdLoadForce[i].re;
                m_pdFloatLoadForce[2 * i + 1] = m_pdLoadForce[i].im;
            }
            return m_pdFloatLoadForce;
        }

        /// <summary>
        /// 获取float格式的分析数据
        /// </summary>
        /// <returns></returns>
        public float[] GetpdFloatAnalysisForce()
        {
            // Same interleaving as the load getter, applied to the analysed data: element i goes
            // to slot 2i (real) and slot 2i+1 (imaginary).
            m_pdFloatAnalysisForce = new float[m_pdAnalysisForce.Length * 2];
            for (int i = 0; i < m_pdAnalysisForce.Length; i++)
            {
                m_pdFloatAnalysisForce[2 * i] = m_pdAnalysisForce[i].re;
                m_pdFloatAnalysisForce[2 * i + 1] = m_pdAnalysisForce[i].im;
            } 
            return m_pdFloatAnalysisForce;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="frequency"></param>
        /// <param name="pdLoadForce"></param>
        /// <param name="pdAnalysisForce"></param>
        public AnalysisResulst(string target, string gongkuang, string frame,string loadname,string routename,int speclines, float frequency, Algorithm.fcomplex[] pdLoadForce, Algorithm.fcomplex[] pdAnalysisForce)
        {
            m_TargetName = target;
            m_GongKuangName = gongkuang;
            m_FrameName = frame;
            m_LoadName = loadname;
            m_RouteName = routename;
            m_SpecLInesSize = speclines;
            m_Frequency = frequency;
            m_pdLoadForce = pdLoadForce;
            m_pdAnalysisForce = pdAnalysisForce;
        }
    }
}
