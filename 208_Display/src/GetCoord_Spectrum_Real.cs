/*
 * Supplies spectrum coordinates from the real part via GetReal and always reports success.
 */
namespace Display
{
	/// <summary>
	/// 取实数处理
	/// </summary>
    public class GetCoord_Spectrum_Real : GetCoord_Spectrum
    {
		public override bool GetCoord(float[] real_img, ref float[] output)
		{
			GetReal(real_img,ref output );

			return true;
		}
	}
}
