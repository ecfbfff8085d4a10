namespace HammerHitTest
{
    /// <summary>
    /// The group types of the hammer-hit analysis (HammerGroup sets m_GroupType 0).
    /// </summary>
    public enum GroupType
    {
        HAMMER = 0,
    }
}
