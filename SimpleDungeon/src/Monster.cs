using System;
namespace SimpleDungeon
{
internal class Monster
{
	private string mName;
	private char mIndicator;
	private int mMovement;
	private int mOffense;
	private int mDefense;
	private int mViewRange;
	private string mFilename;
	
	private string mDesc;
	private string mNote;
	
	private int mMaxOffense;
	private int mMaxDefense;
	
	private bool mWon;
	private bool mAwake;

	/// <summary>
	/// Max offense and defense start at the given values, so the Limit methods can never raise a
	/// stat above its starting level plus item bonuses.
	/// </summary>
	public Monster (string name, char indicator, int movement, int offense, int defense, int viewRange, string filename, string desc)
	{
		mName = name;
		mIndicator = indicator;
		mMovement = movement;
		mOffense = offense;
		mDefense = defense;
		mViewRange = viewRange;
		mFilename = filename;
		mDesc = desc;
		
		mNote = string.Empty;
		mMaxOffense = mOffense;
		mMaxDefense = mDefense;
		mWon = false;
		mAwake = false;
	}
	
	public bool isHero()
	{
		if (mName == "Hero") return true;
		else return false;
	}
	
	public void Awaken()
	{
		mAwake = true;
	}
	
	public bool isAwake()
	{
		return mAwake;
	}
	
	// 1 = N, 2 = E, 3 = S, 4 = W
	// The Monster AI is here.
	public int Move(int player_x, int player_y, int monster_x, int monster_y)
	{
		int rand_move;
		//NOTE: 0 is for a passive monster which doesn't move or attack.
		//      0 is also a dead monster, so it doesn't move.
		if (isAwake() == true)
		{
			rand_move = 0;
			// A monster next to the player on one axis returns the direction that faces the
			// player, which the caller can treat as an attack.
			if (monster_x == player_x + 1 && monster_y == player_y) 
			{
				return 4;
			}
			else if (monster_x == player_x - 1 && monster_y == player_y) 
			{
				return 2;
			}
			else if (monster_x == player_x && monster_y == player_y + 1) 
			{
				return 1;
			}
			else if (monster_x == player_x && monster_y == player_y - 1) 
			{
				return 3;
			}
			else
			{
				// Get random number range of 0 - 2.
				int val = RandomNumber(0, 3);
				
				// Direction they are facing.
				if (val == 2)
				{
					if (monster_x > player_x) rand_move = 4;
					else rand_move = 2;
				}
				else if (val == 1)
				{
					if (monster_y > player_y) rand_move = 1;
					else rand_move = 3;
				}
				else if (val == 0)
				{
					// Next(0, 5) can return 0, which means the monster stays put this turn.
					rand_move = RandomNumber(0, 5); // 0 - 4.
				}
				return rand_move;
			}
		}
		else
		{
			return 0;
		}
	}

	public void Won(bool value)
	{
		mWon = value;
	}
	
	public bool HasWon()
	{
		return mWon;
	}

	// One generator for all monsters: clock-seeded ones made close together return the same
	// values.
	private static Random mRandom = new Random();

	private int RandomNumber(int min, int max)
	{
		return mRandom.Next(min, max);
	}
	
	public int GetAttackDamage()
	{
		double dmg_conv = mOffense * 0.03;
		// Random.Next excludes its upper bound, so with mOffense 100 the cap is
		// Convert.ToInt32(3.0) = 3 and damage is 1 or 2. Below 17 offense the cap would be 0, so it
		// is kept at 1 and damage is 1. The attacker's own offense drops by the damage dealt.
		int dmg = RandomNumber(1, Math.Max(1, Convert.ToInt32(dmg_conv)));
		RemoveOffense(dmg);
		return dmg;
	}
	
	public void SetNote(string note)
	{
		mNote = note;
	}
	
	public int GetOffense()
	{
		return mOffense;
	}

	public int GetDefense()
	{
		return mDefense;
	}
	
	public string GetNote()
	{
		return mNote;
	}
	
	public char GetIndicator()
	{
		return mIndicator;
	}
	
	public string GetDesc()
	{
		return mDesc;
	}
	
	public string GetName()
	{
		return mName;
	}
	
	/// <summary>
	/// Adds offense but caps it at mMaxOffense, so regeneration never goes beyond what items have
	/// granted.
	/// </summary>
	public void AddOffenseLimit(int i)
	{
		mOffense += i;
		if (mOffense > mMaxOffense) mOffense = mMaxOffense;		
	}
	
	public void AddDefenseLimit(int i)
	{
		mDefense += i;
		if (mDefense > mMaxDefense) mDefense = mMaxDefense;
	}

	/// <summary>
	/// An item bonus raises both the current value and the cap.
	/// </summary>
	public void AddOffense(int i)
	{
		mOffense += i;
		mMaxOffense += i;
	}
	
	public void RemoveOffense(int i)
	{
		mOffense -= i;
		if (mOffense < 0) mOffense = 0;
	}
	
	public void AddDefense(int i)
	{
		mDefense += i;
		mMaxDefense += i;
	}
	
	public void RemoveDefense(int i)
	{
		mDefense -= i;
		if (mDefense < 0) mDefense = 0;
	}

	/// <summary>
	/// The copy starts asleep, with an empty note, not won, and with current stats as its new
	/// maximums.
	/// </summary>
	public Monster Copy()
	{
		return new Monster(mName, mIndicator, mMovement, mOffense, mDefense, mViewRange, mFilename, mDesc);
	}
}
}
