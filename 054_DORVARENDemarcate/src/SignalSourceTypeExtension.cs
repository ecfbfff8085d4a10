/*
 * Maps a SignalSourceType to display text: three members get localized strings by fixed text IDs,
 * and any other member falls back to its enum name.
 */
namespace DORVAREN.Demarcate
{
    /// <summary>
    /// SignalType类型扩展方法
    /// </summary>
    public static class SignalSourceTypeExtension
    {
        /// <summary>
        /// 获取SignalType的描述
        /// </summary>
        public static string GetDescription(this SignalSourceType signalType)
        {
            if (signalType == SignalSourceType.Agilent)
                return ObdeVio.MultiLanguage.GetText(35398);
            else if (signalType == SignalSourceType.Unknown)
                return ObdeVio.MultiLanguage.GetText(35399);
            else if (signalType == SignalSourceType.Inside)//内部信号源
                return ObdeVio.MultiLanguage.GetText(41402);
            else
                return signalType.ToString();
        }
    }
}
