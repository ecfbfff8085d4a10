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
	/// <summary>
	/// Base factory for the coordinate-value pixel calculator of a line; the base always yields
	/// null.
	/// </summary>
	public class ICalCoordValuePels_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICalCoordValuePels_Builder()
        {
        }
        
		public MiddleData m_MiddleData;
    	
		/// <summary>
		/// Always null unless overridden by a subclass.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual CalCoordValuePels CreateModel(BaseLineController singleline)
		{
			return null;
		}

	}
}
