namespace JalneTec.Wpf3D.Helper
{
    /// <summary>
    /// Ids of the 3D view's texts in config/&lt;language&gt;/language.xml, read through
    /// MultiLanguage.GetText.
    /// </summary>
    public static class LangKeyDefine
    {
        public static class Debris
        {
            /// <summary>测点类型：测量</summary>
            public const int CheckType_Measurement = 60001;
            /// <summary>测点类型：测量和手动输入</summary>
            public const int CheckType_MeasuredAndHandInput = 60002;
            /// <summary>测点类型：手动输入</summary>
            public const int CheckType_HandInput = 60003;
            /// <summary>顶点提示，{0} 节点号，{1} 测点号，{2}-{4} X、Y、Z，{5} 测点类型</summary>
            public const int MeshVertexTip = 60004;
        }
    }
}
