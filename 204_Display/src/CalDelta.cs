/*
 * Base delta calculator whose default GetDelta always returns zero.
 */
namespace Display
{
    public class CalDelta
    {
        public OriginDataCondition m_OriginDataCondition;
        public virtual double GetDelta()
        {
            return 0;
        }
    }
}
