/*
 * Bundles three related settings objects for one line, and the constructor creates each one so
 * that no field starts null.
 */
namespace Display
{
    public class AddLineInfo
    {
        public OriginDataCondition origin;
        public Condition condition;
        public UseLineCustom m_Custom;

        public AddLineInfo()
        {
            origin = new OriginDataCondition();
            condition = new Condition();
            m_Custom = new UseLineCustom();
        }
    }
}
