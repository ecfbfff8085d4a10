/*
 * Picks the Y-pixel calculator for a line from two inputs: the Y axis type in its condition and
 * the measurement type in its origin data condition. The chosen calculator is then wired to the
 * line's coordinate data, information, area and the condition's scale. Every axis type other than
 * AXIS_YTYPE_LOG falls into the linear branch, so the method always returns a non-null object.
 */
namespace Display
{
    /// <summary>
    /// 解释：
    /// 名称：ICreateCalYPels_Type_Builder
    /// 接口说明：计算Y幻素工具接口。
    /// Time:2014年1月1日
    /// </summary>
    public unsafe class CreateCalYPels_Common_Builder : ICreateCalYPels_Type_Builder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CreateCalYPels_Common_Builder()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override CalYPels CreateModel(BaseLineController line)
        {
            CalYPels cypReturn = null;

            Condition condition = line.GetCondition();
            int m_nMeasurement = line.GetOriginDataCondition().m_YAxisDataCondition.m_nMeasureType;
            AXIS_Y_TYPE axeType = condition.m_nYType;

            switch (axeType)
            {
                //笛卡儿坐标。
                //默认采集工具为：笛卡尔+线性
                case AXIS_Y_TYPE.AXIS_YTYPE_LIN:
                default:
                    // Measurement types 56 and 57 get CalLinearYPels_ValrolorTime, and any other
                    // value gets plain CalLinearYPels.
                    if (m_nMeasurement == 56
                        || m_nMeasurement == 57)
                    {

                        cypReturn = new CalLinearYPels_ValrolorTime();
                    }
                    else
                    {

                        cypReturn = new CalLinearYPels();
                    }
                    break;

                case AXIS_Y_TYPE.AXIS_YTYPE_LOG:
                    cypReturn = new CalLogYPels();
                    break;
            }

            // This runs for whichever branch was taken, and cypReturn cannot be null here because
            // the default label covers unknown axis types.
            cypReturn.m_LineCoordData = line.GetLineCoordData();
            cypReturn.m_Information = line.GetInformation();
            cypReturn.m_LineArea = line.GetLineArea();
            cypReturn.m_Scale = line.GetCondition().m_Scale;

            return cypReturn;
        }
    }
}
