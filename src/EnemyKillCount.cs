/// <summary>
/// Adds kills to a daily mission's progress, capping it at the maximum, and saves the count under
/// "DailyMsCount" after each addition.
/// </summary>
public class EnemyKillCount : DailyMissionBase {
    public EnemyKillCount(int maxCount, bool isReward, int curCount) : base(maxCount, isReward, curCount) {
    }

    public override void AddEnemyKillCount(int count) {
        _curCount += count;
        // With a maximum of 10 and a count of 8, adding 5 stores 10.
        if (_curCount > _maxCount)
            _curCount = _maxCount;

        PlayerPrefsElite.SetInt("DailyMsCount", _curCount, 0);
    }
}
