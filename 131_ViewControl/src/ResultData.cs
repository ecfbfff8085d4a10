/*
 * Holds result arrays sized by a channel count and by the group counts of three layouts.
 */
namespace ViewControl
{
    class ResultData
    {
        public float[] m_JianCeDamageData;//检测杆件损伤值 长度：编号总数
        public float[] m_JianCeSumdamageData;//检测杆件损伤累计值 长度：编号总数
        public float[] m_JianCeStatValue;//前处理统计值 长度：编号总数
        public float[] m_FeiJianCeCValue;//非检测杆件C统计值 长度：检测组数
        public float[] m_FeiJianCeHValue;//非检测杆件H统计值 长度：检测组数
        public float[] m_FeiJianCeBValue;//非检测杆件B统计值 长度：检测组数
        public ResultData(int ChnCount)
        {
            m_JianCeDamageData = new float[ChnCount];
            m_JianCeSumdamageData = new float[ChnCount];
            m_JianCeStatValue= new float[ChnCount];
            // The group counts come from LayOutProvider, giving 40, 32 and 18 entries for the C, H
            // and B arrays.
            int groupCount = LayOutProvider.GetGroupCount(LayOutEnum.UpDownChordPole);
            m_FeiJianCeCValue = new float[groupCount];

            groupCount = LayOutProvider.GetGroupCount(LayOutEnum.TopHorizontalPole);
            m_FeiJianCeHValue = new float[groupCount];

            groupCount = LayOutProvider.GetGroupCount(LayOutEnum.ObliqueSupportPole);
            m_FeiJianCeBValue = new float[groupCount];
        }
    }
}
