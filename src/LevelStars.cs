using System.Collections.Generic;
using System.Text;

// The missions of one level as nine digits, three per game mode (normal, hard, crazy); in each
// group digit 0 is passed level, 1 destroy all, 2 undamaged, and 1 means done.
public class LevelStars
{
    private const int MISSIONS = 3;
    private List<List<int>> m_Stars = new List<List<int>>();

    public LevelStars(string stars)
    {
        for (int mode = 0; mode < 3; mode++)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < MISSIONS; i++)
            {
                int index = mode * MISSIONS + i;
                list.Add(index < stars.Length && stars[index] == '1' ? 1 : 0);
            }
            m_Stars.Add(list);
        }
    }

    public List<int> GetStarListByGameMode(GameMode gm)
    {
        return m_Stars[(int)gm];
    }

    public int GetTotalStarByMode(GameMode gm)
    {
        int total = 0;
        List<int> list = m_Stars[(int)gm];
        for (int i = 0; i < list.Count; i++)
        {
            total += list[i];
        }
        return total;
    }

    public int GetTotalStar()
    {
        return GetTotalStarByMode(GameMode.NORMAL) + GetTotalStarByMode(GameMode.HARD) + GetTotalStarByMode(GameMode.CRAZY);
    }

    // star is 1-based: 1 passed level, 2 destroy all, 3 undamaged.
    public void SetStarByMode(GameMode gm, int isCompleted, int star)
    {
        m_Stars[(int)gm][star - 1] = isCompleted;
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        for (int mode = 0; mode < m_Stars.Count; mode++)
        {
            for (int i = 0; i < MISSIONS; i++)
            {
                sb.Append(m_Stars[mode][i]);
            }
        }
        return sb.ToString();
    }
}
