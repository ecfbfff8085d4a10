/*
 * Plain data holders for measurements: Meterage gives a unit set an ID, a name, a default unit
 * string and a unit list, while BaseMeasureInfo ties a measurement to meterage entries by integer
 * ID and to its parameters.
 */
using System;
using System.Collections.Generic;

namespace Channel
{
    public class Meterage
    {
        public int m_nID;
        public String m_strName;
        public String m_strDefUnit;


        public List<String> lstUnt;

        /// <summary>
        /// Creates the unit list empty, so units can be added without a null check.
        /// </summary>
        public Meterage()
        {
            lstUnt = new List<String>();
        }
    }

    public class MeasuerParam
    {
      
        public int ParamID;
        public string Name;
         /// <summary>
         /// Leaves ParamID at 0 and Name null.
         /// </summary>
         public MeasuerParam() 
         {
            
         }
        
    }

    public class BaseMeasureInfo
    {
        public int m_nID;
        public string m_strName;
        public int m_nDefMeterageID;

        /// <summary>
        /// Holds integer IDs, not Meterage objects.
        /// </summary>
        public List<int> lstMeterage;
        public List<MeasuerParam> lstParam;

        public BaseMeasureInfo()
        {
            lstMeterage = new List<int>();
            lstParam = new List<MeasuerParam>();
        }
   }
}
