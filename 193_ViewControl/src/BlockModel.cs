/*
 * Table model for block signals: construction goes to BaseModel and RefreshTableData is empty, so
 * no rows are produced.
 */
using Algorithm;

namespace ViewControl
{
    internal class BlockModel : BaseModel
    {
        public BlockModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo)
            : base(signal, runSerial, digitalCount, previewInfo)
        {
        }

        public override void RefreshTableData()
        {
        }
    }
}
