/*
 * An abstract base for project plugins. Each plugin must return a PluginInfo from GetPluginInfo,
 * and CreateProjectGroup returns null for the given parent Chat unless a subclass overrides it.
 */
namespace ProjectChat
{
    using Algorithm;
    using Display;
    using System.Runtime.CompilerServices;

    public abstract class ProjectPluginInterface
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ProjectPluginInterface()
        {
        }

        public abstract PluginInfo GetPluginInfo();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual ProjectGroup CreateProjectGroup(Chat parentChat) => 
            null;
    }
}
