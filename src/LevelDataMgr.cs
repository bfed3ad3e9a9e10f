/// <summary>
/// 关卡目标分: 1000, 3000, 5000, and 5000 held from level 3 on (a board of two colours scores 8000 or more).
/// </summary>
public class LevelDataMgr
{
    private static LevelDataMgr _instance;

    /// <summary>当前关卡目标分, set by GetLevelScore; MainUI's progress bar divides by it.</summary>
    public int maxLvScore = 1000;

    public static LevelDataMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LevelDataMgr();
        }
        return _instance;
    }

    /// <summary>The target of level lv (levels below 1 count as level 1); also sets maxLvScore.</summary>
    public int GetLevelScore(int lv)
    {
        if (lv < 1) lv = 1;
        int score;
        if (lv <= 3)
        {
            score = 1000 + (lv - 1) * 2000;   // 1000, 3000, 5000
        }
        else
        {
            score = 5000;
        }
        maxLvScore = score;
        return score;
    }
}
