namespace Algorithm
{
    /// <summary>
    /// Text ids (language.xml) of the strain alarm log panel's messages, next to its name (53621).
    /// </summary>
    public static class MultiLanguageCode
    {
        public const int NONE = 53641;
        public const int LowLimitAlarm = 53642;
        public const int HighLimitAlarm = 53643;
        public const int OverLimitWindowAlarm = 53644;
        public const int LimitWindowAlarm = 53645;
        public const int Src_CanNotFindSoundFile = 53646;
        public const int AlarmInfoEror = 53647;
        public const int FilterAudio = 53648;
        public const int OpenSoundFile = 53649;
        public const int FilterTxt = 53650;
        public const int SaveReport = 53651;
    }
}
