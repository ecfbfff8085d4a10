/*
 * Declares the event-mark builder hook; both the base and the XY builder return null, so callers
 * receive no event-mark drawer from these.
 */
namespace Display
{
    public class ICreateDrawEventMark_Builder
    {
        public MiddleData m_MiddleData;
        public virtual IDrawEventMark CreateModel(BaseLineController singleline, Chat chat)
        {
            return null;
        }
    }


    public class CreateDrawEventMark_XY_Builder : ICreateDrawEventMark_Builder
    {
        public override IDrawEventMark CreateModel(BaseLineController singleline,Chat chat)
        {
            return null;
        }


    }

}
