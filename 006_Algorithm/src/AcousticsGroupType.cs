namespace Algorithm
{
    /// <summary>
    /// 声学分析的组类型(Group.m_GroupType)，编号取自各组构造函数所设的值
    /// </summary>
    public enum AcousticsGroupType
    {
        SPW = 1,                // SPWGroup
        Strength_Map = 2,       // StrengMapGroup (StrengthMapView creates group 2)
        Sound_Press = 3,        // SoundPressGroup
        Sound_I = 4,            // SIGroup
        Sound_E = 5,            // SEGroup (SEProxy creates group 5)
        Sound_Matrix = 6,       // SoundMatrixGroup
        LanguageDefinition = 7, // LanguageDefinitionGroup
        Sound_Coefficient = 8,  // SoundCoefficientGroup
    }
}
