/*
 * A WPF UserControl (System.Windows.Controls) that holds a ProjectGroup in m_Group and offers an
 * empty virtual ReLoad for subclasses to override.
 */
namespace ProjectChat
{
    using System.Runtime.CompilerServices;
    using System.Windows.Controls;

    public class ProjectParamControl : UserControl
    {
        public ProjectGroup m_Group;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ReLoad()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjectParamControl()
        {
        }
    }
}
