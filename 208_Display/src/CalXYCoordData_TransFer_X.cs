/*
 * Reads one block of coordinate and associated values from the buffer or the file, as
 * m_AxisDataCondition decides, then replaces the coordinates with the output of
 * GetCoord_Spectrum.GetReal.
 */
using Algorithm;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CalXYCoordData_TransFer_X : CalYCoordData
    {
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public override int GetBlockData(int nBlockIndex, int iStart, int iCount, out float[] aCoordData, out float[] AssociateData, bool bOrigin) 
        { 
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

            float[] copysource = null;
            // Only the coordinates pass through GetReal; AssociateData is returned as read, and
            // the returned count is the length of GetReal's result.
            GetCoord_Spectrum.GetReal(aCoordData, ref copysource);
            aCoordData = copysource;

            return aCoordData.Length; 
        }
    }
}
