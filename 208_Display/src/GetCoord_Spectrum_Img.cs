/*
 * Supplies spectrum coordinates from the imaginary part via GetImg and always reports success.
 */
using System.Windows.Forms;

namespace Display
{
	/// <summary>
	/// 取虚数处理
	/// </summary>
    public class GetCoord_Spectrum_Img : GetCoord_Spectrum
    {
		public override bool GetCoord(float[] real_img, ref float[] output)
		{
			GetImg(real_img,ref output );

			return true;
		}
    }
}
