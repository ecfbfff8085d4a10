/*
 * Holds the two arguments of one StatusChange event, the int iD and the strXMLInfo string, in
 * public fields that the constructor sets.
 */
namespace AxDHHardWareLib
{
    public class _IRenbeToEvents_StatusChangeEvent
    {
        public int iD;

        public string strXMLInfo;

        public _IRenbeToEvents_StatusChangeEvent(int iD, string strXMLInfo)
        {
            this.iD = iD;
            this.strXMLInfo = strXMLInfo;
        }
    }
}
