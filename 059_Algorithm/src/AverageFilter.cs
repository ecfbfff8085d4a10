/*
 * Builds a moving-average filter: Design fills nOrder equal coefficients of 1/nOrder (order 4
 * gives 0.25 each), and GetNumerator returns that same array.
 */
namespace Algorithm
{
    public class AverageFilter : ClassicFilter
    {
        protected double[] m_pCoeffic;
        public override int Design(int nOrder)
        {
            int i;
            m_pCoeffic = new double[nOrder];
            for (i = 0; i < nOrder; i++)
            {
                m_pCoeffic[i] = (double)1.0 / nOrder;
            }
            return 1;
        }
        public override double[] GetNumerator()
        {
            return this.m_pCoeffic;
        }
    }
}
