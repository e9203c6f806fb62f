/*
 * Builds the shared GUIStyles from two fonts loaded from Resources and draws labels scaled to the
 * screen height. Load must run before any Draw call, because ratio and every style start unset.
 * Each Draw variant multiplies a scale around a pivot into GUI.matrix and draws the label. It then
 * resets the matrix to identity, so the scaling never carries over to later GUI calls. AdjustRect
 * enlarges the target rect by the inverse of the scale, so the scaled label covers the rect the
 * caller passed.
 */
using UnityEngine;

public class Fonts
{
	const float FONT_DEFAULT_HEIGHT = 80.0f;
	static Font sans_fnt;
	static Font serif_fnt;

	public static GUIStyle serif, sans, sans_white, sans_white_middle;
	public static GUIStyle hint, hint_d, coin, coin_d, coil, coil_d, coit, coit_d;
	public static GUIStyle serif_center, serif_top_center, serif_right_white, serif_center_white, serif_right_white_d, serif_center_white_d, serif_left_white, serif_left_white_d, credit;

	public static Vector2 ratio;

	public static void Load() {
		sans_fnt = Resources.Load( "Font/Helvetica" ) as Font;
		serif_fnt = Resources.Load( "Font/MuseoSlab" ) as Font;

		(serif = new GUIStyle()).font = serif_fnt;
		(sans = new GUIStyle()).font = sans_fnt;
		// Both base styles are centred before the other styles are copied from them, so every
		// derived style inherits centring unless it sets its own alignment.
		sans.alignment = serif.alignment = TextAnchor.MiddleCenter;
		(sans_white = new GUIStyle( sans )).normal.textColor = Const.white;

		(sans_white_middle = new GUIStyle( sans_white )).alignment = TextAnchor.MiddleCenter;
		// sans_white and sans_white_middle were already copied from sans, so only sans itself gets
		// this 2-pixel bottom padding.
		sans.padding = new RectOffset( 0, 0, 0, 2 );

		(hint = new GUIStyle( serif )).padding = new RectOffset( 85, 0, 0, 0 );
		hint.normal.textColor = Const.white;
		(hint_d = new GUIStyle( hint )).padding = new RectOffset( 85, 0, 10, 0 );

		(coin = new GUIStyle( serif )).padding = new RectOffset( 5, 0, 0, 0 );
		coin.normal.textColor = Const.white;
		(coin_d = new GUIStyle( coin )).padding = new RectOffset( 5, 0, 4, 0 );

		(serif_center = new GUIStyle( serif )).alignment = TextAnchor.MiddleCenter;
		(serif_top_center = new GUIStyle( serif )).alignment = TextAnchor.UpperCenter;
		(serif_right_white = new GUIStyle( serif )).alignment = TextAnchor.MiddleRight;
		serif_right_white.normal.textColor = Const.white;
		(serif_center_white = new GUIStyle( serif_center )).normal.textColor = Const.white;

		(coit = new GUIStyle( coin )).normal.textColor = new Color( 1f, 0f, 0f, 1f );
		coit.padding = new RectOffset( 0, 10, 0, 0 );
		(coit_d = new GUIStyle( coit )).padding = new RectOffset( 0, 10, 4, 0 );
		(coil = new GUIStyle( coin )).padding = new RectOffset( 0, 40, 0, 0 );
		(coil_d = new GUIStyle( coil )).padding = new RectOffset( 0, 40, 4, 0 );

		(serif_left_white = new GUIStyle( serif_center_white )).alignment = TextAnchor.MiddleLeft;
		(serif_right_white_d = new GUIStyle( serif_right_white )).padding = new RectOffset( 0, 0, 10, 0 );
		(serif_center_white_d = new GUIStyle( serif_center_white )).padding = new RectOffset( 0, 0, 10, 0 );
		(serif_left_white_d = new GUIStyle( serif_left_white )).padding = new RectOffset( 0, 0, 10, 0 );
		(credit = new GUIStyle( serif_center )).padding = new RectOffset( 0, 0, 0, 30 );

		// Makes an 80-unit letter about 8.25% of the screen height tall; at a height of 1600, r =
		// 1600 * 0.0825 / 80 = 1.65.
		float r = Screen.height * 0.0825f / FONT_DEFAULT_HEIGHT;
		ratio = new Vector2( r, r );
	}

	/// <summary>
	/// Unlike Draw, passes r unadjusted, so the label covers r scaled by ratio around mid rather
	/// than r itself.
	/// </summary>
	public static void Draw_NoAdjust( ref Rect r, ref Vector2 mid, GUIStyle style, string message ) {
		GUIUtility.ScaleAroundPivot( ratio, mid );
		GUI.Label( r, message, style );
		GUI.matrix = Const.identity;
	}

	public static void Draw( ref Rect r, ref Vector2 mid, GUIStyle style, string message ) {
		GUIUtility.ScaleAroundPivot( ratio, mid );
		GUI.Label( AdjustRect( ref r ), message, style );
		GUI.matrix = Const.identity;
	}

	public static void Draw( ref Rect r, GUIStyle style, string message ) {
		GUIUtility.ScaleAroundPivot( ratio, GetMidpoint( ref r ) );
		GUI.Label( AdjustRect( ref r ), message, style );
		GUI.matrix = Const.identity;
	}

	/// <summary>
	/// ScaleAroundPivot multiplies into the current matrix, so the label ends up scaled by
	/// multiplier * ratio, while AdjustRect inside Draw only undoes ratio.
	/// </summary>
	public static void DrawSize( ref Rect r, ref Vector2 mid, GUIStyle style, string message, float multiplier ) {
		Vector2 multi = new Vector2( multiplier, multiplier );
		GUIUtility.ScaleAroundPivot( multi, mid );
		Draw( ref r, ref mid, style, message );
	}

	public static Vector2 GetMidpoint( ref Rect rect ) {
		return new Vector2( rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f );
	}

	/// <summary>
	/// Shrinks the rect by the scale and keeps its centre. For r = (0,0,100,50) and ratio 2, the
	/// result is (25,12.5,50,25), and scaling that by 2 around (50,25) maps it back onto r.
	/// </summary>
	public static Rect AdjustRect( ref Rect r ) {
		Rect temp = r;
		temp.width /= ratio.x;
		temp.height /= ratio.y;
		temp.x -= ( temp.width - r.width ) * 0.5f;
		temp.y -= ( temp.height - r.height ) * 0.5f;
		return temp;
	}

	/// <summary>
	/// Same calculation, but with an explicit scale v instead of ratio.
	/// </summary>
	public static Rect AdjustRect( ref Rect r, ref Vector2 v ) {
		Rect temp = r;
		temp.width /= v.x;
		temp.height /= v.y;
		temp.x -= ( temp.width - r.width ) * 0.5f;
		temp.y -= ( temp.height - r.height ) * 0.5f;
		return temp;
	}

	/// <summary>
	/// Letter height in screen pixels after scaling; 80 * 1.65 = 132 at a screen height of 1600.
	/// </summary>
	public static float GetLetterHeight() { return FONT_DEFAULT_HEIGHT * ratio.y; }
}
