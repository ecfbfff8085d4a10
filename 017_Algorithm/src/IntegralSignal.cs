/*
 * A serial signal that stores its data and uses integral-specific attribute and header objects.
 * Both file readers delegate to the base reader and then, unless the signal is real-time, multiply
 * every returned Y value by the attribute's coefficient. Parameter queries report which integral
 * type the header holds.
 */
using System.Collections.Generic;

namespace Algorithm
{
    public class IntegralSignal : SerialSignal
    {
        /// <summary>
        /// The getters below cast to the integral subclasses, so these objects must be of those
        /// types. The header's signal type is copied from the attribute so the two match.
        /// </summary>
        public IntegralSignal()
        {
            this.m_SignalAttri = new IntergralAttri();
            this.m_Header = new IntergralHeader();
            this.m_SignalAttri.m_SignalType = 6;
            this.m_Header.m_SignalType = this.m_SignalAttri.m_SignalType;
            this.m_SignalAttri.m_IsInside = false;
            this.m_SignalAttri.m_IsStoreData = true;
            this.m_DataBuffer = new DataBuffer(0);
        }

        public IntergralAttri GetIntergralAttri()
        {
            return ((IntergralAttri)(this.m_SignalAttri));
        }
        public IntergralHeader GetIntergralHeader()
        {
            return ((IntergralHeader)(this.m_Header));
        }

        /// <summary>
        /// Only Y values are scaled; X values and positions come back as the base reader gave them.
        /// For example, with a coefficient of 0.5, a stored value of 2.0 is returned as 1.0.
        /// </summary>
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            long rc = base.GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);


            if (!this.m_SignalAttri.m_IsRealTime)
            {
                float coeff = this.GetIntergralAttri().m_AlgParam.m_fltCoief;
                // A null Y buffer is skipped, and the base result is still returned.
                if (lstYData != null)
                {
                    for (int i = 0; i < lstYData.Length; i++)
                    {
                        lstYData[i] *= coeff;
                    }
                }
            }
            return rc;
        }

        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            long rc = base.GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);

            if (!this.m_SignalAttri.m_IsRealTime)
            {
                float coeff = this.GetIntergralAttri().m_AlgParam.m_fltCoief;
                for (long i = 0; i < lstYData.Length; i++)
                {
                    lstYData[i] *= coeff;
                }
            }
            return rc;
        }

        /// <summary>
        /// Answers only "IsIntegral1" and "IsIntegral2" by comparing the header's integral type to
        /// 1 or 2. Any other name returns false and sets Value to an empty string.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            bool rc = false;
            switch (strParamName)
            {
                case "IsIntegral1":
                    Value = (this.GetIntergralHeader().m_nIntegralType == 1);
                    rc = true;
                    break;
                case "IsIntegral2":
                    Value = (this.GetIntergralHeader().m_nIntegralType == 2);
                    rc = true;
                    break;
                default:
                    {
                        Value = "";
                        rc = false;
                    }
                    break;
            }
            return rc;
        }
    }
}
