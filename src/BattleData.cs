/*
 * Holds the battle tuning tables and constants, together with the mutable current state (mode,
 * stage index and skill energy) on one static shared instance. Callers set mode and stageIndex on
 * BattleData.instance, then read cancerCellAppear and cancerCellStage, which index their tables by
 * those two fields. Both getters return struct copies, so each caller gets its own values, except
 * the data array inside a stage entry, which stays shared. The enum and the small structs at the
 * bottom define the shapes of the table rows.
 */
using UnityEngine;

public class BattleData {
	public const int roundMax = 3;
	public const int cancerCellHpGrow = 100;
	public const float endlessCancerCellWaveHpCoe = 2.25f;

	public const int cancerWaveCount = 3;
	public const int cancerCellMax = 5;
	public const int cellMax = 5;

	/// <summary>
	/// One entry per cell, five in all, matching cellMax. skillPos x steps by 1.1 from -2.2 to 2.2
	/// at a fixed y of -3.9, so the entries run left to right in one row, with index 2 centred at x
	/// 0.
	/// </summary>
	public readonly sCellAbility[] cellAbility = new sCellAbility[]{
		new(){ atkValue = 3, skillValue = 1, skillPos = new Vector3(-2.2f, -3.9f, 0) },
		new(){ atkValue = 4, skillValue = 4, skillPos = new Vector3(-1.1f, -3.9f, 0) },
		new(){ atkValue = 5, skillValue = 5, skillPos = new Vector3(0, -3.9f, 0) },
		new(){ atkValue = 3, skillValue = 3, skillPos = new Vector3(1.1f, -3.9f, 0) },
		new(){ atkValue = 6, skillValue = 1, skillPos = new Vector3(2.2f, -3.9f, 0) },
	};

	public const int cancerCellTreatment = 3;
	public const int treatmentCoe = 1;
	public const int treamtLeastValue = 5;
	public const float cancerCellSplitCoe = 0.7f;
	public const int cancerCellSplitLowestHp = 1;

	/// <summary>
	/// Indexed by the integer value of CancerCellMode, so the row order must follow the enum order:
	/// Stage reads the all-zero row, Classic row 1, Hard row 2 and Hell row 3.
	/// </summary>
	readonly sCancerCellAppear[] mCancerCellAppear = new sCancerCellAppear[] {
		new(), // Fixed 0.
		new() { normal = 100, treatment = 0, defense = 0, }, // radio
		new() { normal = 60, treatment = 100, defense = 0, }, // radio
		new() { normal = 40, treatment = 60, defense = 100, }, // radio
	};

	/// <summary>
	/// Throws IndexOutOfRangeException if mode holds a value outside the four declared members.
	/// </summary>
	public sCancerCellAppear cancerCellAppear => mCancerCellAppear[(int)mode];

	/// <summary>
	/// Twenty entries, one per level, so stageIndex must lie in 0..19. Within a level every cell
	/// shares one hp value, except in the 20th level, where posIndex 24 gets 9999. Each level has
	/// one to six cells, posIndex values stay within 0..48 and role within 0..2.
	/// </summary>
	public readonly sCancerCellStage[] mCancerCellStage = new sCancerCellStage[]{
		// Param 1: cell unitIndex
		// Param 2: role
		// Param 3: hp

		// 1rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 0, role = 0, hp = 200 },
			},
		},
		// 2rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 6, role = 0, hp = 120 },
				new(){ posIndex = 42, role = 0, hp = 120 },
			},
		},
		// 3rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 21, role = 0, hp = 144 },
				new(){ posIndex = 27, role = 0, hp = 144 },
			},
		},
		// 4rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 12, role = 0, hp = 115 },
				new(){ posIndex = 36, role = 0, hp = 115 },
				new(){ posIndex = 48, role = 1, hp = 115 },
			},
		},
		// 5rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 23, role = 0, hp = 138 },
				new(){ posIndex = 24, role = 0, hp = 138 },
				new(){ posIndex = 25, role = 1, hp = 138 },
			},
		},
		// 6rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 3, role = 1, hp = 215 },
				new(){ posIndex = 44, role = 1, hp = 215 },
				new(){ posIndex = 46, role = 0, hp = 215 },
			},
		},
		// 7th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 0, role = 0, hp = 156 },
				new(){ posIndex = 6, role = 0, hp = 156 },
				new(){ posIndex = 42, role = 1, hp = 156 },
				new(){ posIndex = 48, role = 2, hp = 156 },
			},
		},
		// 8th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 0, role = 0, hp = 188 },
				new(){ posIndex = 1, role = 0, hp = 188 },
				new(){ posIndex = 47, role = 0, hp = 188 },
				new(){ posIndex = 48, role = 0, hp = 188 },
			},
		},
		// 9th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 8, role = 1, hp = 565 },
				new(){ posIndex = 40, role = 1, hp = 565 },
			},
		},
		// 10th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 4, role = 2, hp = 460 },
				new(){ posIndex = 36, role = 2, hp = 460 },
				new(){ posIndex = 27, role = 2, hp = 460 },
			},
		},
		// 11th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 0, role = 0, hp = 410 },
				new(){ posIndex = 6, role = 1, hp = 410 },
				new(){ posIndex = 42, role = 2, hp = 410 },
				new(){ posIndex = 48, role = 2, hp = 410 },
			},
		},
		// 12th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 8, role = 0, hp = 300 },
				new(){ posIndex = 12, role = 0, hp = 300 },
				new(){ posIndex = 24, role = 1, hp = 300 },
				new(){ posIndex = 36, role = 2, hp = 300 },
				new(){ posIndex = 40, role = 2, hp = 300 },
			},
		},
		// 13th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 4, role = 1, hp = 590 },
				new(){ posIndex = 7, role = 1, hp = 590 },
				new(){ posIndex = 41, role = 2, hp = 590 },
				new(){ posIndex = 48, role = 2, hp = 590 },
			},
		},
		// 14th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 7, role = 0, hp = 240 },
				new(){ posIndex = 13, role = 1, hp = 240 },
				new(){ posIndex = 21, role = 0, hp = 240 },
				new(){ posIndex = 27, role = 0, hp = 240 },
				new(){ posIndex = 35, role = 1, hp = 240 },
				new(){ posIndex = 41, role = 2, hp = 240 },
			},
		},
		// 15th level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 3, role = 2, hp = 290 },
				new(){ posIndex = 17, role = 0, hp = 290 },
				new(){ posIndex = 21, role = 2, hp = 290 },
				new(){ posIndex = 27, role = 2, hp = 290 },
				new(){ posIndex = 31, role = 0, hp = 290 },
				new(){ posIndex = 45, role = 2, hp = 290 },
			},
		},
		// 16rd level. 
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 3, role = 0, hp = 430 },
				new(){ posIndex = 10, role = 1, hp = 430 },
				new(){ posIndex = 17, role = 2, hp = 430 },
				new(){ posIndex = 31, role = 0, hp = 430 },
				new(){ posIndex = 38, role = 1, hp = 430 },
				new(){ posIndex = 45, role = 2, hp = 430 },
			},
		},
		// 17rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 8, role = 2, hp = 510 },
				new(){ posIndex = 9, role = 2, hp = 510 },
				new(){ posIndex = 11, role = 1, hp = 510 },
				new(){ posIndex = 37, role = 1, hp = 510 },
				new(){ posIndex = 39, role = 2, hp = 510 },
				new(){ posIndex = 40, role = 2, hp = 510 },
			},
		},
		// 18rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 0, role = 2, hp = 1830 },
				new(){ posIndex = 6, role = 2, hp = 1830 },
				new(){ posIndex = 24, role = 1, hp = 1830 },
				new(){ posIndex = 45, role = 2, hp = 1830 },
			},
		},
		// 19rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 7, role = 0, hp = 740 },
				new(){ posIndex = 15, role = 1, hp = 740 },
				new(){ posIndex = 23, role = 2, hp = 740 },
				new(){ posIndex = 27, role = 2, hp = 740 },
				new(){ posIndex = 33, role = 1, hp = 740 },
				new(){ posIndex = 39, role = 0, hp = 740 },
			},
		},
		// 20rd level.
		new(){
			data = new sCancerCellStage.sData[]{
				new(){ posIndex = 17, role = 2, hp = 1580 },
				new(){ posIndex = 23, role = 2, hp = 1580 },
				new(){ posIndex = 24, role = 1, hp = 9999 },
				new(){ posIndex = 25, role = 2, hp = 1580 },
				new(){ posIndex = 31, role = 2, hp = 1580 },
			},
		},
	};

	/// <summary>
	/// Returns a copy of the struct, but its data field still refers to the array inside
	/// mCancerCellStage, so writing to data[i] changes the table for every later read.
	/// </summary>
	public sCancerCellStage cancerCellStage => mCancerCellStage[stageIndex];

	/// <summary>
	/// Created once when the type is first used; all mutable battle state lives on this object, so
	/// code that makes its own BattleData would not see it.
	/// </summary>
	public static BattleData instance = new();

	public const int cancerCellTreatmentMin = 1;

	public const int skillEnergyUseMax = 20;
	public const int skillEnergyMax = 100;

	/// <summary>
	/// Read by cancerCellAppear, while cancerCellStage reads stageIndex whatever the mode is. The
	/// default is Stage, which selects the all-zero appearance row.
	/// </summary>
	public CancerCellMode mode;
	public int skillEnergyCount;
	public int stageIndex;
}

/// <summary>
/// Members take the implicit values 0 to 3 in declaration order, and mCancerCellAppear relies on
/// that, so inserting or reordering members shifts which row each mode reads.
/// </summary>
public enum CancerCellMode
{
	Stage,
	Classic,
	Hard,
	Hell,
}

public struct sCellAbility
{
	public int atkValue;
	public int skillValue;
	public Vector3 skillPos;
}

// A struct, so GameController changes only its own copy.
public struct sCancerCellAppear
{
	public int normal, treatment, defense;
}

public struct sCancerCellStage
{
	public sData[] data;

	public struct sData
	{
		public int posIndex;
		public int role;
		public int hp;
	}
}
