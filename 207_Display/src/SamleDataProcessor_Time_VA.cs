/*
 * Returns NONE_PROCESS on every call, so this processor never reads or draws sample data.
 */
namespace Display
{
    using System.Windows.Forms;

    public class SamleDataProcessor_Time_VA : SampleDataProcessor
    {
        public override RSD_PROCESS ProcessSampleData()
        {
            return RSD_PROCESS.NONE_PROCESS;
        }

        public SamleDataProcessor_Time_VA() : base()
        {
        }
    }
}
