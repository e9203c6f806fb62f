/*
 * Shared constants, GUI styles and textures for every screen. The readonly screen-derived values
 * are computed once, from the screen size when the class is first used. px_tex, bg_tex and
 * continue_style stay null until SaveData.Load assigns them.
 */
using UnityEngine;

public class Const
{
	public const string BLANK = "";

	public const int HINT_COST = 50;
	public const int BOMB_COST = 200;
	public const int LEVELS_PER_UNLOCK = 60;

	public static readonly GUIStyle no_style = GUIStyle.none;
	public static readonly Matrix4x4 identity = Matrix4x4.identity;

	public static readonly Rect full_rect = new Rect (0, 0, Screen.width, Screen.height);

	public static readonly Color32 white = new Color32 (255, 255, 255, 255);
	public static Texture2D px_tex;
	public static Texture2D bg_tex;
	public static GUIStyle continue_style;

	public static readonly int[] COINS_PER_MULTI = { 20, 10, 5, 3, 1, 0 };

	/// <summary>
	/// Scales 90 by the screen width over 728, so a width of 1456 gives 180. Title and Tutorial
	/// subtract this from the height they lay out in.
	/// </summary>
	public static readonly float banneroffset = Screen.width / 728f * 90f;
}
