/*
 * Keeps per-pack progress and global player state in PlayerPrefs. PackData stores one pack's
 * level, letter bank, step, filler indexes and hints under its prefix plus a letter (L, B, S, T,
 * F0…, H0…). It reads them all in its constructor and writes each one as it changes, and setting
 * level wipes every per-level key. SaveData holds static counters, coins and unlock flags, and its
 * mode setter selects the current PackData and Challenge entry; Title.LoadClasses calls Load
 * before setting mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class MODE
{
	public static readonly string[] prefix = { "Trivia/" };

	public const int REGULAR = 0;
}

public class PackData
{
	public string bank, prefix;
	public int max;
	public bool trashed;

	int _level = 0, _step = 0;
	List<int> _filler = new List<int>();
	List<int> _hints = new List<int>();
	List<int> _hiIds = new List<int>();

	public PackData( string prefix ) {
		this.prefix = prefix;
		string key = prefix + "L";
		// With no stored level, this goes through the level setter, which writes L and removes any
		// leftover B, S, T, F and H keys.
		if( PlayerPrefs.HasKey( key ) ) _level = PlayerPrefs.GetInt( key );
		else level = 0;

		key = prefix + "B";
		bank = PlayerPrefs.HasKey( key ) ? PlayerPrefs.GetString( key ) : string.Empty;

		key = prefix + "S";
		_step = PlayerPrefs.HasKey( key ) ? PlayerPrefs.GetInt( key ) : 0;

		// Only the presence of the T key counts; its stored value is ignored.
		trashed = PlayerPrefs.HasKey( prefix + "T" );

		int i = 0;
		// The key is built and then i is incremented, so this reads F0, F1, … and stops at the
		// first missing index.
		for(; PlayerPrefs.HasKey( key = prefix + "F" + i++ ); )
			_filler.Add( PlayerPrefs.GetInt( key ) );

		// Each H entry is stored as "letters:answer"; an entry without a colon or with non-numeric
		// parts makes int.Parse or the index throw here.
		for( i = 0;PlayerPrefs.HasKey( key = prefix + "H" + i++ ); ) {
			string temp = PlayerPrefs.GetString( key );
			string[] data = temp.Split( ':' );
			_hints.Add( int.Parse( data[0] ) );
			_hiIds.Add( int.Parse( data[1] ) );
		}
	}

	/// <summary>
	/// Key letters of the indexed lists that the level setter deletes.
	/// </summary>
	static string[] ids = { "F", "H" };

	public int level {
		get{ return _level; }
		set {
			_level = value;
			PlayerPrefs.SetInt( prefix + "L", _level );
			PlayerPrefs.DeleteKey( prefix + "B" );
			PlayerPrefs.DeleteKey( prefix + "S" );
			bank = string.Empty;
			_step = 0;
			_filler.Clear();
			_hints.Clear();
			_hiIds.Clear();
			int i = 0; string key;
			key = prefix + "T";
			// trashed is cleared only when the T key exists.
			if( PlayerPrefs.HasKey( key ) ) { trashed = false; PlayerPrefs.DeleteKey( key ); }
			for( int n = 0;n < ids.Length;n++ ) {
				// Deletes consecutive keys from index 0 up to the first gap, then resets i for the
				// next letter.
				for(; PlayerPrefs.HasKey( key = prefix + ids[n] + i++ ); ) PlayerPrefs.DeleteKey( key );
				i = 0;
			}
			PlayerPrefs.Save();
		}
	}
	public int step {
		get{ return _step; }
		set { 
			_step = value;
			// Unlike the level setter, this does not call PlayerPrefs.Save; the value is written
			// with the next Save call.
			PlayerPrefs.SetInt( prefix + "S", _step ); 
		}
	}
	public List<int> filler {
		get{ return _filler; }
	}

	/// <summary>
	/// Writes F0..F(n-1) and keeps the caller's list object, so later edits to that list show in
	/// filler but are not stored until SetBank runs again.
	/// </summary>
	public void SetBank( string new_bank, List<int> filler ) {
		bank = new_bank;
		PlayerPrefs.SetString( prefix + "B", bank );
		for( int i = 0;i < filler.Count;i++ ) {
			PlayerPrefs.SetInt( prefix + "F" + i, filler[i] );
		}
		_filler = filler;
	}
	public List<int> hints{ get{ return _hints; } }
	public List<int> hiIds{ get{ return _hiIds; } }
	public void AddHint( int letters_idx, int answer_idx ) {
		// Uses the current count as the index, so hints are stored as H0, H1, … in the same order
		// the constructor reads them back.
		PlayerPrefs.SetString( prefix + "H" + _hints.Count, letters_idx + ":" + answer_idx );
		_hints.Add( letters_idx );
		_hiIds.Add( answer_idx );
	}
	public void Trashed() {
		trashed = true;
		PlayerPrefs.SetInt( prefix + "T", 0 );
	}
}

public class SaveData
{
	/// <summary>
	/// Indexed by mode; the mode setter creates entries when it first needs them.
	/// </summary>
	public static PackData[] data = new PackData[3];
	public static PackData current;

	static string[] pack_prefix = { string.Empty };
	static int _mode = 0;

	static int _total_hints, _total_bombs, _total_x20s, _skips;
	public static int total_hints { 
		get { return _total_hints; } 
		set { _total_hints = value; PlayerPrefs.SetInt( "TOTAL_HINTS", _total_hints ); }
	}
	public static int total_bombs { 
		get { return _total_bombs; } 
		set { _total_bombs = value; PlayerPrefs.SetInt( "TOTAL_BOMBS", _total_bombs ); }
	}
    public static int total_x20s { 
		get { return _total_x20s; } 
		set { _total_x20s = value; PlayerPrefs.SetInt( "TOTAL_X20S", _total_x20s ); }
	}
	public static int skips {
		get { return _skips; }
		set { _skips = value; PlayerPrefs.SetInt( "SKIPS", value ); }
	}

    static bool _rated;
	public static bool rated {
		get { return _rated; }
		set { _rated = value; PlayerPrefs.SetInt( "RATED", 1 ); }
	}
	public static int mode {
		get { return _mode; }
		set {
			// Creates the pack on first use. Challenge.current changes only while the pack's level
			// is inside that mode's list; otherwise it keeps its previous value.
			if(data[value] == null) data[value] = new PackData( pack_prefix[value] );
			current = data[value];
			if(current.level < Challenge.lists[value].Length)
				Challenge.current = Challenge.lists[value][current.level];
			_mode = value;
		}
	}
	public static void Load() {
		data[0] = new PackData( pack_prefix[0] );


		// The V key marks an existing save. A fresh install instead gets 250 coins through the
		// coins setter, which writes and saves C.
		if(PlayerPrefs.HasKey( "V" )) {
			_coins = PlayerPrefs.GetInt( "C" );
			// Saves written by versions below 1.3 get STREAM set once. The SetFloat below then
			// stamps 1.3, so this runs only once.
			if(PlayerPrefs.GetFloat( "V" ) < 1.3f) {
				PlayerPrefs.SetString( "STREAM", "X" );
				PlayerPrefs.Save();
			}
		} else coins = 250;
		unlocked300 = PlayerPrefs.HasKey( "UNLOCKED300" );
		// The highest purchased multiplier wins: with both QUADRUPLE_COINS and DOUBLE_COINS
		// present, multi is 4.
		multi = PlayerPrefs.HasKey( "QUADRUPLE_COINS" ) ? 4 : PlayerPrefs.HasKey( "TRIPLE_COINS" ) ? 3 : PlayerPrefs.HasKey( "DOUBLE_COINS" ) ? 2 : 1;

		_total_hints = PlayerPrefs.HasKey( "TOTAL_HINTS" ) ? PlayerPrefs.GetInt( "TOTAL_HINTS" ) : 0;
		_total_bombs = PlayerPrefs.HasKey( "TOTAL_BOMBS" ) ? PlayerPrefs.GetInt( "TOTAL_BOMBS" ) : 0;
		_total_x20s = PlayerPrefs.HasKey( "TOTAL_X20S" ) ? PlayerPrefs.GetInt( "TOTAL_X20S" ) : 0;
		// A player with no stored SKIPS starts with 4.
		_skips = PlayerPrefs.HasKey( "SKIPS" ) ? PlayerPrefs.GetInt( "SKIPS" ) : 4;
		_rated = PlayerPrefs.HasKey( "RATED" );

		PlayerPrefs.SetFloat( "V", 1.3f );
		// Each unlock step adds 60 levels; a stored MAX of 2 gives max = 3 * 60 = 180, which Title
		// compares against the current level.
		max = (1 + (PlayerPrefs.HasKey( "MAX" ) ? PlayerPrefs.GetInt( "MAX" ) : 0)) * Const.LEVELS_PER_UNLOCK; 
		deluxe = PlayerPrefs.HasKey( "DX" );
		Const.px_tex = Resources.Load( "PX" ) as Texture2D;
		Const.bg_tex = Resources.Load( "BG" ) as Texture2D;
		(Const.continue_style = new GUIStyle()).normal.background = Resources.Load( "Continue" ) as Texture2D;
		Const.continue_style.active.background = Resources.Load( "Continue_Down" ) as Texture2D;
		Advertisement.idx = PlayerPrefs.HasKey( "AD" ) ? PlayerPrefs.GetInt( "AD" ) : 0;
	}

	public static int max;
	public static int multi;
	public static bool deluxe;

	static int _coins;
	public static int coins {
		get { return _coins; }
		// Only this setter saves immediately; the other setters leave their values for the next
		// Save call.
		set { _coins = value; PlayerPrefs.SetInt( "C", _coins ); PlayerPrefs.Save(); }
	}

	public static bool unlocked300;
}
