using ObdeVio;

namespace ModalAnalysis
{
    /// <summary>
    /// PolyLSCF identification on operational (OMA) data; shown under the PolyLSCF name (text 19019).
    /// </summary>
    public class OPPolyLSCF : RecognizeMethod
    {
        public OPPolyLSCF()
            : base()
        {
            name = MultiLanguage.GetText(19019);
            method = ModalID.OPPolyLSCF;
        }
    }
}
