
/*
 * Analysis type for the double shear-wave method. Whatever group type is requested, it builds a
 * ShearWaveDoubleGroup, initialises it, registers it and returns it.
 */
namespace Algorithm
{
	public class AnalysisShearWaveDouble : Analysis
	{
		public const string AnalysisShearWaveDoubleGuid = "33514174-BFB3-4789-BE29-5EBE519FB08D";


		public AnalysisShearWaveDouble()
			: base()
		{
			// This is the same GUID string as ParamDefine.AnalysisGuid.
			m_AnalysisMethodType = AnalysisShearWaveDoubleGuid;
		}

        public override Group CreateGroup(int grouptype)
        {
            Group Groupsignal = CreateShearWaveDoubleGroup();

                       
            return Groupsignal;
        }
        private ShearWaveDoubleGroup CreateShearWaveDoubleGroup()
        {
            ShearWaveDoubleGroup speedGroup = new ShearWaveDoubleGroup();
            InitGroup(speedGroup);
            AddGroup(speedGroup);

            return speedGroup;
        }
        public override string GetFileName()
        {
            return "AnalysisShearWaveDouble";
        }
	}
}
