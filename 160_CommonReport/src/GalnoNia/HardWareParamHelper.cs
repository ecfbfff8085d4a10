
/*
 * Reads a signal's hardware scaling settings and reports which one applies: a plain transfer
 * factor, a pair of calibration coefficients, or neither. It also reports whether the signal's
 * measure type is 0. It returns false as soon as any of the four parameters can't be read, and the
 * outputs then keep the defaults set at the top.
 */
namespace CommonReport.GalnoNia
{
    class HardWareParamHelper
    {
        public static bool GetHardWareParam(Algorithm.Signal timeSignal, out bool isTransFactor, out double transFactor, out float[] m_fltCalCoef, out bool isElectricity)
        {
            isTransFactor = false;
            transFactor = 0;
            m_fltCalCoef = null;
            isElectricity = false;
            object objTmp;
            if (!timeSignal.GetParamValue("UseCoiefType", null, out objTmp)) return false;
            // The stored value is unboxed as a byte before widening to int, so the parameter must
            // hold a boxed byte, or the cast throws.
            int m_nUseCoiefType = (byte)(objTmp);


            if (!timeSignal.GetParamValue("TransFactor", null, out objTmp)) return false;
            transFactor = (double)(objTmp);

            if (!timeSignal.GetParamValue("Calibrate", null, out objTmp)) return false;
            Channel.CalibrateParam calibrate = (Channel.CalibrateParam)(objTmp);
            if (!timeSignal.GetParamValue("CalibrateCoief", null, out objTmp)) return false;
            Channel.CalibrateCoief calcoef = (Channel.CalibrateCoief)(objTmp);

            // Type 0 selects the transfer factor. Type 2 copies the first two calibration
            // coefficients, but only when the power is 1 or less and at least two exist. Type 1
            // builds the pair from the B and K coefficients. Any other type leaves m_fltCalCoef
            // null.
            isTransFactor = m_nUseCoiefType == 0;
            if (m_nUseCoiefType == 2)
            {
                int nCalPower = calibrate.m_nCalPower;
                if (nCalPower <= 1)
                {
                    float[] coef = calibrate.m_fltCalCoef;
                    if (coef != null && coef.Length >= 2)
                    {
                        m_fltCalCoef = new float[] { coef[0], coef[1] };
                    }
                }
            }
            else if (m_nUseCoiefType == 1)
            {
                // The order is B then K, matching the first and second elements taken in the type
                // 2 branch.
                m_fltCalCoef = new float[] { (float)calcoef.m_dbBCoief, (float)calcoef.m_dbKCoief };
            }
            isElectricity = timeSignal.GetMeasureType() == 0;
            return true;
        }
    }
}
