/*
 * Base position edit builder holding middle data and a Chat reference; its default CreateModel
 * returns null.
 */
using Display;

namespace Display
{
    public class ICreateProcessPosEdit_Builder
    {
        public MiddleData m_MiddleData = null;
        public Chat m_chat = null;
        //子类重载
        public virtual ProcessPosEdit CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
