/*
 * Groups a list of entries with the analysis objects and trigger values for one swept run. Each
 * entry pairs a serial number with its own data operator, and the constructor creates the list and
 * the four analysis objects up front.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class SweptDesInfo
    {
        public List<DesFile> m_DesOperator;
       
        public SpecLineSaoFreq m_Alg;
        public PeriodSaoFreq m_CycAlg;
        public OverlapBlockData m_Block;
        public ProcessData m_Processdata;
        public long m_TrigPos;
        public int m_BlockCount;
        public float m_ValidSpeed;
        public float m_TrigTime;

 
        /// <summary>
        /// Only each entry's serial number is copied. The copy's operators and analysis objects are
        /// new defaults from the constructor, and its trigger, count, speed and time fields stay
        /// zero.
        /// </summary>
        public SweptDesInfo Clone()
        {
            SweptDesInfo temp = new SweptDesInfo();

            for (int i = 0; i < m_DesOperator.Count; i++)
            {
                DesFile d = new DesFile();
                d.m_DesSignalSerialNumber = m_DesOperator[i].m_DesSignalSerialNumber;
               
                temp.m_DesOperator.Add(d);
            }


            return temp;
        }
        public SweptDesInfo()
        {
            m_DesOperator = new List<DesFile>();
            
            m_Alg = new SpecLineSaoFreq();
            m_CycAlg = new PeriodSaoFreq();
            m_Block = new OverlapBlockData();
            m_Processdata = new ProcessData();
        }
       
        
    }
    public class DesFile
    {
        public string m_DesSignalSerialNumber;  // 序号
        public SourceDataOperator m_TargetOperator = new SourceDataOperator(); // 数据算子
    }
   

   
}
