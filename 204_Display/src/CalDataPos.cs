/*
 * Turns a data value into a position count by dividing it by the line's m_dbDelta step and
 * truncating toward zero. The base class treats negative values as zero, while CalDataPos_Cor
 * skips that clamp and shifts the result by the block size.
 */
using DisplayCommon;

namespace Display
{
    public class CalDataPos
    {
        public LineCoordData m_LineCoordData;
        public virtual long GetPosInFileFromValue(double dbValue)
        {
            double dbUnit;
            if (dbValue < 0)
            {
                dbUnit= 0;
            }
            else
            {
            dbUnit = dbValue;
            }
            double dbInterval = m_LineCoordData.m_dbDelta;
            return (long)(dbUnit / dbInterval);

        }      
    }
    public class CalDataPos_Cor : CalDataPos
    {
        public override long GetPosInFileFromValue(double dbValue)
        {
            long nPosition = m_LineCoordData.m_Position.BlockSize;
            double dbInterval = m_LineCoordData.m_dbDelta;
            // Equals (long)(dbValue / dbInterval) + BlockSize - 1, so with value 10, delta 2 and
            // BlockSize 4 the result is 5 + 3 = 8.
            return (long)(dbValue / dbInterval) - (-nPosition + 1);
        }
    }
}
