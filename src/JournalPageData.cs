/*
 * Inspector data for one journal page, plus its recency, which Book saves and uses for sorting.
 */
using UnityEngine;

[System.Serializable]
public class JournalPageData
{
    public string m_name;
    public GameObject m_prefab;
    public StateBool m_var;
    public int m_tiebreakOrder;
    protected int m_recency = -1;

    public int Recency
    {
        get { return m_recency; }
        set { m_recency = value; }
    }

    /// <summary>
    /// Any non-negative recency comes before any negative one. Otherwise recencies sort ascending
    /// and ties go by m_tiebreakOrder, so 2 comes before -1, and -2 comes before -1.
    /// </summary>
    public int CompareTo(JournalPageData other)
    {
        if (Recency < 0 && other.Recency >= 0)
        {
            return 1;
        }
        if (other.Recency < 0 && Recency >= 0)
        {
            return -1;
        }
        if (Recency != other.Recency)
        {
            return Recency.CompareTo(other.Recency);
        }
        return m_tiebreakOrder.CompareTo(other.m_tiebreakOrder);
    }
}
