
/*
 * Chooses and sets up the CalXPels subclass that places a line's data on the X pixel axis, based
 * on the line's Condition. The Y data type picks the outer branch, the Y signal type picks a class
 * within it, and for some signal groups the X axis type decides between the log class and a linear
 * or density class. A CalDataPos is then chosen by signal type alone: CalDataPos_Cor for 20 and
 * 21, the plain class otherwise. The chosen object is filled with line coordinate data, line area,
 * information and scale, all taken from the same BaseLineController.
 */
namespace Display
{
	/// <summary>
	/// CreateCalXPels_Common_Builder の概要の説明です。
	/// </summary>
	public class CreateCalXPels_Common_Builder:ICreateCalXPels_Type_Builder
	{
        /// <summary>
        /// Overrides the base CreateModel, which returns null; every input is read through
        /// singleline, so it must be non-null and must return a Condition.
        /// </summary>
        public override CalXPels CreateModel( BaseLineController singleline )
        {
            CalXPels xxp = null;
            Condition condi = singleline.GetCondition();;

            // The same m_YSignalType is read again as gsiglnum below, so both switches key on the
            // same signal type.
            int nysigindex = condi.m_YSignalType;

            // Only Y data types 0, 1 and 2 have a branch here.
            switch (condi.m_YDataType)
            {
                case 0:
                    switch (condi.m_nXType)
                    {
                        case AXIS_X_TYPE.AXIS_XTYPE_LOG:
                            xxp = new CalLogXPels();
                            break;
                        default:
                            // The log test comes first, so signal type 8 on a log axis gets
                            // CalLogXPels; on any other axis type, 8 and 58 get the block linear
                            // class instead of plain CalLinearXPels.
                            if (nysigindex == 8 || nysigindex == 58)
                            {
                                xxp = new CalLinearXPels_Block();
                            }
                            else
                            {
                                xxp = new CalLinearXPels();
                            }
                            break;
                    }
                    break;
                case 1:
                    switch (nysigindex)
                    {
                        case 11:
                        case 12:
                        case 26:
                        case 27:
                        case 62:
                        case 75:
                        case 76:
                        case 135:
                        case 142:
                        case 156:
                        case 169:
                            // For this group the axis type decides: log gives CalLogXPels, and any
                            // other X type gives plain CalLinearXPels.
                            switch (condi.m_nXType)
                            {
                                case AXIS_X_TYPE.AXIS_XTYPE_LOG:
                                    xxp = new CalLogXPels();
                                    break;
                                default:
                                    xxp = new CalLinearXPels();
                                    break;
                            }
                            break;
                        // These density types ignore the X axis type entirely.
                        case 15:
                        case 60:
                        case 61:
                            xxp = new CalXPels_Density();
                            break;
                        case 20:
                        case 21:
                        case 38:
                            xxp = new CalXPels_Density_Stat();
                            break;
                        case 34:
                        case 45:
                        case 46:
                        case 47:
                        case 48:
                        case 49:
                        case 151:
                        case 152:
                        case 153:
                        case 154:
                        case 155:
                            // Unlike the group above, a non-log axis here falls back to
                            // CalXPels_Density_Stat rather than the linear class.
                            switch (condi.m_nXType)
                            {
                                case AXIS_X_TYPE.AXIS_XTYPE_LOG:
                                    xxp = new CalLogXPels();
                                    break;
                                default:
                                    xxp = new CalXPels_Density_Stat();
                                    break;
                            }
                            break;
                        default:
                            // The octave test runs before the axis check, so an octave signal on a
                            // log axis still gets CalXPels_Octave.
                            if( Algorithm.SIGNAL_TYPE.IsOctaveSignal( condi.m_YSignalType ) == true )
                            {
                                xxp = new CalXPels_Octave();
                            }
                            else
                            {
                                switch (condi.m_nXType)
                                {
                                    case AXIS_X_TYPE.AXIS_XTYPE_LOG:
                                        xxp = new CalLogXPels();
                                        break;
                                    default:
                                        xxp = new CalXPels_Density_Stat();
                                        break;
                                }
                            }
                            break;
                    }
                    break;
                case 2:
                    switch (nysigindex)
                    {
                        case 180:
                        case 182:
                        case 183:
                            // The torque class also needs the pixel position object, which it gets
                            // here before the shared fields are set below.
                            CalLinearXPels_Torque torque = new CalLinearXPels_Torque();
                            torque.m_PelsPosition = singleline.GetPelsPosition();
                            xxp = torque;
                            break;
                        default:
                            // In data type 2, every signal type other than 180, 182 and 183 gets
                            // CalXPels_Density_Stat with no axis check.
                            xxp = new CalXPels_Density_Stat();
                            break;
                    }
                    break;
            }

            CalDataPos calpos = null;
			int gsiglnum = condi.m_YSignalType;

            // This choice is separate from the pels class. For example, signal type 20 in data
            // type 1 pairs CalXPels_Density_Stat with CalDataPos_Cor.
            switch( gsiglnum ){
                case 20:
                case 21:
                    calpos = new CalDataPos_Cor();
                    break;
                default:
                    calpos = new CalDataPos();
                    break;
            }

            // The same line coordinate data goes both to the position helper and to the pels
            // object.
            calpos.m_LineCoordData = singleline.GetLineCoordData();
			xxp.m_CalDataPos = calpos;
			xxp.m_LineArea = singleline.GetLineArea();
            xxp.m_Information = singleline.GetInformation();
            xxp.m_Scale = singleline.GetCondition().m_Scale;
            xxp.m_LineCoordData = singleline.GetLineCoordData();

            return xxp;
        }
	}
}
