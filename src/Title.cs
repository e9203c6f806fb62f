/*
 * Runs the title screen. The first Start initialises HOTween, calls LoadClasses and lays out rects
 * into static arrays; these survive scene reloads, so later visits reuse them. Each OnGUI pass
 * tracks a pressed button from raw mouse input, draws the background, logo, buttons and coin
 * counter, and loads a scene when a button is clicked. Store.offer decides between the plain coin
 * button and a wider one with a timer and a deal image that fades in through pdeal. While Store or
 * Popup is open, buttons become inert labels and no pressed state is shown.
 */
using UnityEngine;
using Holoville.HOTween;

public class Title : MonoBehaviour 
{
	public Texture2D[] tex;
	public GUIStyle[] style;


	/// <summary>
	/// btn_sel is the rect index under the initial press; btn_down equals it only while the pointer
	/// stays inside that rect and selects the _d styles. -1 means none.
	/// </summary>
	int btn_down = -1, btn_sel = -1;

	static Rect[] rect;
	static Vector2[] midp;
	static float w, h;

	/// <summary>
	/// Indexes into rect; TEX, STY and MID below index tex, style and midp the same way, so the
	/// inspector arrays must follow that order.
	/// </summary>
	class REC
	{
		public const int BACK = 0;
		public const int LOGO = 1;
		public const int TYPE = 2;
		public const int INFO = 3;
		public const int PLAY = 4;
		public const int HOTO = 5;
		public const int COIN = 6;
		public const int COIL = 7;
		public const int COIT = 8;
		public const int INFH = 9;
		public const int TROP = 10;
		public const int DEAL = 11;
	}

	class TEX
	{
		public const int LOGO = 0;
		public const int TYPE = 1;
		public const int INFO = 2;
		public const int TROP = 3;
		public const int DEAL = 4;
	}

	class STY
	{
		public const int PLAY = 0;
		public const int HOTO = 1;
		public const int COIN = 2;
		public const int COIL = 3;

	}
	class MID
	{
		public const int COIN = 0;
		public const int CRED = 1;
		public const int COIL = 2;
		public const int COIT = 3;
	}
	[HideInInspector]
	public float levelpack_perc;
	[HideInInspector]
	public float pdeal;

	/// <summary>
	/// SaveData.mode is set last, after SaveData.Load has created data[0].
	/// </summary>
	public static void LoadClasses() {
		Fonts.Load();
		SaveData.Load();
		Store.Load();
		Popup.Load();
		AB.Load();
		SmartPopup.Load();
		Sharer.Load();
		SaveData.mode = MODE.REGULAR;
	}
	void Start() {  

		// rect is static, so this block runs only the first time the title scene starts.
		if(rect == null) {
			
			HOTween.Init( true, true, true );

			LoadClasses();

			w = Screen.width;
			h = Screen.height - Const.banneroffset;
			rect = new Rect[12];
			midp = new Vector2[4];

			// A square as tall as the screen, centred horizontally; on a screen taller than wide,
			// x is negative and the image spills past both edges.
			rect[REC.BACK] = new Rect( (w - Screen.height) * 0.5f, 0, Screen.height, Screen.height );
			float width = w * 0.8f;
			rect[REC.LOGO] = new Rect( w * 0.1f, h * 0.1f, width, width * 0.6183575f );
			width = w * 0.5f;
			rect[REC.TYPE] = new Rect( w * 0.25f, h * 0.1f + rect[REC.LOGO].height * 1.05f, width, width * 0.2769231f );

			float size = h * 0.04f, margin = h * 0.015f;
			// INFH shares INFO's bottom edge but is 4 times taller and wider, giving the small
			// info icon a larger touch area.
			rect[REC.INFO] = new Rect( margin, h - margin - size, size * 0.4117647f, size );
			rect[REC.INFH] = new Rect( margin, h - margin - size * 4, size * 1.5f, size * 4 );
			rect[REC.TROP] = new Rect( margin + rect[REC.INFH].width * 1.5f, rect[REC.INFO].y, size, size );
			width = w * 0.5f;
			rect[REC.PLAY] = new Rect( w * 0.25f, rect[REC.TYPE].y + rect[REC.TYPE].height * 2, width, width * 0.3150289f );
			rect[REC.HOTO] = new Rect( w * 0.25f, rect[REC.PLAY].y + rect[REC.PLAY].height * 1.1f, width, width * 0.17052023f );
			size = h * 0.048f;
			width = size * 3.3695652f;
			// rect[REC.COIL] is a copy of rect[REC.COIN] because Rect is a struct. It is then widened
			// leftwards: x - 0.241w with width 1.241w keeps the right edge in place.
			rect[REC.COIL] = rect[REC.COIN] = new Rect( w * 0.98f - width, h * 0.016f, width, size );
			midp[MID.COIN] = Fonts.GetMidpoint( ref rect[REC.COIN] );
			rect[REC.COIL].x -= rect[REC.COIL].width * 0.24107143f;
			rect[REC.COIL].width *= 1.2410715f;
			midp[MID.COIL] = Fonts.GetMidpoint( ref rect[REC.COIL] );
			// Copies COIN, moves it right by 0.475 of its width and narrows it to 0.6, so its
			// right edge ends 0.075 of a width past COIN's.
			rect[REC.COIT] = rect[REC.COIN];
			rect[REC.COIT].x += rect[REC.COIT].width * 0.475f;
			rect[REC.COIT].width *= 0.6f;
			midp[MID.COIT] = Fonts.GetMidpoint( ref rect[REC.COIT] );
			// The deal image sits directly below the coin rect, with a height of 0.351 times the
			// coin rect's width.
			rect[REC.DEAL] = rect[REC.COIN];
			rect[REC.DEAL].y += rect[REC.COIN].height;
			rect[REC.DEAL].height = rect[REC.COIN].width * 0.3510896f;
		}


		// Fades pdeal from 0 to 1 over one second; HOTween finds the field by the name "pdeal", so
		// renaming the field stops the fade.
		HOTween.To( this, 1f, new TweenParms().Prop( "pdeal", 1f ).Ease( EaseType.EaseInExpo ) );
	}

	void Update() {
		// Escape closes the store when it is open; otherwise it quits the application.
		if(Store.IsOpen()) {
			if(Input.GetKeyDown( KeyCode.Escape ))
				Store.Close();
		}else if(Input.GetKeyDown( KeyCode.Escape )) Application.Quit();
	}

	void OnGUI() {
		bool rep = Event.current.type == EventType.Repaint;

		// Reads Input instead of GUI events. The y value is flipped because Input measures from
		// the bottom-left and GUI rects from the top-left.
		if(Input.GetMouseButton( 0 ) || Input.GetMouseButtonDown( 0 )) {
			Vector2 v = new Vector2( Input.mousePosition.x, Screen.height - Input.mousePosition.y );
			if(Input.GetMouseButtonDown( 0 )) {
				// The offer checks match the drawing below, so only the coin button that is
				// actually shown can be selected.
				if(Store.offer > 1 && rect[REC.COIN].Contains( v )) btn_sel = REC.COIN;
				else if(Store.offer <= 1 && rect[REC.COIL].Contains( v )) btn_sel = REC.COIL;
				else if(rect[REC.INFH].Contains( v )) btn_sel = REC.INFH;
				else if(rect[REC.TROP].Contains( v )) btn_sel = REC.TROP;
			} else if(btn_sel != -1)  btn_down = rect[btn_sel].Contains( v ) ? btn_sel : -1;
		} else if(Input.GetMouseButtonUp( 0 )) btn_down = btn_sel = -1;
		// Clears only btn_down, so pressed styles stay off under an overlay while btn_sel is kept.
		if(Store.IsOpen() || Popup.open) btn_down = -1; 

		if(rep) {
			GUI.DrawTexture( rect[REC.BACK], Const.bg_tex, ScaleMode.StretchToFill );
			GUI.DrawTexture( rect[REC.LOGO], tex[TEX.LOGO] );
			GUI.DrawTexture( rect[REC.TYPE], tex[TEX.TYPE] );
		}
		// If the level is past the challenge list, this loads OfferWall. If it is at or beyond max
		// without deluxe, it loads Wall; otherwise Effects. With max 60, level 60 and no deluxe,
		// Wall loads.
		if(Button( ref rect[REC.PLAY], style[STY.PLAY] ))
			Application.LoadLevel( SaveData.current.level < Challenge.list.Length ? (SaveData.current.level >= SaveData.max && !SaveData.deluxe ? "Wall" : "Effects") : "OfferWall" );
		if(Button( ref rect[REC.HOTO], style[STY.HOTO] ))
			Application.LoadLevel( "Tutorial" );
		
		if(Store.offer < 2) {
			if(Button( ref rect[REC.COIL], style[STY.COIL] ))
				Store.Open( false );
			if(rep) {
				Fonts.Draw( ref rect[REC.COIL], ref midp[MID.COIL], btn_down == REC.COIL ? Fonts.coil_d : Fonts.coil, SaveData.coins.ToString() );
				// This 0.7 scale is multiplied with the ratio scale inside Fonts.Draw, so the
				// timer text is 70% of normal size.
				GUIUtility.ScaleAroundPivot( new Vector2( .7f, .7f ), midp[MID.COIT] );
				Fonts.Draw( ref rect[REC.COIT], ref midp[MID.COIT], btn_down == REC.COIL ? Fonts.coit_d : Fonts.coit, Store.time_left );
			}
		} else {
			if(Button( ref rect[REC.COIN], style[STY.COIN] ))
				Store.Open( false );
			if(rep) Fonts.Draw( ref rect[REC.COIN], ref midp[MID.COIN], btn_down == REC.COIN ? Fonts.coin_d : Fonts.coin, SaveData.coins.ToString() );
		}
		if(Store.offer < 2) {
			// pdeal serves as the alpha, so the deal image fades in with the tween.
			GUI.color = new Color( 1, 1, 1, pdeal );
			GUI.DrawTexture( rect[REC.DEAL], tex[TEX.DEAL] );
			GUI.color = Const.white;
		}
		if(rep) {
			// Darkens the info icon while its touch area is held.
			GUI.color = btn_down == REC.INFH ? new Color( 0.1f, 0.1f, 0.1f, 1 ) : new Color( 0.4f, 0.4f, 0.4f, 1 );
			GUI.DrawTexture( rect[REC.INFO], tex[TEX.INFO] );
			GUI.color = Const.white;
		}
		if(Button( ref rect[REC.INFH], Const.no_style )) {
			Application.LoadLevel("Credits");
		}
		// Drawn last so the popup and store appear above the title controls.
		Popup.DrawGUI();
		Store.DrawGUI();
	}

	/// <summary>
	/// While an overlay is open, draws the same style as a label so it looks unchanged but cannot
	/// be clicked.
	/// </summary>
	bool Button( ref Rect rec, GUIStyle sty ) {
		if(Store.IsOpen() || Popup.open) {
			GUI.Label( rec, Const.BLANK, sty );
			return false;
		} else return GUI.Button( rec, Const.BLANK, sty );
	}
}
