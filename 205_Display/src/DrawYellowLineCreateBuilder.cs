
/*
 * Decides whether a line gets a yellow cursor-line drawer and builds it. The base builder returns
 * null. The common builder returns null for non-analysis charts, for Y data types other than 0 and
 * 2, and for Rennelia Bode values. In every other case it fills a DrawYellowLine_Impl from the
 * line controller and the builder's middle data.
 */
namespace Display
{
    public class ICreateDrawYellowLine_Builder 
    {
        public Chat m_Chat;
        public MiddleData m_MiddleData = null;
        public virtual IDrawYellowLine CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateDrawYellowLine_Common_Builder : ICreateDrawYellowLine_Builder
    {
        public override IDrawYellowLine CreateModel(BaseLineController singleline)
        {
            // m_Chat is read before anything else, so it must be set before CreateModel is called.
            if (!m_Chat.m_isAnalysisChat)
            {
                return null;
            }

            Condition g = singleline.GetCondition();
            DrawYellowLineBase o = null;

            switch (g.m_YDataType)
            {
                case 0:
                case 2:
                    {
                        // Rennelia values shown in the Bode view get no cursor line; this break
                        // leaves o null.
                        if (g.m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_BODE && g.IsBodeShowRenneliaValue())
                        {
                            break;
                        }
                        o = new DrawYellowLine_Impl();
                    }
                    break;

                default:
                    break;
            }


            // A null from the switch means no drawer, so callers get null rather than a
            // half-filled object.
            if (o == null)
                return null;

            o.m_Condition = singleline.GetCondition();
            o.m_PelsPosition = singleline.GetPelsPosition();
            o.m_SingleLineArea = singleline.GetLineArea();
            o.m_MiddleData = this.m_MiddleData;
            o.m_Graph = singleline.GetGraphAttribute();

            return o;
        }
    }
}
