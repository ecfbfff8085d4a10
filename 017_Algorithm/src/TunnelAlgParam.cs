/*
 * Holds a set of numeric parameters (an instance index, a screen start time and file position, a
 * current data time, two left/right position pairs, and signal and value counts) and moves them to
 * and from XML child elements. Saving and reading use the same key constants, so the element names
 * SaveAlgParamEx writes are the ones ReadAlgParamEx looks up. Clone gives an independent copy.
 */
using System.Xml;
using FlowDesigner;
using ObdeVio;

namespace Algorithm
{
    public class TunnelAlgParam
    {
        /// <summary>
        /// Public because the owning attribute class uses it as the name of the nested element that
        /// wraps these values.
        /// </summary>
        public const string XML_TUNALGPARAM = "TunAlgParam";
        /// <summary>
        /// The key strings below are the stored element names; changing one means values saved
        /// under the old name are no longer matched on reading.
        /// </summary>
        private const string XML_INSTANTINDEX = "InstantIndex";
        private const string XML_SCREENSTART = "ScreenStart";
        private const string XML_NOWDATATIME = "NowDataTime";
        private const string XML_SCREENSTARTPOS = "ScreenStartPos";
        private const string XML_FIRSTLEFT = "FirstLeft";
   

        private const string XML_FIRSTRIGHT = "FirstRight";
        private const string XML_SECONDLEFT = "SecondLeft";
        private const string XML_SECONDRIGHT = "SecondRight";
        private const string XML_NSIGNALCOUNT = "SignalCount";
        private const string XML_NVALUECOUNT = "ValueCount";



        public int m_nInstantIndex; 
        public double m_tmScreenStart; //最近显示的屏的开始时间
        public double m_tmNowDataTime;  //现在数据到达到什么时刻
       

        public long m_nScreenStartPos; //最近显示的屏的开始文件位置
       
        //第一次定位、长度
        public long m_nFirstLeft;
        public long m_nFirstRight;
        //第二次定位、长度
        public long m_nSecondLeft;
        public long m_nSecondRight;


        public int m_nSignalCount;

        public int m_nValueCount;

        public TunnelAlgParam()
        { 
           
             m_nInstantIndex=0;
             m_tmScreenStart=0.0;
             m_tmNowDataTime=0.0;
             
             m_nScreenStartPos=0;

             m_nSignalCount = 0;
             // Value count starts at 3 while every other field starts at zero; the two left/right
             // pairs keep the default zero of long fields.
             m_nValueCount = 3;
        }

    
        public void SaveAlgParamEx(XmlElement node)
        {
            node.AddChild(XML_INSTANTINDEX, m_nInstantIndex);

            node.AddChild(XML_SCREENSTART, m_tmScreenStart);
            node.AddChild(XML_NOWDATATIME, m_tmNowDataTime);

            node.AddChild(XML_SCREENSTARTPOS, m_nScreenStartPos);

            node.AddChild(XML_FIRSTLEFT, m_nFirstLeft);
            node.AddChild(XML_FIRSTRIGHT, m_nFirstRight);

            node.AddChild(XML_SECONDLEFT, m_nSecondLeft);
            node.AddChild(XML_SECONDRIGHT, m_nSecondRight);

            node.AddChild(XML_NSIGNALCOUNT, m_nSignalCount);
            node.AddChild(XML_NVALUECOUNT, m_nValueCount); 
        }

        /// <summary>
        /// Reads each field back by the same key used in SaveAlgParamEx, passing the field by ref
        /// so the helper can store into it directly.
        /// </summary>
        public void ReadAlgParamEx(XmlNode node)
        {
 
            node.GetValue(XML_INSTANTINDEX, ref m_nInstantIndex);

            node.GetValue(XML_SCREENSTART, ref m_tmScreenStart);
            node.GetValue(XML_NOWDATATIME, ref m_tmNowDataTime);



            node.GetValue(XML_SCREENSTARTPOS, ref m_nScreenStartPos);

            node.GetValue(XML_FIRSTLEFT, ref m_nFirstLeft);
            node.GetValue(XML_FIRSTRIGHT, ref m_nFirstRight);

            node.GetValue(XML_SECONDLEFT,ref m_nSecondLeft);
            node.GetValue(XML_SECONDRIGHT, ref m_nSecondRight);

            node.GetValue(XML_NSIGNALCOUNT, ref m_nSignalCount);

            node.GetValue(XML_NVALUECOUNT, ref m_nValueCount);
         }

        public TunnelAlgParam Clone()
        {

            // MemberwiseClone is a shallow copy, but every field is an int, long or double, so the
            // copy shares no state with the original.
            return this.MemberwiseClone() as TunnelAlgParam;
            
        
        }
 

    }
}
