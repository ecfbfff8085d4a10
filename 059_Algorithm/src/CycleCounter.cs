/*
 * Counts rising crossings of a threshold across successive blocks of floats. The count grows each
 * time values move from at or below the threshold to above it. Trigger state carries over between
 * calls, so a run spanning two blocks counts once.
 */
namespace Algorithm
{
    public class CycleCounter
    {

        public float m_fltValveValue;
        public long m_nCycleCount;
        protected bool m_bTrig;
     

        public void SetKeyValue(float keyValue)
        {
            m_fltValveValue = keyValue;
        }
        public long GetCycleCount()
        {
            return m_nCycleCount;
        }
        public void Reset()
        {
            m_nCycleCount = 0;
            m_bTrig = false;
        }


        public void CycleCounterData(float[] data)
        {

            if (data!=null)
            {
                for (int i = 0; i < data.Length;i++ )
                {
                    if (data[i] > m_fltValveValue)
                    {
                        // Example: threshold 1 and data 0,2,3,1,2 give two cycles, because the 1
                        // equals the threshold and re-arms the trigger.
                        if (!m_bTrig)
                        {
                           m_bTrig=true;
                           m_nCycleCount++;
                        }
                        continue;
                    }
                    if (m_bTrig)
                    {
                        m_bTrig = false;
                    }
                    
                }                
               
            }
            
        }
    }
}
