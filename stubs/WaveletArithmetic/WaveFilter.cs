// Stand-in for WaveletArithmetic.WaveFilter, the wavelet list of the WaveletArithmetic library
// that WaveletChat (211) uses. Only the names its callers use.
namespace WaveletArithmetic
{
    public enum WaveFilter
    {
        haar,
        db1, db2, db3, db4, db5, db6, db7, db8, db9,
        Db11,
        sym2, sym3, sym4, sym5, sym6, sym7, sym8,
        coif1, coif2, coif3, coif4, coif5,
        bior1_3, bior1_5, bior2_2, bior2_4, bior2_6,
        bior3_3, bior3_5, bior3_7, bior4_4, bior9_7
    }
}
