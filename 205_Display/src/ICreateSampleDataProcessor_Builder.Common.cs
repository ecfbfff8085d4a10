/*
 * Base for sample-data processor builders. Subclasses read m_Chat and m_MiddleData, and the
 * default CreateModel returns null.
 */
using System.Windows.Forms;

namespace Display
{
    public class ICreateSampleDataProcessor_Builder
    {
        public Chat m_Chat;
        public MiddleData m_MiddleData;

        public virtual SampleDataProcessor CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
