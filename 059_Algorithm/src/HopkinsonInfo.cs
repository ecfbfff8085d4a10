/*
 * Groups the eight float parameters used in Hopkinson calculations: specimen, bar and strain gauge
 * properties.
 */
namespace Algorithm
{
    public struct HopkinsonInfo //霍普金森常用的信息结构体
    {
        public float fSampleArea0;  //试件初始横截面积
        public float fSampleThickness;    //试件厚度
        public float fHaulmArea;    //杆横截面积
        public float fInHaulmArea;   //有内芯的杆横截面积
        public float fTanXingMoLiang;   //杆材料的弹性模量
        public float fWaveSpeed;    //该杆中的弹性波速度
        public float fStrainElasticity;   //应变片灵敏度系数
        public float fDensity;  //波导杆的密度

        /// <summary>
        /// Gives every field the same value; default(HopkinsonInfo) leaves all eight at 0 instead,
        /// and any added field needs its own line here.
        /// </summary>
        public HopkinsonInfo(float initvalue)
        {
            fSampleArea0 = initvalue;
            fSampleThickness = initvalue;
            fHaulmArea = initvalue;
            fInHaulmArea = initvalue;
            fTanXingMoLiang = initvalue;
            fWaveSpeed = initvalue;
            fStrainElasticity = initvalue;
            fDensity = initvalue;
        }
    }
}
