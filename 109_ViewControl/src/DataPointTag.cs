/*
 * Holds an index together with a double result in two public fields, both set once by the
 * constructor.
 */
using System.Windows.Controls;
using System.Windows.Threading;

namespace ViewControl
{
    /// <summary>
    /// 为了创建DataPoint的实例
    /// </summary>
    internal class DataPointTag
    {
        public int m_Index;
        public double m_Result;

        public DataPointTag(int index, double result)
        {
            m_Index = index;
            m_Result = result;
        }
    }
}
