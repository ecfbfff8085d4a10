
namespace Display
{
	public class CreateCalRatioY_XY_Builder : ICreateCalRatioY_Builder
	{
		/// <summary>
		/// A log Y axis needs log ratio scaling; every other Y axis type gets the common linear
		/// one.
		/// </summary>
		override public CalRatioY CreateModel(BaseLineController singleline)
		{
			CalRatioY dataRatioy = null;
			AXIS_Y_TYPE yType = singleline.GetCondition().m_nYType;
			if (AXIS_Y_TYPE.AXIS_YTYPE_LOG == yType)
			{
				dataRatioy = new CalLogRatioY();
			}
			else
			{
				dataRatioy = new CalCommonRatioY();
			}
			dataRatioy.m_Information = singleline.GetInformation();
			// The line area must be a SingleLineArea, or the cast throws InvalidCastException.
			dataRatioy.m_LineArea = singleline.GetLineArea();
			dataRatioy.m_PelsPosition = singleline.GetPelsPosition();
			return dataRatioy;
		}
	}
}
