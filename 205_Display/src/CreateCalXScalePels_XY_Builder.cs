/*
 * Builds the X-axis scale object for an XY line. The Y signal type picks the common, histogram or
 * octave scale class, and the X axis type picks a log or linear CalScaleMethod. Pixel positions,
 * line area, the scale method and information from the BaseLineController are then attached.
 * Histogram and octave scales also receive line coordinate data.
 */
using System.Windows.Forms;
using Algorithm;

namespace Display
{
	/// <summary>
	/// CreateCalXScalePels_XY_Builder の概要の説明です。
	/// </summary>
    public class CreateCalXScalePels_XY_Builder : ICreateCalXScalePels_Type_Builder
    {
        /// <summary>
        /// CalXScalePelsを作る
        /// </summary>
        /// <returns></returns>
        public override CalXScalePels CreateModel( BaseLineController singleline )
        {
            CalXScalePels p;
            Condition condi = singleline.GetCondition();
            // Types 11, 12, 26, 135 and 142 go straight to the common scale. Any type not listed
            // reaches the octave test and, failing it, also gets the common scale.
            switch( condi.m_YSignalType ){
                case 11:
                case 12:
                case 26:
                case 135:
                case 142:
                    p = new CalXScalePels_Common();
                    break;
                case 15:
                case 60:
                case 61:
                    p = new CalXScalePels_Histogram();
                    ((CalXScalePels_Histogram)p).m_LineCoordData = singleline.GetLineCoordData();
                    break;
                default:
                    if( Algorithm.SIGNAL_TYPE.IsOctaveSignal( condi.m_YSignalType ) == true ){
                        //オクターブ表示
                        p = new CalXScalePels_Octave();
                        ((CalXScalePels_Octave)p).m_LineCoordData = singleline.GetLineCoordData();
                    }
                    else{
                        p = new CalXScalePels_Common();
                    }
                    break;
            }
            CalScaleMethod cccalscalemode = null; 
            AXIS_X_TYPE x_axis_type = condi.m_nXType;
            // The axis type picks only the scale method, independent of the scale class; any
            // non-log type counts as linear.
            if( x_axis_type == AXIS_X_TYPE.AXIS_XTYPE_LOG ){
    			cccalscalemode = new CalScaleMethodX_Log();
            }
            else{
                cccalscalemode = new CalScaleMethodX_Lin();
            }

            p.m_PelsPosition = singleline.GetPelsPosition();
            p.m_SingleLineArea = singleline.GetLineArea();
            p.m_CalScaleMethod = cccalscalemode;
            p.m_Information = singleline.GetInformation();
            return p;

        }

    }
}
