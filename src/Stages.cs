/*
 * Stage parameter table plus helpers for checking overall completion and numbering extra stages.
 * Each StageData row bundles a bar count, spacing, random ranges, a goal offset, a rotation and an
 * optional tips text. IsAllCleared compares the table length with the highest cleared stage ID
 * reported by StageScoreManager. Levels above the table length count as extra stages, and
 * TapToStart uses this check to choose the label it shows.
 */
using TalreLia.StageSystem;

/// <summary>
/// A plain mutable record; the public fields can be changed after construction.
/// </summary>
public class StageData
{
	public int Id;
	public int BarCount;
	public float IntervalX;
	public float RandomRangeX;
	public float RandomRangeY;
	public float GoalDiffX;
	public float RotationZ;
	public string Tips;

	/// <summary>
	/// The constructor arguments follow the same order as the fields, which matters when reading
	/// the positional rows in Stages.Data.
	/// </summary>
	public StageData(int id, int barCount, float intervalX, float randomRangeX, float randomRangeY, float goalDiffX, float rotationZ, string tips)
	{
		Id = id;
		BarCount = barCount;
		IntervalX = intervalX;
		RandomRangeX = randomRangeX;
		RandomRangeY = randomRangeY;
		GoalDiffX = goalDiffX;
		RotationZ = rotationZ;
		Tips = tips;
	}
}

public static class Stages
{
	/// <summary>
	/// There are 100 rows, and each row's Id equals its array position plus one, so stage n lives
	/// at Data[n - 1]. Tips is an empty string except in five rows (1, 31, 33, 45, 71), whose text
	/// begins with "TIPS\n\n". The values cover wide ranges: BarCount runs from 2 up to 100 in
	/// stage 71, GoalDiffX from -970 (stage 71) to 168 (stage 100), RotationZ from -15 (stage 87)
	/// to 10 (stages 41 and 96), and RandomRangeX is negative in stages 83 and 84.
	/// </summary>
	public static StageData[] Data =
	{
		new StageData(1, 4, 0, 0, 1, 0, 0, "TIPS\n\nHold and release"),
		new StageData(2, 4, 0, 0.5F, 0.5F, 0, 0, ""),
		new StageData(3, 6, 1.5F, 0, 1, 0, 0, ""),
		new StageData(4, 6, 0, 0, 0.5F, 0, 1.5F, ""),
		new StageData(5, 8, 3.5F, 0, 0, 0, 0, ""),
		new StageData(6, 6, -1, 0, 0.5F, 0, -2, ""),
		new StageData(7, 8, 1, 0.8F, 0.8F, 0, 0, ""),
		new StageData(8, 4, 10, 0, 0, 20, 0, ""),
		new StageData(9, 8, 0.5F, 0.5F, 0, 0, 0, ""),
		new StageData(10, 10, -0.5F, 0.5F, 0, 0, -2, ""),
		new StageData(11, 12, 2, 0.5F, 1.25F, 0, 0, ""),
		new StageData(12, 10, 0, 0, 0.5F, 0, 0, ""),
		new StageData(13, 14, -1, 0, 0, 0, 2, ""),
		new StageData(14, 12, 0, 0, 1.6F, 0, 0, ""),
		new StageData(15, 14, -0.5F, 0, 0, 0, 0, ""),
		new StageData(16, 12, 3.5F, 0, 0, 0, 0, ""),
		new StageData(17, 16, 1, 0.5F, 0.5F, 0, 1, ""),
		new StageData(18, 14, 0, 0, 1, 0, 0, ""),
		new StageData(19, 16, -1.5F, 0, 1.5F, 0, 2, ""),
		new StageData(20, 14, 0, 0.4F, 0.9F, 0, 0, ""),
		new StageData(21, 8, 8, 1, 3, 13, 0, ""),
		new StageData(22, 16, 1, 0, 1.8F, 0, 0, ""),
		new StageData(23, 18, 0, 0, 1, 0, -1, ""),
		new StageData(24, 14, -0.5F, 0.5F, 0, 0, 0, ""),
		new StageData(25, 16, 2, 0, 1.6F, 0, 0, ""),
		new StageData(26, 18, -1, 0, 0.5F, 0, 0, ""),
		new StageData(27, 20, 0, 0.5F, 1, 0, -1, ""),
		new StageData(28, 16, 0.5F, 1, 0.5F, 0, 0, ""),
		new StageData(29, 18, -2, 0, 0, 0, 0, ""),
		new StageData(30, 20, 0.5F, 0, 1.6F, 0, 0, ""),
		new StageData(31, 2, 15, 0, 5, 140, 0, "TIPS\n\nSpin many times to speed up!"),
		new StageData(32, 20, 0, 0, 0, 0, 0, ""),
		new StageData(33, 10, -0.5F, 0.95F, 0, 0, 0, "TIPS\n\nLet's move back and forth many times if distance is not enough"),
		new StageData(34, 22, 0, 0, 0, 0, 0, ""),
		new StageData(35, 24, 0.5F, 0, 1.5F, 2, 5, ""),
		new StageData(36, 12, 4, 0, 3, 0, 0, ""),
		new StageData(37, 12, 8, 0, 7, 5, -5, ""),
		new StageData(38, 24, 0, 0.5F, 0.5F, 0, 0, ""),
		new StageData(39, 32, -1.5F, 0, 0, 0, 0, ""),
		new StageData(40, 30, 2, 1, 1, 0, 0, ""),
		new StageData(41, 12, 0, 0, 0, 5, 10, ""),
		new StageData(42, 14, 0, 0.5F, 0, 0, 0, ""),
		new StageData(43, 10, 0, 0, 0, -2, -5, ""),
		new StageData(44, 12, 0, 0, 5, 5, 6, ""),
		new StageData(45, 10, 10, 2, 1, 3, 0, "TIPS\n\nYou can also pass under the bar"),
		new StageData(46, 16, 0, 0.5F, 0.5F, 0, 1, ""),
		new StageData(47, 14, 1, 0, 2, 0, -2, ""),
		new StageData(48, 14, -1, 0, 1.5F, 0, 0, ""),
		new StageData(49, 20, 0, 0.5F, 0, 0, 0, ""),
		new StageData(50, 10, 6, 0, 6, 4, 3, ""),
		new StageData(51, 20, -1.5F, 0, 0, 0, 0, ""),
		new StageData(52, 14, 0, 1.5F, 0, 0, 0, ""),
		new StageData(53, 4, 15, 5, 1, -20, 5, ""),
		new StageData(54, 18, 0, 0.5F, 0.5F, 0, 0, ""),
		new StageData(55, 12, 0.5F, 0, 2.5F, 0, 0, ""),
		new StageData(56, 2, 10, 0, 0, -42, 0, ""),
		new StageData(57, 20, 0, 0.5F, 0, 0, -0.5F, ""),
		new StageData(58, 24, 0.5F, 0, 1.5F, 0, 0, ""),
		new StageData(59, 14, 3, 2.35F, 2.75F, 8.5F, 8, ""),
		new StageData(60, 40, 0, 0, 0, 0, 0, ""),
		new StageData(61, 12, 1, 0, 2, 0, -2, ""),
		new StageData(62, 22, -1, 0, 1.5F, 0, 0, ""),
		new StageData(63, 12, 0, 1.3F, 0, 0, 0, ""),
		new StageData(64, 18, 0, 0.5F, 0.5F, 0, 0, ""),
		new StageData(65, 8, 10, 3, 1, 0, -5, ""),
		new StageData(66, 24, -1.5F, 0, 0, 0, 1, ""),
		new StageData(67, 16, 3, 2.35F, 2.75F, 8, 8, ""),
		new StageData(68, 32, 0, 0.5F, 0, 0, 0, ""),
		new StageData(69, 16, 1, 0, 2, 0, -2, ""),
		new StageData(70, 26, 0.5F, 0, 1.5F, 0, 0, ""),
		new StageData(71, 100, 4, 0, 0, -970, 0, "TIPS\n\nLooking back there may be a goal"),
		new StageData(72, 12, 0.5F, 0, 2.5F, 0, 0, ""),
		new StageData(73, 20, 0, 0.9F, 0.5F, 0, 0, ""),
		new StageData(74, 14, 0, 0, 1.4F, 0, 0, ""),
		new StageData(75, 22, 0, 0.5F, 0, 0, -0.5F, ""),
		new StageData(76, 12, 7, 3, 1, 0, -3, ""),
		new StageData(77, 16, -2, 0.5F, 0.5F, 0, 3, ""),
		new StageData(78, 2, 15, 0, 0, -35, 0, ""),
		new StageData(79, 18, 10, 2.8F, 1, 0, 0, ""),
		new StageData(80, 70, 0, 0.25F, 0.25F, 0, 0, ""),
		new StageData(81, 14, 0, 1.8F, 3, 0, -1, ""),
		new StageData(82, 14, -1.5F, 0, 1.8F, 0, 0, ""),
		new StageData(83, 4, 15, -10, 10, 40, 5, ""),
		new StageData(84, 18, 0.75F, -0.5F, 2.5F, 2, 0, ""),
		new StageData(85, 10, 1, 2, 1, -5, 0, ""),
		new StageData(86, 24, 1, 0, 2, 0, 0, ""),
		new StageData(87, 6, 10, 5, 5, 7, -15, ""),
		new StageData(88, 12, -0.5F, 1, 1, 0, 5, ""),
		new StageData(89, 16, 0, 0, 0, 0, -3, ""),
		new StageData(90, 28, -1, 0.25F, 0, 0, 0, ""),
		new StageData(91, 14, 1, 0.25F, 2, 0, 0, ""),
		new StageData(92, 3, 30, 15, 4, 18, 0, ""),
		new StageData(93, 24, 0.5F, 0.3F, 0.6F, 0, 0, ""),
		new StageData(94, 16, 1, 0, 0.5F, 0, 6, ""),
		new StageData(95, 20, -1, 0, 0.5F, 0, -2, ""),
		new StageData(96, 2, 10, 0, 0, -85, 10, ""),
		new StageData(97, 16, 0, 1, 0.75F, 0, 0, ""),
		new StageData(98, 22, 6, 0, 2.5F, 3, 0, ""),
		new StageData(99, 26, -2, 0.5F, 0.5F, -2, 0, ""),
		new StageData(100, 2, 60, 0, 0.00F, 168, 0, ""),
	};

	/// <summary>
	/// True only when the highest cleared ID is exactly 100, which works because IDs run from 1 to
	/// the table length without gaps.
	/// </summary>
	public static bool IsAllCleared => Data.Length == StageScoreManager.Default.MaxClearStageID;

	/// <summary>
	/// A strict comparison, so with 100 rows level 100 is a normal stage and level 101 is the first
	/// extra stage.
	/// </summary>
	public static bool IsExtraStage(int level)
	{
		return Data.Length < level;
	}
}
