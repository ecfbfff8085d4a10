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
       
        public double GetAverageValue()
       {
           return m_avgtem;
       }
       /// <summary>
       /// Enumerable.Average throws on an empty array. The result is stored for GetAverageValue.
       /// </summary>
       public double CalcAverageValue(float[] pdata)
        {
            m_avgtem = pdata.Average();     
            return m_avgtem;
        }        
       
    }
}
