/*
 * Turns spectrum samples into plot coordinates and rescales them for display. The
 * GetCoord_Spectrum subclasses use the base GetReal and GetImg helpers to split the input into
 * real and imaginary arrays. From those arrays they produce magnitude, phase in degrees,
 * helper-computed order phase, or unwrapped phase. The ManageCoordData subclasses then convert an
 * array in place to decibels relative to m_MiddleData.m_dbNormValue, and return false when
 * m_Condition is null.
 */
using System;
using Display;
using ObdeVio;

namespace Display
{
    public class GetCoord_Spectrum_Mag : GetCoord_Spectrum
    {
        public override bool GetCoord(float[] real_img, ref float[] output)
        {
            float[] real = null;
            float[] img = null;

            GetReal(real_img, ref real);
            GetImg(real_img, ref img);

            // The magnitude array replaces whatever output referenced, so any buffer the caller
            // passed in is dropped.
            GetMagData(real, img, ref output);

            return true;
        }

        /// <summary>
        /// Allocates a new array sized by real and fills it with sqrt(re² + im²); for example re=3,
        /// im=4 gives 5. img must be at least as long as real.
        /// </summary>
        public void GetMagData(float[] real, float[] img, ref float[] MagData)
        {
            int nTotalCount = 0;

            nTotalCount = real.Length;
            MagData = new float[nTotalCount];

            for (int Count = 0; Count < nTotalCount; Count++)
            {
                MagData[Count] = (float)Math.Sqrt(real[Count] * real[Count] + img[Count] * img[Count]);
            }
        }
    }

    //
    // db 计算类
    //
    public class ManageCoordData_Db : ManageCoordData
    {
        /// <summary>
        /// Converts amplitudes in place to 20·log10(value/norm), with a type-dependent divisor
        /// applied afterwards.
        /// </summary>
        public override bool ProcessCoordData(ref float[] aCoordData)
        {
            double aDbNormValue = 0d;

            float[] aData = null;

            float aMinValue = 0f;
            float aMaxValue = 1f;
            int aNum = 0;

            int xx = 0;


            if (null != m_Condition)
            {
                aDbNormValue = m_MiddleData.m_dbNormValue;
            }
            else
            {
                return false;
            }

            // A zero, negative or tiny norm would make the ratio infinite or the logarithm
            // undefined, so 1 is used instead, which gives plain dB of the raw value.
            if (1e-15 > aDbNormValue)
            {
                aDbNormValue = 1;
            }

            aData = aCoordData;
            aMinValue = 1e-20f;
            aNum = aCoordData.Length;

            float aCurValue = 0f;

            // These four spectrum types have their dB result halved; for example value 10 with
            // norm 1 is 20 dB, but it is stored as 10 for a magnitude spectrum.
            if ((this.m_Condition.m_SpectrumType == SPECTRUM_TYPE.SPECTRUM_TYPE_PHASE_DEG) ||
            (this.m_Condition.m_SpectrumType == SPECTRUM_TYPE.SPECTRUM_TYPE_MAG) ||
            (this.m_Condition.m_SpectrumType == SPECTRUM_TYPE.SPECTRUM_TYPE_REFLECTION) ||
            (this.m_Condition.m_SpectrumType == SPECTRUM_TYPE.SPECTRUM_TYPE_GROUP_DELAY))
            {
                aMaxValue = 2f;
            }

            for (xx = 0; xx < aNum; xx++)
            {
                aCurValue = aData[xx];
                // The 1e-20 floor turns zero or negative input into about -400 dB (with norm 1)
                // rather than negative infinity or NaN.
                if (aCurValue < aMinValue)
                {
                    aCurValue = aMinValue;
                }
                aData[xx] = (float)(20.0d * Math.Log10(aCurValue / aDbNormValue)) / aMaxValue;
            }

            return true;
        }
    }

    //
    //	dB-Inert 计算类
    //
    public class ManageCoordData_Db_Inert : ManageCoordData
    {
        /// <summary>
        /// Power-style variant that computes 10·log10(value/norm) in place with no divisor, so
        /// value 100 with norm 1 becomes 20.
        /// </summary>
        public override bool ProcessCoordData(ref float[] aCoordData)
        {
            double aDbNormValue = 0d;
            float[] aData = aCoordData;
            float aMinValue = 1e-20f;
            int aNum = 0;
            int xx = 0;

            if (null != m_Condition)
            {
                aDbNormValue = m_MiddleData.m_dbNormValue;
            }
            else
            {
                return false;
            }

            if (aDbNormValue < 1e-15)
            {
                aDbNormValue = 1;
            }

            aNum = aCoordData.Length;

            for (xx = 0; xx < aNum; xx++)
            {
                // Unlike the 20·log10 variant, the floor is written back into the array before the
                // log, giving -200 dB for non-positive input when norm is 1.
                if (aData[xx] < aMinValue)
                {
                    aData[xx] = aMinValue;
                }
                aData[xx] = (float)(10.0d * Math.Log10(aData[xx] / aDbNormValue));
            }

            return true;
        }
    }

    //
    // 相位公式arctan(img/real)*180/pi
    //
    public class GetCoord_Spectrum_Phase : GetCoord_Spectrum
    {
        public override bool GetCoord(float[] real_img, ref float[] output)
        {
            float[] real = null;
            float[] img = null;

            GetReal(real_img, ref real);
            GetImg(real_img, ref img);

            // Reuses the caller's buffer when its length already matches, and allocates only
            // otherwise.
            if (output == null || output.Length != real.Length)
            {
                output = new float[real.Length];
            }

            for (int i = 0; i < real.Length; i++)
            {
                // Atan2 keeps the quadrant and yields degrees in -180..180; re=0, im=1 gives 90.
                output[i] = (float)(Math.Atan2(img[i], real[i]) / Math.PI * 180);
            }

            return true;
        }
    }

    public class GetCoord_Spectrum_Order_Phase : GetCoord_Spectrum
    {
        public override bool GetCoord(float[] real_img, ref float[] output)
        {
            float[] real = null;
            float[] img = null;

            GetReal(real_img, ref real);
            GetImg(real_img, ref img);
            int i = 0;

            if (output == null || output.Length != real.Length)
            {
                output = new float[real.Length];
            }

            for (i = 0; i < real.Length; i++)
            {
                // Each sample is converted by Utility.CalPhaseToAngle, with the real part first
                // and the imaginary part second.
                output[i] = ObdeVio.Utility.CalPhaseToAngle(real[i], img[i]);
            }

            return true;
        }
    }

    //
    // unwarp phase 公式
    //
    public class GetCoord_Spectrum_UnWarpphase : GetCoord_Spectrum
    {
        /// <summary>
        /// Unlike the other phase classes, this writes into output without allocating it, so the
        /// caller must pass an array at least as long as the real part.
        /// </summary>
        public override bool GetCoord(float[] real_img, ref float[] output)
        {
            float[] real = null;
            float[] img = null;
            int nTotalCount = 0;

            GetReal(real_img, ref real);
            GetImg(real_img, ref img);
            nTotalCount = real.Length;

            //求相位角
            int i = 0;
            for (i = 0; i < nTotalCount; i++)
            {
                output[i] = (float)(Math.Atan2(img[i], real[i]) / Math.PI * 180);
            }

            //相位修补
            float temp1 = 0f;
            float delta_phi = 0f;
            // A jump above 180 degrees between neighbours counts as a wrap, and that sample and
            // all later ones shift by -360 or +360. Later comparisons therefore use
            // already-corrected values; for example 170 then -170 gives a delta of -340, so -170
            // becomes 190.
            for (i = 1; i < nTotalCount; i++)
            {
                delta_phi = output[i] - output[i - 1];
                //判断修正类型，是+360度修正，还是-360度修正还是不修正
                if (Math.Abs(delta_phi) > 180)    //相位差大于180度，需要修正
                {
                    if (delta_phi > 0)  //需要进行-360度修正
                    {
                        temp1 = -360;
                    }
                    else                //需要进行+360度修正
                    {
                        temp1 = 360;
                    }

                    //修补后的相位＝相位＋修正值
                    for (int ii = i; ii < nTotalCount; ii++)
                    {
                        output[ii] = output[ii] + temp1;
                    }
                }
            }
            return true;
        }
    }
}
