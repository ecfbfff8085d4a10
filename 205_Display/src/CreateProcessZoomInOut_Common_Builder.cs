/*
 * Chooses the in-frame zoom processor for one line by its Y data type, and for some types by
 * continuous sampling or signal type. Every processor then gets the line's origin-data condition,
 * its pixel positions and the builder's m_Chat.
 */
namespace Display
{
    /// <summary>
    /// 线框内放大工厂
    /// </summary>
    public class CreateProcessZoomInOut_Common_Builder : ICreateProcessZoomInOut_Builder
    {
        /// <summary>
        /// 创建单条线图像；
        /// </summary>
        /// <param name="singleline"> 传入单条曲线的视图管理 </param>
        public override ProcessZoomInOut CreateModel(BaseLineController singleline)
        {
            Condition o = singleline.GetCondition();

            ProcessZoomInOut g = null;
            int nYDataType = o.m_YDataType;
            switch (nYDataType)
            {
                // For type 0, continuous sampling gets the time processor with delta use and
                // coordinate data; otherwise the line gets the triggered time processor, which
                // receives neither.
                case 0:
                    if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                    {
                        PrcZoomInOut_Time p = new PrcZoomInOut_Time();
                        p.m_bUseDelta = singleline.GetCondition().IsCanUseDelta();
                        p.m_LineCoordData = singleline.GetLineCoordData();
                        g = p;
                    }
                    else
                    {
                        PrcZoomInOut_Time_Trig g1 = new PrcZoomInOut_Time_Trig();
                        g = g1;
                    }
                    break;
                case 1:
                    // Signal type 34 uses the base ProcessZoomInOut, and any other type-1 signal
                    // uses the analysis processor.
                    if (o.m_YSignalType == 34)
                    {
                        g = new ProcessZoomInOut();
                    }
                    else
                    {
                        g = new PrcZoomInOut_Analysis();
                    }
                    break;
                case 2:
                    // Type 2 always uses the time processor, set up as in the continuous case of
                    // type 0, without checking sampling.
                    PrcZoomInOut_Time q = new PrcZoomInOut_Time();
                    q.m_bUseDelta = singleline.GetCondition().IsCanUseDelta();
                    q.m_LineCoordData = singleline.GetLineCoordData();

                    g = q;
                    break;
                default:
                    // Any other data type falls back to the analysis processor, so g is set on
                    // every path before the shared fields are assigned below.
                    g = new PrcZoomInOut_Analysis();
                    break;
            }
            g.m_OriginDataCondition = singleline.GetOriginDataCondition();
            g.m_PelsPosition = singleline.GetPelsPosition();
            g.m_Chat = m_Chat;
            return g;
        }

    }

}
