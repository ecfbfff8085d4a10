/*
 * Returns an event-mark drawer when the line's condition shows event marks and either the line is
 * active or lines are detached, otherwise null. The drawer receives the chat passed in, plus the
 * line's pixel position and area.
 */
using Display;

namespace Display
{
    public class CreateDrawEventMark_Common_Builder : ICreateDrawEventMark_Builder
    {
        public override IDrawEventMark CreateModel(BaseLineController singleline, Chat chat)
        {
            DrawEventMark_Base eventmark = null;
            DrawEventMark_Impl event_impl = null;

            bool bEvent = singleline.GetCondition().m_bShowEventMark;
            if (bEvent == true)
            {
                bool bActive = singleline.GetCondition().m_bActiveLine;
                if (m_MiddleData.m_bLineDetach == true || bActive == true)
                {
                    event_impl = new DrawEventMark_Impl();
                    event_impl.m_Chat = chat;
                    eventmark = event_impl;
                } // end_if
            } // end_if

            // eventmark and event_impl refer to the same object. The null check skips the wiring
            // whenever either flag test failed.
            if (eventmark != null)
            {
                eventmark.m_PelsPosition = singleline.GetPelsPosition();
                eventmark.m_SingleLineArea = singleline.GetLineArea();
            } // end_if

            return eventmark;
        } // end_fun
    } // end_class
} // end_namespace
