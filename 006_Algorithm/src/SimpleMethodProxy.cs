/*
 * Method proxy with ID 2 whose surface list is five fixed surface proxies, added in a set order,
 * with a localized name.
 */
using WPFControls_DH.AnalysisAcoustics;
namespace Algorithm
{
    public class SimpleMethodProxy : BaseMethodProxy
    {
        public SimpleMethodProxy()
        {
            ID = 2;
        }

        protected override void InitializeSurfaces()
        {
            AddSurface(new SimpleHemisphereProxy());
            AddSurface(new SimpleQuarterSphereProxy());
            AddSurface(new SimpleOneReflectorsProxy());
            AddSurface(new SimpleTwoReflectorsProxy());
            AddSurface(new SimpleThreeReflectorsProxy());
            // Runs after the five AddSurface calls, so the base step sees them already added.
            base.InitializeSurfaces();
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8070); //简便法
        }
    }
}
