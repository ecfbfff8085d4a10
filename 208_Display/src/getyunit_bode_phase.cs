/*
 * Writes the literal unit text "Phase" for Bode phase plots when both the data condition and the
 * information object are set.
 */
namespace Display
{
    public class GetYUnit_Bode_Phase : GetUnit
    {
        public override void GetUnitData()
        {
            if (null == m_OriDataCondition)
                return;
            if (null == m_Information)
                return;
            m_Information.m_strYUnit = "Phase";//相位单位  此处需要硬编码，如果不想硬编码实在公共库 设置绑定时的相位单位
        }
    }
}
