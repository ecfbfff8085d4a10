/*
 * Declares a recognition method with a localized display name and the AutoCrossSpectrum modal id.
 */
using ObdeVio;

namespace ModalAnalysis
{
    public class AutoCrossSpectrum:RecognizeMethod
    {
        public AutoCrossSpectrum()
            : base()
        {
            this.name = MultiLanguage.GetText(19941);
            this.method = ModalID.AutoCrossSpectrum;
        }
    }
}
