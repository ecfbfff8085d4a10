/*
 * Reads a block of coordinate and associated values for the analysis view and applies m_TransDb to
 * the coordinates when it is set. File reads are returned whole with the file count, while
 * buffered reads are filtered so that only points with a nonzero associated value survive.
 */
using Algorithm;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Display
{
    public class CalYCoordDataAnalysis_SaoAMP : CalYCoordDataAnalysis
    {
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public override int GetBlockData(int nBlockIndex, int iStart, int nCount, out float[] aCoordData, out float[] AssociateData, bool bOrigin) 
        { 
            if (!m_AxisDataCondition.IsReadDataFromBuffer()) 
            { 
                aCoordData = null; 
                AssociateData = null; 
                // The file path keeps every point and returns the count reported by the file read.
                int nFileCount = m_AxisDataCondition.GetBlockDataFromFile(nBlockIndex, iStart, nCount, ref aCoordData, ref AssociateData); 
                if (m_TransDb != null) 
                { 
                    m_TransDb.ProcessCoordData(ref aCoordData); 
                } 
                return nFileCount; 
            } 
            float[] associateBuffer = null; 
            float[] coordBuffer = null; 
             
            int nReadCount = m_AxisDataCondition.GetBlockDataFromBuffer(nBlockIndex, iStart, nCount, ref coordBuffer, ref associateBuffer); 
            // An empty buffer read yields empty arrays rather than nulls, with a count of 0.
            if (nReadCount == 0) 
            { 
                aCoordData = new float[0]; 
                AssociateData = new float[0]; 
                return 0; 
            } 
            List<float> listAssociate = new List<float>(); 
            List<float> listCoord = new List<float>(); 
            // Drops each point whose associated value is zero, keeping the pairs aligned. For
            // example, associated [0, 2, 0, 5] with coordinates [a, b, c, d] gives [2, 5] and [b,
            // d]. The loop indexes coordBuffer by the associated length, so it needs coordBuffer
            // at least that long.
            for (int i = 0; i < associateBuffer.Length; i++) 
            { 
                if (associateBuffer[i] == 0) 
                    continue; 
                listAssociate.Add(associateBuffer[i]); 
                listCoord.Add(coordBuffer[i]); 
            } 
            aCoordData = listCoord.ToArray(); 
            AssociateData = listAssociate.ToArray(); 
            if (m_TransDb != null) 
            { 
                m_TransDb.ProcessCoordData(ref aCoordData); 
            } 
            // The buffered path returns -1 instead of a count, so callers must read the array
            // lengths.
            return -1; 
        } 
    }
}
