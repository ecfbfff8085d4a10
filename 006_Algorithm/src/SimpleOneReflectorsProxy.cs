/*
 * Keeps the inherited proxy behaviour and sets its name from localized text 8137.
 */
using CommonInterface;

namespace Algorithm
{
    public class SimpleOneReflectorsProxy : ProjectOneReflectorsProxy
    {
        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8137);
        }
    }
}
