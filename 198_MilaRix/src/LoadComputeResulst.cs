
/*
 * Holds one load-calculation record: an id, identifying names, a spectral-line count, a frequency
 * and the complex load data. Every value is fixed by the constructor and read back through Get
 * methods. GetpdFloatLoadForce turns the complex array into an interleaved real/imaginary float
 * array each time it is called.
 */
namespace MilaRix
{
    /// <summary>
    /// 载荷计算的结果
    /// </summary>
    public class LoadComputeResulst
    {
        private int m_Id;  //载荷计算结果的id
        private string m_TargetName;
        private string m_GongKuangName;
        private string m_FrameName;
        private float m_Frequency; //该记录所属的频率
        /// <summary>
        /// Kept as passed in; it is not compared with the length of the load array.
        /// </summary>
        private int m_nSpecLines;
        private string m_LoadName;
        /// <summary>
        /// Stored by reference, so GetpdLoadForce returns the caller's original array, and changes
        /// to it show up in later float conversions.
        /// </summary>
        private Algorithm.fcomplex[] m_pdLoadForce;  //载荷计算文件中的数据
        /// <summary>
        /// Rebuilt by every call to GetpdFloatLoadForce, so arrays returned earlier keep their old
        /// values.
        /// </summary>
        private float[] m_pdFloatLoadForce;  //转化为float[]格式数据
        /// <summary>
        /// 获取载荷计算id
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
        public int GetnSpecLines()
        {
            return m_nSpecLines;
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
        /// 获取载荷计算数据
        /// </summary>
        /// <returns></returns>
        public Algorithm.fcomplex[] GetpdLoadForce()
        {
            return m_pdLoadForce;
        }

        /// <summary>
        /// 获取float格式的载荷计算数据
        /// </summary>
        /// <returns></returns>
        public float[] GetpdFloatLoadForce()
        {
            // Two floats per complex value. A null load array throws here, and an empty one yields
            // an empty array.
            m_pdFloatLoadForce = new float[m_pdLoadForce.Length * 2];
            for (int i = 0; i < m_pdLoadForce.Length; i++)
            {
                // The real part goes to slot 2i and the imaginary part to 2i+1, so {5-1i, 0+2i}
                // becomes {5, -1, 0, 2}.
                m_pdFloatLoadForce[2 * i] = m_pdLoadForce[i].re;
                m_pdFloatLoadForce[2 * i + 1] = m_pdLoadForce[i].im;
            }

            return m_pdFloatLoadForce;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="frequency"></param>
        /// <param name="pdLoadForce"></param>
        public LoadComputeResulst(int id,string target,string gongkuang,string frame,string loadname,int speclines,float frequency, Algorithm.fcomplex[] pdLoadForce)
        {
            m_Id = id;
            m_TargetName = target;
            m_GongKuangName = gongkuang;
            m_FrameName = frame;
            m_LoadName = loadname;
            m_nSpecLines = speclines;
            m_Frequency = frequency;
            m_pdLoadForce = pdLoadForce;            
        }
    }
}
