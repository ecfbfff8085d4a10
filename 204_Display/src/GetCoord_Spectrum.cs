/*
 * Splits an interleaved float array into real parts at even positions and imaginary parts at odd
 * positions. GetReal and GetImg return empty arrays for null or empty input. GetCoord returns
 * false in this class.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Display;

namespace Display
{
    /// <summary>
    /// 不同类型下的数据拆分，两种拆分方式
    /// 通过将此类对象强制转换成子类调用不同方法
    /// </summary>
    public class GetCoord_Spectrum
    {
        /// <summary>
        /// 哈特莱数据组成方式，将数组分为奇数组与偶数组
        /// 分别返回
        /// </summary>
         [MethodImpl(MethodImplOptions.NoInlining)]
public virtual bool GetCoord(float[] real_img, ref float[] output)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static void GetReal(float[] real_img,ref float[] real)
        {
            if (real_img == null || real_img.Length == 0)
            {
                real = new float[0];
                return;
            }

            // Example: [1,2,3,4,5] gives real [1,3,5] and img [2,4]. Odd lengths give one more
            // real value.
            real = real_img.Where((fltValue, index) => index % 2 == 0).ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
public static void GetImg(float[] real_img, ref float[] img)
        {
            if (real_img == null || real_img.Length == 0)
            {
                img = new float[0];
                return;
            }

            img = real_img.Where((fltValue, index) => index % 2 == 1).ToArray();
        }
    }
}
