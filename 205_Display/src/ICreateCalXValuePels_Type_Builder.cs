/*
 * Chooses which X-value pels calculator to build for a line from the Y signal type in its
 * condition, then fills the fields that all variants share. The listed codes select the common,
 * density or cycle variant. Any other code gets the octave variant when the signal algorithm
 * reports an octave signal, otherwise the VA variant when the static VA test flag is set,
 * otherwise the common one. The density and octave variants receive extra inputs before the shared
 * assignments. The base class returns null and holds the middle data and window handle that the
 * subclass copies into each model.
 */
namespace Display
{
    using System;


    using Algorithm;

    using System.Runtime.CompilerServices ;

    public class ICreateCalXValuePels_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual CalXValuePels CreateModel( BaseLineController singleline )
        {
            return null;
        }
        public MiddleData m_MiddleData ;
        public IntPtr m_hWnd ;
    }

    public class CreateCalXValuePels_Common_Builder : ICreateCalXValuePels_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override  CalXValuePels CreateModel( BaseLineController singleline )
        {
            CalXValuePels calXValueTemp_Common = null ;
            CalXValuePels_Octave calXValueTemp_Octave = null ;
            CalXValuePels_Density calXValueTemp_Density = null ;
            Condition condition = singleline.GetCondition() ;

            switch ( condition.m_YSignalType )
            {
                // These codes use the plain common calculator, the same type the default branch
                // falls back to.
                case 11:
                case 12:
                case 26:
                case 135:
                case 142:
                case 156:
                {
                    calXValueTemp_Common = new CalXValuePels_Common() ;
                    break ;
                }
                case 15:
                case 60:
                case 61:
                {
                    calXValueTemp_Density = new CalXValuePels_Density();
                    calXValueTemp_Density.m_Condition = singleline.GetCondition();
                    calXValueTemp_Common = calXValueTemp_Density;
                    break;
                }
                case 38:
                {
                    calXValueTemp_Common = new CalXValuePels_Cyc();
                    break;
                }
                default :
                {
                    // The octave check runs before the VA flag, so an octave signal gets the
                    // octave variant even in VA test mode.
                    if( Algorithm.SIGNAL_TYPE.IsOctaveSignal( condition.m_YSignalType ) )
                    {
                        calXValueTemp_Octave = new CalXValuePels_Octave();
                        calXValueTemp_Octave.m_LineCoordData = singleline.GetLineCoordData();
                        calXValueTemp_Common = calXValueTemp_Octave;
                    }
                    else if ( MiddleData.m_bVATest == false )
                    {
                        calXValueTemp_Common = new CalXValuePels_Common() ;
                    }
                    else
                    {
                        calXValueTemp_Common = new CalXValuePels_VA_Common();
                    }
                    break;
                }
            }

            // Every branch above assigns a variant, so these shared assignments always act on a
            // non-null object; they also set the condition and coordinate data again on the
            // density and octave variants.
            calXValueTemp_Common.m_Graph = singleline.GetGraphAttribute() ;
            calXValueTemp_Common.m_Scale =  singleline.GetCondition() .m_Scale ;
            calXValueTemp_Common.m_LineArea = singleline.GetLineArea();
            calXValueTemp_Common.m_MiddleData = m_MiddleData;
            calXValueTemp_Common.m_PelsPosition = singleline.GetPelsPosition();
            calXValueTemp_Common.m_Condition = singleline.GetCondition();
            calXValueTemp_Common.m_LineCoordData = singleline.GetLineCoordData();
            calXValueTemp_Common.m_hWnd = m_hWnd ;
			return calXValueTemp_Common ;
        }
    }
 }
