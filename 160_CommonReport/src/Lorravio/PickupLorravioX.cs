/*
 * Places x-axis ticks for Lorravio charts at a fixed time step taken from the charted signal. The
 * builder reads the step from the line's Y-axis signal, using 1 when there is none. It then
 * creates the stepped x picker and a linear Y picker, choosing the zero-scale variant when the
 * middle data asks for it. Both pickers are wired to the line's own information, pixel-position
 * and scale objects.
 */
using System.Collections.Generic;
using Display;
using Algorithm;

namespace CommonReport.Lorravio
{
    public class PickupLorravioX : PickupX
    {
        private float m_TimeScale;
        public PickupLorravioX(float timeScale)
        {
            m_TimeScale = timeScale;
        }
        /// <summary>
        /// Fills the line's x coordinate list with min, then min plus each further step while still
        /// below max, and finally max itself. Example: min 0, max 2.5, step 1 gives 0, 1, 2, 2.5.
        /// When max is not above min the list stays empty. The step must be positive for the loop
        /// to end.
        /// </summary>
        public override void PickX()
        {
            m_PelsPosition.m_aCoordScaleX.Clear();
            List<double> aCoordScaleX = m_PelsPosition.m_aCoordScaleX;
            aCoordScaleX.Clear();
            double dbMinX = m_Scale.m_dbSingleMinX;
            double dbMaxX = m_Scale.m_dbSingleMaxX;
            if (dbMaxX > dbMinX)
            {
                aCoordScaleX.Add(dbMinX);
                double xx = dbMinX + m_TimeScale;
                while (xx < dbMaxX)
                {
                    aCoordScaleX.Add(xx);
                    xx += m_TimeScale;
                }
                aCoordScaleX.Add(dbMaxX);
            }
        }
    }
    public class CreateLorravioPickupPrec_Common_Builder : ICreatePickupPrec_Type_Builder
    {
        public override PickupPrec CreateModel(BaseLineController singleline)
        {
            PickupPrec m_PickupPrec = new PickupPrec();

            PickupX m_PickupX = null;
            PickupY m_PickupY = null;

            singleline.GetCondition();

            //得到时标
            float timeScale = 1;
            Signal signal = singleline.GetOriginDataCondition().m_YAxisDataCondition.ChatSignal;
            if (signal != null)
            {
                // A non-null signal has to be a LorravioSignal, or this dereferences null.
                timeScale = (signal as LorravioSignal).m_TimeScale;
            }

            m_PickupX = new PickupLorravioX(timeScale);
            if (m_MiddleData.m_bShowZeroScale)
            {
                m_PickupY = new PickupY_Lin_ZeroScale();
            }
            else
            {
                m_PickupY = new PickupY_Lin();
            }

            // The pickers receive the line's own objects, so PickX writes straight into that
            // line's coordinate list.
            m_PickupX.m_Information = singleline.GetInformation();
            m_PickupX.m_PelsPosition = singleline.GetPelsPosition();
            m_PickupX.m_Scale = singleline.GetCondition().m_Scale;

            m_PickupY.m_Information = singleline.GetInformation();
            m_PickupY.m_PelsPosition = singleline.GetPelsPosition();
            m_PickupY.m_Scale = singleline.GetCondition().m_Scale;

            m_PickupPrec.m_PickupX = m_PickupX;
            m_PickupPrec.m_PickupY = m_PickupY;

            return m_PickupPrec;
        }
    }
}
