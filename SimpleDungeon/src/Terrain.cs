/*
 * Describes one kind of ground by its indicator, description and flags, decides whether a monster
 * may enter it, and copies itself.
 */
namespace SimpleDungeon
{
internal class Terrain
{
	private string mName;
	private char mIndicator;
	private bool mObstructPath;
	private bool mObstructView;
	private bool mBreakable;
	private string mFilename;
	private string mDesc;

	public Terrain(string name, char indicator, bool obstructPath, bool obstructView, bool breakable, string filename, string desc)
	{
		mName = name;
		mIndicator = indicator;
		mObstructPath = obstructPath;
		mObstructView = obstructView;
		mBreakable = breakable;
		mFilename = filename;
		mDesc = desc;
	}
	
	public char GetIndicator()
	{
		return mIndicator;
	}
	
	public string GetDesc()
	{
		return mDesc;
	}
	
	/// <summary>
	/// Passage follows the path flag, but monsters not named Hero are always refused on 'd' or 'w'
	/// tiles, and the Hero's note is set to this tile's description even when blocked.
	/// </summary>
	public bool isPassable(Monster m)
	{
		if (m != null)
		{
			if (m.GetName() == "Hero") 
			{
				m.SetNote(GetDesc());
				return !mObstructPath;
			}
			else
			{
				if (mIndicator == 'd' || mIndicator == 'w')
				{
					return false;
				}
				else
				{
					return !mObstructPath;
				}
			}
		}
		else
		{
			return !mObstructPath;
		}
	}
	
	public string GetName()
	{
		return mName;
	}

	public Terrain Copy()
	{
		return new Terrain(mName, mIndicator, mObstructPath, mObstructView, mBreakable, mFilename, mDesc);
	}
}
}
