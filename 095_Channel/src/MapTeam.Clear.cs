namespace Channel
{
    public partial class MapTeam
    {
        public void Clear()
        {
            m_TeamName = "";
            m_TeamID = 0;
            m_Count = 0;
            for (int i = 0; i < m_ID.Length; i++)
            {
                m_ID[i] = 0;
            }
        }
    }
}
