namespace Project
{
	public partial class DHProject : Algorithm.ILookupSignal, Algorithm.IOnLineQuery, Algorithm.IProject, Algorithm.ICreatePrjGroup, Common.ITrig, Algorithm.IFindSignal
	{
	}
}
