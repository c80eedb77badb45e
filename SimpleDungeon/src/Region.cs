using System;
namespace SimpleDungeon
{
/// <summary>
///  EXPLANATION:
///  Each region will contain either:
///  Terrain, Character, or a Monster at a certain point.
///  So, each Region has an x and y coordinate when dealing with the map. But also has
///  Monster, Terrain, Character, or Items in that region.
/// </summary>
internal class Region
{
	private Monster mMonster;
	private Terrain mTerrain;
	private Item mItem;
	
	private bool mExplored;

	public Region(Terrain t, Monster m, Item i)
	{
		mTerrain = t;
		mMonster = m;
		mItem = i;
		mExplored = false;
	}
	
	public bool hasTerrain()
	{
		if (mTerrain != null) return true;
		else return false;
	}
	
	public bool hasMonster()
	{
		if (mMonster != null) return true;
		else return false;
	}
	
	public bool hasItem()
	{
		if (mItem != null) return true;
		else return false;
	}
	
	// One generator for all rolls: clock-seeded ones made close together return the same values.
	private static Random mRandom = new Random();

	private int RandomNumber(int min, int max)
	{
		return mRandom.Next(min, max);
	}

	public void attackPlayer(ref Monster m)
	{
		// A hero already at zero defense has lost, and the ratio below would divide by zero.
		if (mMonster.GetDefense() <= 0) return;

		double a;
		a = (Convert.ToDouble(m.GetOffense()) / Convert.ToDouble(mMonster.GetDefense())) * 100;
		
		// Ratio is attacker offense over defender defense times 100, and a hit needs a roll of 10
		// or more. With a floored at 20 the chance is at least one in two.
		if (a < 10) a = 20;
		if (RandomNumber(0, Convert.ToInt32(a)) >= 10)
		{
			mMonster.RemoveDefense(m.GetAttackDamage());
		}
		
		return;
	}
	
	public void attackMonster(ref Region r)
	{
		r.GetMonster().SetNote(mMonster.GetDesc());  // It now lists the monster you attacked.

		double a;
		a = (Convert.ToDouble(r.GetMonster().GetOffense()) / Convert.ToDouble(mMonster.GetDefense())) * 100;
		string i;
		
		// Floored at 10 so Next(0, 10) never reaches 10 and the weakest attacks always miss.
		if (a < 10) a = 10;
		if (RandomNumber(0, Convert.ToInt32(a)) >= 10)
		{
			mMonster.RemoveDefense(r.GetMonster().GetAttackDamage());
			// The Hero is never removed here, even at zero defense.
			if (mMonster.GetName() != "Hero")
			{
				if (mMonster.GetDefense() <= 0)
				{
					// Killing the 'Q' monster marks the attacker as the winner. Either way this
					// cell's monster reference is cleared.
					if (mMonster.GetIndicator() == 'Q') 
					{
						i = "You win.";
						r.GetMonster().SetNote(i);
						r.GetMonster().Won(true);
						mMonster = null;
					}
					else
					{
						i = mMonster.GetName() + " has been killed.";
						r.GetMonster().SetNote(i);
						mMonster = null;
					}
				}
			}
		}
		
		return;
	}

	public bool isPassable(ref Monster m)
	{
		// Stats regenerate when the passability check runs, before the result is known, so walking
		// into a blocked cell still restores them.
		if (mTerrain.GetIndicator() == '?') // Magic = more defense points.
		{
			m.AddDefenseLimit(1);
			m.AddOffenseLimit(20);
		}
		else
		{
			if (m.GetName() == "Hero") // Hero gets some defense points as they walk around.
			{
				m.AddDefenseLimit(1);
				m.AddOffenseLimit(1);
			}
		}
		return mTerrain.isPassable(m); // false - Obstruct.
	}

	/// <summary>
	/// Item powers are matched by exact string. The item is always used up, even when its power
	/// matches none of them.
	/// </summary>
	public void useItem(ref Region r)
	{
		if (mItem.GetPower() == "OFFENSE")
		{
			r.GetMonster().AddOffense(mItem.GetPoints());
		}
		if (mItem.GetPower() == "DEFENSE")
		{
			r.GetMonster().AddDefense(mItem.GetPoints());
		}
		
		if (mItem.GetPower() == "ALL")
		{
			r.GetMonster().AddOffense(mItem.GetPoints());
			r.GetMonster().AddDefense(mItem.GetPoints());
		}
		r.GetMonster().SetNote(mItem.GetDesc());
		mItem = null;
	}
	
	public void Explored()
	{
		mExplored = true;
	}

	public bool isExplored()
	{
		return mExplored;
	}

	public Monster GetMonster()
	{
		return mMonster;
	}

	public void SetMonster(Monster m)
	{
		mMonster = m;
	}

	public Terrain GetTerrain()
	{
		return mTerrain;
	}

	public void SetTerrain(Terrain t)
	{
		mTerrain = t;
	}
	
	public Item GetItem()
	{
		return mItem;
	}
	
	public void SetItem(Item i)
	{
		mItem = i;
	}
	
	public void Swap(ref Region r)
	{
		Monster m;
		Terrain t;
		Item i;
		
		m = r.GetMonster();
		t = r.GetTerrain();
		i = r.GetItem();
		
		r.SetMonster(mMonster);
		r.SetTerrain(mTerrain);
		r.SetItem(mItem);
		
		mMonster = m;
		mTerrain = t;
		mItem = i;
	}

	/// <summary>
	/// The last non-null layer wins the glyph, so a monster draws over an item and an item draws
	/// over terrain. An empty cell draws as "#". Cells are 40 pixels apart, shifted 20 to the
	/// right.
	/// </summary>
	public void Draw(int x, int y) // Could use a vector class for this method, but I am doing this purposfully.
	{
		string s;
		s = "#";
		if (mTerrain != null) s = mTerrain.GetIndicator().ToString();
		if (mItem != null) s = mItem.GetIndicator().ToString();
		if (mMonster != null) s = mMonster.GetIndicator().ToString();
		
		Blitz3DSDK.Text(20 + (x * 40), y * 40, s, 0, 0);
	}
}
}
