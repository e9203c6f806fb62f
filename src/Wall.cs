/*
 * Shows an animated offer screen. Start takes the remaining count of 660 levels from save data and
 * lays out every rect from screen width. OnGUI then draws the rows scaled by the tweened scale
 * field, with rect indexed by REC constants and tex by TEX constants. Pressed state lives in sel
 * and dow, which Popup.CheckButtons updates from the indices in buttons.
 */
using UnityEngine;
using Holoville.HOTween;

public static class OFF {

	public const int INTR = 0, QUAD = 1, EANI = 2, ELOG = 3;

}

public class Wall:MonoBehaviour {

	[HideInInspector]
	public Vector2		scale;
	public Texture2D[]	tex;

	static class TEX {

		public const int
			SHEE = 0,
			U_60 = 1, U300 = 2,
			STUP = 3, STDW = 4,
			HOUP = 5, HODW = 6,
			A_60 = 7, A300 = 8,
			AALL = 9, AMOR = 10,
			D_60 = 11, D300 = 12,
			DALL = 13, DMOR = 14;

	}

	static class MAT {

		public const int
			U_60 = 0,
			U300 = 1;

	}

	static class REC {

		public const int
			TITL = 0,
			U_60 = 1, U300 = 2,
			UALL = 3, MORE = 4, STAR = 5,
			HOME = 6, A_60 = 7, A300 = 8,
			AALL = 9, AMOR = 10, F_60 = 11,
			F300 = 12, FALL = 13, FMOR = 14,
			LEFT = 15, SBOT = 16, SMID = 17,
			STOP = 18;

	}

	Rect[]		rect;
	Vector2		pivot, leftpiv;
	Material	mat;

	int[]		buttons = new int[]{ REC.F_60, REC.F300, REC.FALL, REC.FMOR, REC.STAR, REC.HOME };
	int			dow = -1, sel = -1;

	string		left;
	bool		are300left;

	void Start () {

		// For example, a saved level of 400 leaves 260, so are300left is false and the U300/A300
		// row is skipped.
		int lev = 660 - SaveData.data[0].level;
		are300left = lev >= 300;
		left = lev.ToString ();

		// Tweens scale to one over a second with elastic overshoot, and OnGUI reads it every
		// frame.
		HOTween.To (this, 1f, new TweenParms ().Prop ("scale", Vector2.one).Ease (EaseType.EaseOutElastic));

		float w = Screen.width, h = Screen.height - Const.banneroffset;
		pivot = new Vector2 (w * 0.5f, h * 0.5f);

		rect = new Rect[19];

		// Vertically centres a content block whose height is a fixed multiple of width, with the
		// title placed a little below its top.
		rect [REC.TITL] = new Rect (w * 0.1f, (h - w * 1.201085f) * 0.5f + w * 0.8f * 0.1f, w * 0.8f, w * 0.8f * 0.2f);

		// All four rows start from one rect. With the 300 row hidden, the rows sit lower and FALL
		// shares F300's slot, since both get the same 1.12 offset.
		rect[REC.FMOR] = rect[REC.FALL] = rect[REC.F300] = rect[REC.F_60] = new Rect(w * 0.1f, rect[REC.TITL].y + rect[REC.TITL].height * (are300left?1.35f:1.75f), w * 0.8f, w * 0.8f * 0.2f);
		rect[REC.F300].y += rect[REC.F_60].height * 1.12f;
		rect[REC.FALL].y += rect[REC.F_60].height * (are300left?2.24f:1.12f);
		rect[REC.FMOR].y += rect[REC.F_60].height * (are300left?3.36f:2.24f);

		// Label rects copy the row rects, keep the left edge, and derive width from height by a
		// fixed ratio.
		rect[REC.U_60] = rect[REC.F_60];
		rect[REC.U_60].width = rect[REC.U_60].height * 4.293023f;
		rect[REC.MORE] = rect[REC.UALL] = rect[REC.U300] = rect[REC.U_60];
		rect[REC.U300].y = rect[REC.F300].y;
		rect[REC.UALL].y = rect[REC.FALL].y;
		rect[REC.MORE].y = rect[REC.FMOR].y;

		// Arrow icons are 60% of row height, inset 20% from the row top, and right-aligned inside
		// the row.
		rect[REC.A_60] = rect[REC.F_60];
		rect[REC.A_60].y += rect[REC.F_60].height * 0.2f;
		rect[REC.A_60].height *= 0.6f;
		rect[REC.A_60].width = rect[REC.A_60].height * 0.95757574f;
		rect[REC.A_60].x += rect[REC.F_60].width - rect[REC.A_60].width;
		rect[REC.AMOR] = rect[REC.AALL] = rect[REC.A300] = rect[REC.A_60];
		rect[REC.A300].y = rect[REC.F300].y + rect[REC.F300].height * 0.2f;
		rect[REC.AALL].y = rect[REC.FALL].y + rect[REC.F300].height * 0.2f;
		rect[REC.AMOR].y = rect[REC.FMOR].y + rect[REC.F300].height * 0.2f;

		rect[REC.HOME] = new Rect(w * 0.525f, rect[REC.FMOR].y + rect[REC.FMOR].height * 1.3f, w * 0.375f, w * 0.375f * 0.29422718f);
		rect[REC.STAR] = new Rect(w * 0.1f, rect[REC.FMOR].y + rect[REC.FMOR].height * 1.3f, w * 0.375f, w * 0.375f * 0.29422718f);

		// These three are normalized texture coordinates into the sheet, not screen rects.
		rect[REC.SBOT] = new Rect(0f, 0f, 1f, 0.2f);
		rect[REC.SMID] = new Rect(0f, 0.25f, 0.9013672f, 0.20964247f);
		rect[REC.STOP] = new Rect(0f, 0.5f, 0.9013672f, 0.20964247f);

		// The remaining-count label sits near the left of the FALL row, and its midpoint is cached
		// for Fonts.DrawSize.
		rect[REC.LEFT] = new Rect(rect[REC.FALL].x + rect[REC.FALL].width * 0.02f, rect[REC.FALL].y + rect[REC.FALL].height * 0.475f, rect[REC.FALL].width * 0.15f, rect[REC.FALL].height * 0.25f);
		leftpiv = Fonts.GetMidpoint (ref rect [REC.LEFT]);

		mat = new Material (Shader.Find ("GUI/Text Shader 3.X"));
		mat.color = Color.black;

	}

	void OnGUI () {

		// Draws nothing until the tween moves scale off zero.
		if (scale.x == 0f) {
			return;
		}

		if (!Popup.open) {
			Popup.CheckButtons (ref rect, ref buttons, ref sel, ref dow);
		} else {
			// Clearing sel and dow while a popup is open stops any row from showing its pressed
			// texture.
			sel = dow = -1;
		}

		// Backdrop alpha follows the tween and reaches 0.8 at full scale. It is drawn before
		// ScaleAroundPivot, so it stays full-screen.
		GUI.color = new Color (0.22f, 0.22f, 0.22f, scale.x * 0.8f);
		GUI.DrawTexture (Const.full_rect, Const.px_tex);
		GUI.color = Const.white;

		GUIUtility.ScaleAroundPivot (scale, pivot);

		SmartPopup.Draw (true);

		DrawCoords (REC.TITL, TEX.SHEE, REC.SBOT);
		DrawMask (REC.U_60, TEX.U_60);
		if (are300left) {
			DrawMask (REC.U300, TEX.U300);
		}
		DrawCoords (REC.UALL, TEX.SHEE, REC.STOP);
		DrawCoords (REC.MORE, TEX.SHEE, REC.SMID);

		if (Arrow (REC.A_60, REC.F_60, TEX.A_60, TEX.D_60)) {
			Store.PurchaseUnlock ();
		}
		if (are300left && Arrow (REC.A300, REC.F300, TEX.A300, TEX.D300)) {
			Store.PurchaseUnlock300 ();
		}
		if (Arrow (REC.AALL, REC.FALL, TEX.AALL, TEX.DALL)) {
			Store.PurchaseDeluxe ();
		}
		if (Arrow (REC.AMOR, REC.FMOR, TEX.AMOR, TEX.DMOR)) {
			Application.LoadLevel ("OfferWall");
		}
		if (Button (REC.HOME, TEX.HOUP, TEX.HODW)) {
			Application.LoadLevel ("Title");
		}
		if (Button (REC.STAR, TEX.STUP, TEX.STDW)) {
			Popup.Open (Popup.RESE);
		}

		Fonts.DrawSize (ref rect [REC.LEFT], ref leftpiv, Fonts.serif_center_white, left, 0.65f);

		Popup.DrawGUI ();

	}

	bool Button(int recidx, int upidx, int downidx) {
		GUI.DrawTexture (rect [recidx], tex [dow == recidx ? downidx : upidx]);
		return !Popup.open && GUI.Button (rect [recidx], "", Const.no_style);
	}

	/// <summary>
	/// Draws the small arrow rect but hit-tests the whole row rect, so a press anywhere on the row
	/// swaps the arrow texture and returns true.
	/// </summary>
	bool Arrow(int recidx, int bigrecidx, int upidx, int downidx) {
		GUI.DrawTexture (rect [recidx], tex [dow == bigrecidx ? downidx : upidx]);
		return !Popup.open && GUI.Button (rect [bigrecidx], "", Const.no_style);
	}

	void DrawMask(int recidx, int texidx) {
		Graphics.DrawTexture (rect [recidx], tex [texidx], mat);
	}

	void Draw (int recidx, int texidx) {
		GUI.DrawTexture (rect [recidx], tex [texidx]);
	}

	void DrawCoords(int recidx, int texidx, int coordsidx) {
		GUI.DrawTextureWithTexCoords (rect [recidx], tex [texidx], rect [coordsidx]);
	}

}
