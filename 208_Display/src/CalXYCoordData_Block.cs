/*
 * Fetches one block of coordinate and associated values from m_AxisDataCondition, reading its
 * buffer when it reports buffered data and the file otherwise.
 */
using Algorithm;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CalXYCoordData_Block : CalYCoordData
    {
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public override int GetBlockData(int nBlockIndex, int iStart, int iCount, out float[] aCoordData, out float[] AssociateData, bool bOrigin) 
        { 
            aCoordData = null; 
            AssociateData = null; 
            bool bReadFromBuffer = m_AxisDataCondition.IsReadDataFromBuffer(); 
            if (!bReadFromBuffer) 
            { 
                m_AxisDataCondition.GetBlockDataFromFile(nBlockIndex, iStart, iCount, ref aCoordData, ref AssociateData); 
            } 
            else 
            { 
                m_AxisDataCondition.GetBlockDataFromBuffer(nBlockIndex, iStart, iCount, ref aCoordData, ref AssociateData); 
            } 
            // The count comes from the coordinate array itself, so the value returned by either
            // read call is ignored.
            return aCoordData.Length; 
        } 
    }
}
