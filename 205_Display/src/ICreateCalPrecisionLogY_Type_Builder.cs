using System.Runtime.CompilerServices;
using Display;
using Display.BaseClass;
using Display.BaseClassInterface;
using Display.LineExtend;
using Display.OwnerDefineStyle;
using DisplayCommon;
using DisplayCommon.BaseInterface;
using DisplayCommon.CommonDefine;
using DisplayCommon.CommonStructure;
using DisplayInterface;
using ViewCommon;
using WindowsFormsControlLibrary1;

namespace Display
{
	public class ICreateCalPrecisionLogY_Type_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateCalPrecisionLogY_Type_Builder()
        {
        }

		public MiddleData m_MiddleData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalPrecisionLogY CreateModel(BaseLineController singleline)
		{
			return null;
		}
	}
}
