/*
 * Base for the identification methods: ResourceData holds inputs and DesData results, and the
 * defaults only reset and return DesData while reporting inputs invalid.
 */
using ObdeVio;
using PelviFen;

namespace MilaRix
{
    public class RecognizeMethod : NotifyPropertyChanged
    {
        public ModalResourceData ResourceData { get; set; }

        protected DestinationData DesData;

        public virtual DestinationData CalData()
        {
            DesData.Reset();
            return DesData;
        }

        public virtual DestinationData ShapeNormed()
        {
            DesData.Reset();
            return DesData;
        }

        protected virtual bool ValidateCalData
        {
            get { return false; }
        }
    }
}
