/// <summary>
/// Holds the settings of one scenario as passed to its constructor and exposes them through
/// read-only properties. Two getters transform their data: backgroundName maps "-" to a default
/// map, and enemys parses a comma-separated id string into integers on every read. Star scores are
/// not passed to the constructor and are set separately through SetStarScore.
/// </summary>
public class ScenarioInfo
{
    private string _backgroundName;
    private string _needLevel;
    private string _needClearScenario1;
    private string _needClearScenario2;
    private ScenarioStep _scenarioStep;
    private ScoreType _scoreType;

    private int[] _starScore;

    private string _enemysUID;

    private bool _isLevelOfDifficulty;
    private int _enemyCount;
    private int _missileDodgePercent;

    public ScenarioInfo(string background, string levelCondition, 
        string parentCondition, string parentCondition2, string rewardKey, 
        ScenarioStep scenarioStep, int scoreType, string enemys, 
        bool levelOfDifficulty, int enmeyCount, int missileDodgePercent)
    {
        _backgroundName = background;
        _needLevel = levelCondition;
        _needClearScenario1 = parentCondition;
        _needClearScenario2 = parentCondition2;
        _scenarioStep = scenarioStep;
        // scoreType arrives as an int and is cast to ScoreType without a range check, so any int
        // is accepted.
        _scoreType = (ScoreType)scoreType;

        _enemysUID = enemys;
        _isLevelOfDifficulty = levelOfDifficulty;

        _enemyCount = enmeyCount;
        _missileDodgePercent = missileDodgePercent;
    }

    public string backgroundName {
        get
        {
            // "-" is returned as "Map1"; any other stored name is returned unchanged.
            if(_backgroundName == "-")
            {
                return "Map1";
            }
            return _backgroundName;
        }
    }
    public string needLevel {
        get
        {
            return _needLevel;
        }
    }
    public string needClearScenario1 {
        get
        {
            return _needClearScenario1;
        }
    }
    public string needClearScenario2 {
        get
        {
            return _needClearScenario2;
        }
    }
    public ScenarioStep scenarioStep
    {
        get
        {
            return _scenarioStep;
        }
    }
    public ScoreType scoreType
    {
        get
        {
            return _scoreType;
        }
    }

    public bool isLevelOfDifficulty
    {
        get {
            return _isLevelOfDifficulty;
        }
    }

    /// <summary>
    /// starScore stays null until this is called, and the array is kept by reference.
    /// </summary>
    public void SetStarScore(int[] starScore)
    {
        _starScore = starScore;
    }
    public int[] starScore
    {
        get
        {
            return _starScore;
        }
    }

    public int enemyCount
    {
        get
        {
            return _enemyCount;
        }
    }

    public int[] enemys
    {
        get
        {
            // A new array is built on each access, with one slot per comma-separated piece. Empty
            // pieces become 0 and the others are trimmed and parsed, so "3, 5,," gives 3, 5, 0, 0;
            // a non-numeric piece makes int.Parse throw.
            string[] split = _enemysUID.Split(',');

            int[] returnInt = new int[split.Length];

            for (int i = 0; i < split.Length; i++)
            {
                if (split[i] == string.Empty)
                {
                    returnInt[i] = 0;
                }
                else
                {
                    returnInt[i] = int.Parse(split[i].Trim());
                }
            }
            return returnInt;
        }
    }

    public int missileDodgePercent
    {
        get
        {
            return _missileDodgePercent;
        }
    }
}
