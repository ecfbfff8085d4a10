/*
 * A ProjectQuarterSphereProxy that differs from its base only in its localized display name.
 */
namespace Algorithm
{
    public class SimpleQuarterSphereProxy : ProjectQuarterSphereProxy
    {
        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText((int)AcousticsLangID.简易四分之一包络体);
        }

        public SimpleQuarterSphereProxy()
            : base()
        {
        }
    }
}
