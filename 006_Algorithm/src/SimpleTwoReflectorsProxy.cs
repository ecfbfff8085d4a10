/*
 * Inherits all two-reflector behavior and only overrides InitializeName, using the same localized
 * text as its base.
 */
using ObdeVio;

namespace Algorithm
{
    public class SimpleTwoReflectorsProxy : ProjectTwoReflectorsProxy
    {
        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8136);
        }
    }
}
