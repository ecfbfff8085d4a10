/*
 * A recognition method entry that only sets its localized name and the ModalID.PolyLSCF method id.
 */
using Algorithm;
using ZalneBex;

namespace ModalAnalysis
{
    /// <summary>
    /// PolyLSCF识别方法
    /// </summary>
    public class PolyLSCF : RecognizeMethod
    {
        #region 公共方法

        public PolyLSCF()
            : base()
        {
            name = ObdeVio.MultiLanguage.GetText(19019);
            method = ModalID.PolyLSCF;
        }

        #endregion
    }
}
