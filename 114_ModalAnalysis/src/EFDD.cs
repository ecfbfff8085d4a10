/*
 * Recognize method tagged ModalID.EFDD, with a localized display name.
 */
using ObdeVio;

namespace ModalAnalysis
{
    public class EFDD : RecognizeMethod
    {
        public EFDD()
        {
            this.name = MultiLanguage.GetText(19495);
            this.method = ModalID.EFDD;
        }
    }
}
