/*
 * Declares a recognition method that only sets its localized display name and method identifier,
 * adding no computation.
 */
using ObdeVio;

namespace ModalAnalysis
{
   public class PipelineSpectrum:RecognizeMethod
    {
       #region Ctor
        public PipelineSpectrum()
        {
            this.name = MultiLanguage.GetText(19942);
            this.method = ModalID.PipelineSpectrum;
        }
        #endregion
    }
}
