namespace Channel
{
    public partial class SoftSampleParam
    {
        //由仪器返回的软采样参数串构造
        public SoftSampleParam(string strXML)
            : this()
        {
            LoadSoftParamFromXML(strXML);
        }
    }
}
