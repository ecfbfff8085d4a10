/*
 * A serial signal whose attributes hold over-limit settings. The constructor builds the header,
 * the attributes and an empty data buffer, then copies the signal type into the header so both
 * agree. The two read overrides pass to the base file reader with a fixed first argument of 0.
 * GetParamValue exposes the over-limit colour and value by name.
 */
using System.Collections.Generic;

namespace Algorithm
{
    class OverLimitSignal:SerialSignal
    {
       public OverLimitSignal()
            :base()
       {
           m_Header=new OverLimitHeader();
           m_SignalAttri=new OverLimitAttri();
           m_SignalAttri.m_IsStoreData=true;

           m_DataBuffer=new DataBuffer(0);
           // The header's type is copied from this value two lines below, so this assignment has
           // to come first.
           m_SignalAttri.m_SignalType=144;
           m_SignalAttri.m_IsInside=false;
           m_Header.m_SignalType=m_SignalAttri.m_SignalType;
       }

       public void FireBaseInfoChangedEvent()
       {
           FireBaseInfoChanged();
       }

       /// <summary>
       /// The cast works because the constructor assigns an OverLimitAttri. Putting another
       /// attribute type in m_SignalAttri would make it throw InvalidCastException.
       /// </summary>
       public new OverLimitAttri GetOverLimitAttri()
       {
           return (OverLimitAttri)m_SignalAttri;
       }

       public new OverLimitHeader GetOverLimitHeader()
       {
           return (OverLimitHeader)m_Header;
       }


       public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount,out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
           //读取序列信号的y值
       {

           // Uses the same fixed first argument of 0 as ReadSerialDataFromFile below.
           return (base.GetSerialDataFromFile(0,nInstantIndex,iStart,iCount,out lstPOS, ref lstYData, ref lstXData, bNeedX));
       }

        

       public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
       {
           return (base.GetSerialDataFromFile(0, nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX));
       }

       public override long CalXData(long start, long count, ref float[] lstXData)
       {
            return (base.CalXData(start,count,ref lstXData));
       }


       public override bool GetParamValue(string strParamName, object param, out object Value)
       {
           bool bRet = false;
           // Unknown names return false with Value left as an empty string, so callers should
           // check the result before using Value.
           Value = "";
           switch (strParamName)
           {
               case "OverLimitColor":
                   Value = GetOverLimitAttri().m_OverLimitParam.GetOverLimitColor();
                   bRet = true;
                   break;
               case "OverLimitValue":
                   bRet = true;
                   Value = GetOverLimitAttri().m_OverLimitParam.GetOverLimitValue();
                   break;
               default:
                   bRet = false;
                   break;
           }
           return bRet;

       }
    }
}
