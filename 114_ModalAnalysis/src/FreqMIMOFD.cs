/*
 * Declares a recognition method that only sets its localized display name and its method
 * identifier.
 */
using ObdeVio;

namespace ModalAnalysis
{
    public class FreqMIMOFD : RecognizeMethod
    {

        #region Ctor
        public FreqMIMOFD()
        {
            this.name = MultiLanguage.GetText(19024);
            this.method = ModalID.FreqMIMOFD;
        }
        #endregion
    }
}
