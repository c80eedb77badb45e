/*
 * Item bundles a name, a display character, a power label with a point value and a description,
 * all set once by the constructor and afterwards only read through getters; Copy makes a separate
 * instance carrying the same values.
 */
namespace SimpleDungeon
{
    class Item
    {
        #region private attributes
        private string mName, mPower, mFilename, mDesc;
        private char mIndicator;
        private bool mUsable;
        private int mPoints;
        #endregion

        #region Constructors
        /// <summary>
        /// Each argument is stored exactly as given, with no checks, so null strings or negative
        /// points reach the getters unchanged.
        /// </summary>
        public Item(string name, char indicator, bool usable, string power, int points, string filename, string desc)
        {
            mName = name;
            mIndicator = indicator;
            mUsable = usable; 
            mPower = power;
            mPoints = points;
            mFilename = filename;
            mDesc = desc;
        }
        #endregion

        #region Public Methods
        public string GetPower()
        {
            return mPower;
        }
        /// <summary>
        /// Returns the stored number as is; how callers combine it with the power label is not set
        /// here.
        /// </summary>
        public int GetPoints()
        {
            return mPoints;
        }
        public char GetIndicator()
        {
            return mIndicator;
        }
        public string GetName()
        {
            return mName;
        }
        public string GetDesc()
        {
            return mDesc;
        }
        /// <summary>
        /// Copy builds a new Item from the same field values, so each map cell owns its own
        /// instance.
        /// </summary>
        public Item Copy()
        {
            return new Item(mName, mIndicator, mUsable, mPower, mPoints, mFilename, mDesc);
        }
        #endregion
    }
}
