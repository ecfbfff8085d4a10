/*
 * Reads one block of coordinate and associated values from the buffer or the file, as
 * m_AxisDataCondition decides, then replaces the coordinates with the output of
 * GetCoord_Spectrum.GetImg.
 */
using Algorithm;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CalXYCoordData_TransFer_Y : CalYCoordData
    {
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public override int GetBlockData(int nBlockIndex, int iStart, int iCount, out float[] aCoordData, out float[] AssociateData, bool bOrigin) 
        {
            float[] copysource = null;
            aCoordData = null;
            AssociateData = null;
            if (m_AxisDataCondition.IsReadDataFromBuffer())
            {
                m_AxisDataCondition.GetBlockDataFromBuffer(nBlockIndex, iStart, iCount, ref aCoordData, ref AssociateData);
            }
            else
            {
                m_AxisDataCondition.GetBlockDataFromFile(nBlockIndex, iStart, iCount, ref aCoordData, ref AssociateData);
            }

            // Only the coordinates pass through GetImg; AssociateData is returned as read, and the
            // returned count is the length of GetImg's result.
            GetCoord_Spectrum.GetImg(aCoordData, ref copysource);
            aCoordData = copysource;

            return aCoordData.Length; 
        }
    }
}
