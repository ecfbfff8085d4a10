
/*
 * Creates the chart-title drawer for a line from the builder's middle data and chat and the line's
 * graph attributes.
 */
namespace Display
{
    public class DrawChatTitle_Common_Builder : IDrawChatTitle_Builder
    {
        public override DrawChatTitle_Base CreateModel(BaseLineController singleline)
        {
            DrawChatTitle_Base o = new DrawChatTitle_Base();

            o.m_MiddleData = this.m_MiddleData;
            o.m_Chat = this.m_Chat;
            o.m_GraphAtt = singleline.GetGraphAttribute();

            return o;
        }
    }
}
