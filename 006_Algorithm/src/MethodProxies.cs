using WPFControls_DH.AnalysisAcoustics;

namespace Algorithm
{
    // The sound-power measuring methods PowerGroupViewModel lists after the project and simple ones (method
    // numbers 3..5, SPWAlgorithm.ChangeSubAlgo), each with the surfaces of its own files. Their name texts are
    // numbers chosen here (62800..62802): no file records them.

    /// <summary>
    /// 精密法
    /// </summary>
    public class PreciseMethodProxy : BaseMethodProxy
    {
        public PreciseMethodProxy()
        {
            ID = 3;
        }

        protected override void InitializeSurfaces()
        {
            AddSurface(new PreciseSphereProxy());
            AddSurface(new PreciseMeridianProxy());
            AddSurface(new PreciseHelicalPathProxy());
            AddSurface(new PreciseHelicalHalfPathProxy());
            AddSurface(new PreciseAxisPathProxy());
            base.InitializeSurfaces();
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(62800); // chosen text id: 精密法
        }
    }

    /// <summary>
    /// 声强法(离散点)
    /// </summary>
    public class DiscreteMethodProxy : BaseMethodProxy
    {
        public DiscreteMethodProxy()
        {
            ID = 4;
        }

        protected override void InitializeSurfaces()
        {
            AddSurface(new DiscreteHemisphereProxy());
            AddSurface(new DiscreteHexahedronProxy());
            AddSurface(new DiscreteCustomProxy());
            base.InitializeSurfaces();
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(62801); // chosen text id: 离散点声强法
        }
    }

    /// <summary>
    /// 声强法(扫描)
    /// </summary>
    public class ScanMethodProxy : BaseMethodProxy
    {
        public ScanMethodProxy()
        {
            ID = 5;
        }

        protected override void InitializeSurfaces()
        {
            AddSurface(new ScanHexahedronProxy());
            AddSurface(new ScanCustomProxy());
            base.InitializeSurfaces();
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(62802); // chosen text id: 扫描声强法
        }
    }

    /// <summary>
    /// 简便法的三反射面，测点与工程法的相同
    /// </summary>
    public class SimpleThreeReflectorsProxy : ProjectThreeReflectorsProxy
    {
    }

    /// <summary>
    /// 简便法(方法 2)的声功率计算：与工程法同一算法，简便法的测量面本身即工程法测量面的子类
    /// </summary>
    public class SPSimpletAlogImpl : SPProjectAlogImpl
    {
    }
}
