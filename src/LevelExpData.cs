
/// <summary>
/// Row n-1 of the table is level n: [n-1, 0] ScopeExp = the exp that level n spans up to level n+1,
/// [n-1, 1] TotalExp = the total exp at which level n ends. Level n starts at TotalExp - ScopeExp.
/// The last row is the maximum level, which the player reaches at GetMaxTotalExp().
/// </summary>
public static class LevelExpData
{
	static double[,] _expTable = new double[0, 2];

	public static void SetExpTable(double[,] table)
	{
		_expTable = table;
	}

	/// <summary>
	/// 1 for 0 exp; a level is reached once totalExp reaches the end of the level before it.
	/// Never above GetMaxLevel().
	/// </summary>
	public static int GetCurrentLevel(double totalExp)
	{
		int level = 1;
		while (level < GetMaxLevel() && totalExp >= _expTable[level - 1, 1])
		{
			level++;
		}
		return level;
	}

	/// <summary>
	/// The exp gained since the start of the given level.
	/// </summary>
	public static double GetCurrentLevelExp(int level, double totalExp)
	{
		return totalExp - LevelStartExp(level);
	}

	public static int GetMaxLevel()
	{
		return _expTable.GetLength(0);
	}

	/// <summary>
	/// The total exp at which the maximum level is reached.
	/// </summary>
	public static double GetMaxTotalExp()
	{
		return LevelStartExp(GetMaxLevel());
	}

	/// <summary>
	/// The exp the given level spans up to the next one (its ScopeExp); 0 outside the table.
	/// </summary>
	public static double GetNextLevelNeedExp(int level)
	{
		if (level < 1 || level > GetMaxLevel())
		{
			return 0;
		}
		return _expTable[level - 1, 0];
	}

	static double LevelStartExp(int level)
	{
		if (level <= 1)
		{
			return 0;
		}
		return _expTable[level - 1, 1] - _expTable[level - 1, 0];
	}
}
