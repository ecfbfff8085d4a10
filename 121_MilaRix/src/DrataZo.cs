/*
 * Wraps one native pure-modal handle, which the constructor creates and Dispose releases. Init
 * loads the mode shapes, frequencies and damping into the handle, and the exciter-plan, sweep,
 * indicator and complex-power calls then run on it. Every wrapper logs a native failure through
 * Utility.WriteLog. The bool methods also report failure to the caller, the void methods only log
 * it, and the float methods return the native value as it is. In ModalSystemMgr.SetSpiritModule,
 * Init is called first and GetExciterPlan is then asked for one plan.
 */
using ObdeVio;

namespace MilaRix
{
    public class DrataZo
    {
        /// <summary>
        /// Native handle owned by this instance; set once in the constructor and passed to every
        /// pmodal_ call except the two Independent/PhaseDiff helpers.
        /// </summary>
        private System.IntPtr m_PureModal;

        public DrataZo()
        {
            m_PureModal = DradaVia.pmodal_new();
        }

        /// <summary>
        /// ModalSystemMgr.SetSpiritModule fills pdModalShape mode by mode with nResponseNum values
        /// per mode, so 3 modes on 8 nodes give 24 floats. pdModalFreq and pdModalDamp hold one
        /// value per mode.
        /// </summary>
        public bool Init(int nExciterNum, int nResponseNum, int nModalNum, int nMainModalPos,
                            float[] pdModalShape, float[] pdModalFreq, float[] pdModalDamp)
        {
            if (!DradaVia.pmodal_Init(m_PureModal, nExciterNum, nResponseNum, nModalNum, nMainModalPos,
                                      pdModalShape, pdModalFreq, pdModalDamp))
            {
                Utility.WriteLog("Init() error!", Utility.LogLevel.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The native call fills the caller's arrays. SetSpiritModule sizes PlanArrangement and
        /// ForceRatio to the exciter count and PurityCoef to 1, and reads PlanArrangement entries
        /// as positions in its sorted node list. A failure is only logged, so the caller cannot
        /// detect it.
        /// </summary>
        public void GetExciterPlan(int nPlanNum, int nExciterNum, int[] PlanArrangement, float[] ForceRatio, float[] PurityCoef)
        {
            if (!DradaVia.pmodal_GetExciterPlan(m_PureModal, nPlanNum, PlanArrangement,
                                      ForceRatio, PurityCoef))
            {
                Utility.WriteLog("GetExciterPlan() error!", Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Tuning overload: forwards to pmodal_SetSweepParam4Tune; failure is only logged.
        /// </summary>
        public void SetSweepParam(int nSweepFreqNum, int nDataNum)
        {
            if (!DradaVia.pmodal_SetSweepParam4Tune(m_PureModal, nSweepFreqNum, nDataNum))
            {
                Utility.WriteLog("SetSweepParam4Tune() error!", Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// A negative value marks a native failure, but it is still returned, so callers must check
        /// the sign themselves.
        /// </summary>
        public float GetSweepIndicator(float dCurrentFreq, float[] refData, float[] resData)
        {
            float myRet = DradaVia.pmodal_GetSweepIndicator(m_PureModal, dCurrentFreq, refData, resData);
            if (myRet < 0)
            {
                Utility.WriteLog("GetSweepIndicator() error!", Utility.LogLevel.Error);
            }
            return myRet;
        }

        public bool GetFreqPlan(int nPlanNum, float[] ForceFreq, float[] MaxPurity, float[] ModalShape)
        {
            if (!DradaVia.pmodal_GetFreqPlan(m_PureModal, nPlanNum, ForceFreq, MaxPurity, ModalShape))
            {
                Utility.WriteLog("GetFreqPlan() error!", Utility.LogLevel.Error);
                return false;
            }
            return true;
        }

        public bool RecalForceRatio(float[] mainForce, float[] response, int[] planArrangement, float[] forceRatio)
        {
            bool myIsOk = false;

            if (!DradaVia.pmodal_RecalForceRatio(m_PureModal, mainForce, planArrangement, response, forceRatio))
            {
                Utility.WriteLog("RecalForceRatio() error!", Utility.LogLevel.Error);
                myIsOk = false;
            }
            else
            {
                myIsOk = true;
            }

            return myIsOk;
        }

        /// <summary>
        /// Identification overload: the extra nMainForcePos goes to pmodal_SetSweepParam4Identi;
        /// failure is only logged.
        /// </summary>
        public void SetSweepParam(int nSweepFreqNum, int nDataNum, int nMainForcePos)
        {
            if (!DradaVia.pmodal_SetSweepParam4Identi(m_PureModal, nSweepFreqNum, nDataNum, nMainForcePos))
            {
                Utility.WriteLog("SetSweepParam4Identi() error!", Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// The out values are copied from the locals whether or not the call succeeds, so on
        /// failure they hold 0 unless the native call wrote to them.
        /// </summary>
        public bool CalcComplexPower(float dForceFreq, float[] forceRatio, float[] force, float[] response, out float dPowerReal, out float dPowerImag)
        {
            bool myIsOk = true;
            float myReal = 0, myImag = 0;

            if (!DradaVia.pmodal_CalcComplexPower(m_PureModal, dForceFreq, forceRatio, force, response, ref myReal, ref myImag))
            {
                Utility.WriteLog("CalcComplexPower() error!", Utility.LogLevel.Error);
                myIsOk = false;
            }

            dPowerReal = myReal;
            dPowerImag = myImag;

            return myIsOk;
        }

        /// <summary>
        /// Same pattern as CalcComplexPower: the outs start at 0 and are always assigned, and the
        /// bool carries the native result.
        /// </summary>
        public bool GetComplexPower(out float dFreq, out float dDamp)
        {
            bool myIsOk = true;
            float myFreq = 0, myDamp = 0;

            if (!DradaVia.pmodal_GetComplexPower(m_PureModal, ref myFreq, ref myDamp))
            {
                Utility.WriteLog("GetComplexPower() error!", Utility.LogLevel.Error);
                myIsOk = false;
            }

            dFreq = myFreq;
            dDamp = myDamp;

            return myIsOk;
        }

        public float GetSweepIndicator_Independent(int nDataCount, float[] refData, int nResponseNum, float[] resData)
        {
            // Does not pass m_PureModal, so the result depends only on the arguments given here.
            float myRet = DradaVia.PmodalGetSweepIndicator(nDataCount, refData, nResponseNum, resData);
            if (myRet < 0)
            {
                Utility.WriteLog("GetSweepIndicator_Independent() error!", Utility.LogLevel.Error);
            }
            return myRet;
        }

        /// <summary>
        /// 纯模态技术. 求复数域所有测点的相位差的绝对值的最大值 针对单激励 
        /// </summary>
        public float GetPhaseDiff(int nDataCount, float[] refData, float[] resData)
        {
            float myRet = DradaVia.PmodalGetPhaseDiff(nDataCount, refData, resData);
            // A result for which myRet + 9999 is below 1e-6 (for example -9999) is logged and
            // turned into 0, so callers never see that value.
            if (myRet + 9999 < 0.000001)
            {
                Utility.WriteLog("GetPhaseDiff() error!", Utility.LogLevel.Error);
                myRet = 0f;
            }
            return myRet;
        }

        public void Dispose()
        {
            // Releases the handle. The field still holds the old pointer afterwards, so this must
            // be the last call on the instance; ModalSystemMgr.Dispose calls it.
            DradaVia.pmodal_delete(m_PureModal);
        }
    }
}
