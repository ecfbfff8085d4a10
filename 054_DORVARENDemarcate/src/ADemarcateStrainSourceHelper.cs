
/*
 * Marks calibration helpers that need a strain source; SelectSignalSource always returns true.
 */
namespace DORVAREN.Demarcate
{
	/// <summary>
	/// 需要征集应变源的标定选件帮助类
	/// </summary>
	public abstract class ADemarcateStrainSourceHelper:ADemarcateHelper
	{
		public override bool SelectSignalSource()
		{
			return true ;
		}

	}
}
