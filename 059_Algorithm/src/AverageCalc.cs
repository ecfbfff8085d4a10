/*
 * Keeps the arithmetic mean of the last float array passed in, starting at zero and kept until
 * reset or recalculated.
 */
using System.Linq;

namespace Algorithm
{
   public partial class AverageCalc
    {
       private double m_avgtem ;
       
        public AverageCalc()
        {
            ResetAverageValue();
        }
       
       /// <summary>
       /// 清零平均值
       /// </summary>
       public void ResetAverageValue()
       {
           m_avgtem = 0;
       }

        public double GetAverageValue()
       {
           return m_avgtem;
       }
       public double CalcAverageValue(float[] pdata)
        {
            // Average throws on an empty array, so the stored mean then stays unchanged.
            m_avgtem = pdata.Average();     
            return m_avgtem;
        }        
       
    }
}
