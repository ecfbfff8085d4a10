/*
 * Builders choose a calculator or drawer class for a line from its condition and MiddleData flags.
 * Each CreateModel reads the BaseLineController's getters and picks a concrete class by axis type,
 * signal type or flags. It then assigns the line's information, pixel position, area and related
 * references. The base builders return null, so only the overriding subclasses produce a model.
 */
using System;



namespace Display
{
    public class ICreateCalRatioX_Builder
    {
        public MiddleData m_MiddleData;
        public virtual CalRatioX CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateCalRatioX_Common_Builder : ICreateCalRatioX_Builder
    {
        /// <summary>
        /// For data types 0 to 2, signal type 34 gets a SaoAmp variant, log or common by X axis
        /// type, and only those variants receive the condition. Any other signal type gets plain
        /// CalLogRatioX or CalCommonRatioX.
        /// </summary>
        public override CalRatioX CreateModel(BaseLineController singleline)
        {
            CalRatioX cal = null;

            // Only data types 0, 1 and 2 create a calculator, so callers must pass a condition
            // with one of those values before the shared assignments below run.
            switch (singleline.GetCondition().m_YDataType)
            {
                case 0:
                case 1:
                case 2:
                    if (singleline.GetCondition().m_YSignalType == 34)
                    {
                        if (singleline.GetCondition().m_nXType == AXIS_X_TYPE.AXIS_XTYPE_LOG)
                        {
                            CalLogRatioX_SaoAmp log_sao_amp = new CalLogRatioX_SaoAmp();
                            log_sao_amp.m_Condition = singleline.GetCondition();
                            cal = log_sao_amp;
                        }
                        else
                        {
                            CalCommonRatioX_SaoAmp common_sao_amp = new CalCommonRatioX_SaoAmp();
                            common_sao_amp.m_Condition = singleline.GetCondition();
                            cal = common_sao_amp;
                        }
                    }
                    else if (singleline.GetCondition().m_nXType == AXIS_X_TYPE.AXIS_XTYPE_LOG)
                    {
                        cal = new CalLogRatioX();
                    }
                    else
                    {
                        cal = new CalCommonRatioX();
                    }
                    break;
            }

            cal.m_Information = singleline.GetInformation();
            cal.m_PelsPosition = singleline.GetPelsPosition();
            cal.m_LineArea = singleline.GetLineArea();

            return cal;
        }
     }

    public class CreateCalRatioY_Common_Builder : ICreateCalRatioY_Builder
    {
        public override CalRatioY CreateModel(BaseLineController singleline)
        {
            CalRatioY cal;

            // A log Y axis yields CalLogRatioY; every other Y axis type falls back to
            // CalCommonRatioY.
            if (singleline.GetCondition().m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_LOG)
            {
                cal = new CalLogRatioY();
            }
            else
            {
                cal = new CalCommonRatioY();
            }

            cal.m_Information = singleline.GetInformation();
            cal.m_LineArea = singleline.GetLineArea();
            cal.m_PelsPosition = singleline.GetPelsPosition();

            return cal;
        }
    }

    public class ICreateCalPeakList_Type_Builder
    {
        public MiddleData m_MiddleData;
        public virtual CalPeakList CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class ICreateCalYValuePels_Type_Builder
    {
        public MiddleData m_MiddleData;
        
        public IntPtr m_hWnd;

        public virtual CalYValuePels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreateCalYValuePels_XY_Builder : ICreateCalYValuePels_Type_Builder
    {
        public override CalYValuePels CreateModel(BaseLineController singleline)
        {
            CalYValuePels cal;

            // The VA test flag is read from the MiddleData type itself and takes precedence.
            // Otherwise m_MiddleData must already be set, since its detach and same-Y flags are
            // read here.
            if (MiddleData.m_bVATest)
            {
                cal = new CalYValuePels_VA_Common();
            }
            else
            {
                // Detached lines and lines sharing one Y coordinate both use the common
                // calculator; only the remaining case uses the Y-scale variant.
                if (m_MiddleData.m_bLineDetach)
                {
                    cal = new CalYValuePels_Common();
                }
                else if (m_MiddleData.m_bSameYCoord)
                {
                    cal = new CalYValuePels_Common();
                }
                else
                {
                    cal = new CalYValuePels_YScale();
                }
            }

            cal.m_Graph = singleline.GetGraphAttribute();
            cal.m_Condition = singleline.GetCondition();
            cal.m_LineArea = singleline.GetLineArea();
            cal.m_LineCoordData = singleline.GetLineCoordData();

            // The builder's own MiddleData and window handle are passed through, so both must be
            // assigned on the builder before CreateModel is called.
            cal.m_MiddleData = m_MiddleData;
            cal.m_PelsPosition = singleline.GetPelsPosition();
            cal.m_Scale = singleline.GetCondition().m_Scale;
            cal.m_hWnd = m_hWnd;

            return cal;
        }
        
    }
}
