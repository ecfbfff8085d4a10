/*
 * Base for ShowSampleData builders: CreateModel returns null here, so subclasses override it.
 */
using System.Windows.Forms;

namespace Display
{
	/// <summary>
	/// ICreateShowSampleData_Builder の概要の説明です。
	/// </summary>
    public class ICreateShowSampleData_Builder
    {
		public MiddleData m_MiddleData;
        public virtual ShowSampleData CreateModel(Chat chat, BaseLineController singleline)
        {
            return null;
        }
    }
}
