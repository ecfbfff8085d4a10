/*
 * Builds the sample data processor for one line controller. The polar builder always uses the
 * polar processor; the common builder picks one from the condition's Y data type and signal type.
 * Both then wire in the controller, the chat object and a min/max coordinate adjuster that holds
 * the line's scale and the builder's middle data. The static MiddleData.m_bVATest flag switches
 * the time and statistics processors to their VA variants.
 */
namespace Display
{

public class CreateSampleDataProcessor_Polar_Builder:ICreateSampleDataProcessor_Builder
{

	#region ICreateSampleDataProcessor_Builder 成员

	public override SampleDataProcessor CreateModel( BaseLineController singleline)
	{
        SampleDataProcessor model = new SampleDataProcess_Polar();
        //---------20121115---------------
        model.m_SingleLineController = singleline;
        model.m_Chat = this.m_Chat;
        //-------------------------------
        
		//****注意，以下为OK的数据线程数据处理************
        ChangeMaxMinCoordValue change = new ChangeMaxMinCoordValue_XY();
        change.m_Scale = singleline.GetCondition().m_Scale;
        change.m_MiddleData = m_MiddleData;

		model.m_ChangeMaxMin = change;
		// Writes ScreenTime on the controller's origin data condition, so polar lines always get
		// this fixed value.
		model.m_SingleLineController.GetOriginDataCondition().m_Position.ScreenTime = 86400;
		return model;
	}

	#endregion
}


public class CreateSampleDataProcessor_Common_Builder : ICreateSampleDataProcessor_Builder
{

	#region ICreateSampleDataProcessor_Builder 成员

	public override SampleDataProcessor CreateModel( BaseLineController singleline)
	{
		SampleDataProcessor model = null;

		//--20150426--------
		switch(singleline.GetCondition().m_YDataType)
		{
			// Type 0 uses the time processor, and 2 splits by signal type; 1, 3 and any other
			// value fall to the analysis processor.
			case 0:
				if (!MiddleData.m_bVATest)
                {
                    model = new SampleDataProcessor_Time();
                }
                else
                {
                    model = new SamleDataProcessor_Time_VA();
                }
				break;
			case 1:
				model=new SampleDataProcessor_Analysis();
				break;
			case 2:
				// Example: type 2 with SIGNAL_TYPE_TORQUE_DEG gets the torque processor, while any
				// other signal gets the statistics processor, or its VA variant during a VA test.
				switch(singleline.GetCondition().m_YSignalType)
				{
					//--------VT--------
					case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S :
					case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S:
					case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG:
						model=new SamleDataProcess_Torque();
						break;
					default:
                        if (!MiddleData.m_bVATest)
                        {
                            model = new SampleDataProcess_Stat();
                        }
                        else
                        {
                            model = new SamleDataProcess_Stat_VA();
                        }
						break;
				}
				break;
			case 3:
			default:
			{
				model=new SampleDataProcessor_Analysis();
				break;
			}
		}

        //---------20121115---------------
        model.m_SingleLineController = singleline;
        model.m_Chat = this.m_Chat;
        //-------------------------------

		//****注意，以下为OK的数据线程数据处理************
        ChangeMaxMinCoordValue change = new ChangeMaxMinCoordValue_Y();
        change.m_Scale = singleline.GetCondition().m_Scale;
        change.m_MiddleData = m_MiddleData;

		model.m_ChangeMaxMin = change;
		return model;
		//--20150426--------
	}

	#endregion
}


}
