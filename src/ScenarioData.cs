/*
 * Holds one scenario's saved progress as public fields: the score, star scores by key, a reward
 * flag, and success and failure counts.
 */
using System.Collections.Generic;

public class ScenarioData
{
    public int _score;

    public Dictionary<string, object> _starScores = new Dictionary<string, object>();
    public bool _rewardCompletion;
    public int _successCount;
    public int _failCount;

    public ScenarioData(int score, Dictionary<string, object> starScores, bool rewardCompletion, int successCount, int failCount)
    {
        _score = score;

        // Keeps the caller's dictionary instance, replacing the empty default.
        _starScores = starScores;
        _rewardCompletion = rewardCompletion;
        _successCount = successCount;
        _failCount = failCount;
    }
}
