// No part of the tree holds ExportArithmeticType: the analysis kind and result kind this part hands to
// 059 Arithmetic, named by the values Arithmetic holds for them.
namespace ViewControl
{
    using Algorithm;

    public enum ExportArithmeticType
    {
        SpectrumAmp = Arithmetic.ARITHMETIC_DT_MAG,
        SpectrumRealImag = Arithmetic.ARITHMETIC_DT_REAL_IME,
        Cross = Arithmetic.ARITHMETIC_DHTRF,
    }
}
