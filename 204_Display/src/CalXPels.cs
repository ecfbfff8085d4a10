
/*
 * Base X-axis converter whose screen-position and pixel-lookup methods return 0 for subclasses to
 * override. It forwards file-position lookups to m_CalDataPos and inverts the linear pixel
 * mapping.
 */
namespace Display
{
    public class CalXPels:CalPels
    {
        public CalDataPos m_CalDataPos;
        public virtual int GetXAxisScreenPosition(double dbXValue)
        {
            return 0;
        }
        public virtual float GetXAxisScreenFltPosition(double dbXValue)
        {
            return 0;
        }
        public virtual long GetDataPositionFromPels(int nXPels, int nYPels)
        {
            return 0;
        }
        public long GetPosInFileFromValue(double dbValue)
        {
            return m_CalDataPos.GetPosInFileFromValue(dbValue);
        }
        public bool GetXValueFromPels(int nXPels,out double dbValue)
        {
            // A ratio below 1e-20, including zero or negative, is rejected to avoid dividing by
            // it. Otherwise base 50, ratio 2 and pixel 150 give 50.
            if (m_Information.m_dbSingleRatioX < 0.00000000000000000001)
            {
                dbValue = 0;
                return false;
            }
            dbValue = (nXPels - m_Information.m_lGraphBaseLineX) / m_Information.m_dbSingleRatioX;


            // dbValue keeps the computed value even when false is returned for falling outside the
            // int range.
            if (dbValue > int.MaxValue || dbValue < int.MinValue)
                return false;

            return true;
        }
    }
}
