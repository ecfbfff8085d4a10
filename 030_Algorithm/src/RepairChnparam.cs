namespace Algorithm
{
    /// <summary>
    /// 修正通道按源通道的应变显示方式换算时使用的临时参数，bSet为false时不使用
    /// </summary>
    public class RepairChnparam
    {
        public bool bSet;
        public byte nTmpStrainShowType;     //临时应变显示方式
        public string unit = "";            //单位
        public double dbElasticity;         //弹性模量
        public float fltDiameter = 1;       //直径
    }
}
