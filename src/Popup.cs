/*
 * A modal yes/no dialog kept as one persistent instance. Load creates it, and Start loads its
 * textures and lays out a centred box. Other screens call Open with a type to pop it in, and call
 * DrawGUI from their own OnGUI to draw it over themselves. Yes runs Accept's action for that type
 * and then Close; No only closes. open is cleared as soon as closing starts, but scale stays
 * nonzero until the shrink tween finishes. CheckButtons is the press tracker shared with other
 * screens.
 */
using UnityEngine;
using Holoville.HOTween;

public class Popup : MonoBehaviour {

    /// <summary>
    /// Filled in Start, in TEX order.
    /// </summary>
    private static Texture2D[] tex;
    private static Rect[] rect;
    /// <summary>
    /// Screen rects, except _UP, DOW, YNU and YND, which are texture-coordinate frames of a
    /// two-state image. TSK..TRE follow the SKIP..RESE order, so REC.TSK + type picks the title
    /// rect.
    /// </summary>
    private class REC {
        public const int REM =  0;
        public const int TXT =  1;
        public const int _OK =  2;
        public const int _UP =  3;
        public const int DOW =  4;
        public const int YES =  5;
        public const int _NO =  6;
        public const int YNU =  7;
        public const int YND =  8;
        public const int ARR =  9;
        public const int __X = 10;
        public const int TSK = 11;
        public const int TMO = 12;
        public const int TRA = 13;
        public const int TRE = 14;
    }
    /// <summary>
    /// TSK..TRE follow the SKIP..RESE order, so TEX.TSK + type picks the title texture.
    /// </summary>
    private class TEX {
        public const int _OK = 0;
        public const int YES = 1;
        public const int _NO = 2;
        public const int ARR = 3;
        public const int TSK = 4;
        public const int TMO = 5;
        public const int TRA = 6;
        public const int TRE = 7;
    }
    /// <summary>
    /// Dialog types, used directly as offsets into messages and the title blocks, so they must stay
    /// 0 to 3 in this order.
    /// </summary>
    public const int SKIP = 0;
    public const int MORE = 1;
    public const int RATE = 2;
    public const int RESE = 3;
    private static string[] messages = new string[] { 
        "You revealed all you can!", 
        "Do you want to buy more?\nIt's only $0.99 for 4!",
        "\nPlease take a moment\nand rate our game!", 
        "\nPlay from the start without\nlosing your purchases?"
    };
    /// <summary>
    /// The pivot every scale in DrawGUI uses, set from the box in Start.
    /// </summary>
    private static Vector2 mid;
    private static int type;
    [HideInInspector]
    public Vector2 scale;
    /// <summary>
    /// Set by Load; DrawGUI, Open and Close dereference it, so Load must have run first.
    /// </summary>
    private static Popup entity;
    /// <summary>
    /// Other screens read this to ignore their own buttons while the dialog is up.
    /// </summary>
    public static bool open = false;

    private void Start() {
        // One slot per REC constant.
        rect = new Rect[15];
        tex = new Texture2D[] {
            Resources.Load("OK") as Texture2D, 
            Resources.Load("YES") as Texture2D, 
            Resources.Load("NO") as Texture2D,   
            Resources.Load("Skip/Arrow") as Texture2D, 
            Resources.Load("Popup/Skip") as Texture2D,   
            Resources.Load("Popup/More") as Texture2D, 
            Resources.Load("Popup/Rate") as Texture2D, 
            Resources.Load("Popup/Reset") as Texture2D   
        };
        float w = Screen.width;
        // The box spans 0.9 of the screen width.
        float box_height = w * 0.56371844f;
        // The box is centred horizontally and in the space above the banner; with w=1000 it is 900
        // by ≈563.7.
        Rect box = new Rect(w*0.05f, (Screen.height - Const.banneroffset - box_height)*0.5f, w*0.9f, box_height);
        mid = Fonts.GetMidpoint(ref box);
        // Button width is a quarter of 3.378788 box heights, about 0.845 box heights.
        float width = box_height * 3.378788f * 0.25f;
        // OK is centred horizontally, 0.7 box heights down; with w=1000 it is ≈475.9 wide.
        rect[REC._OK] = new Rect((w-width)*0.5f, box.y + box_height * 0.7f, width, box_height * 0.25f);
        // YES and NO start as copies of OK's rect, resized to 0.21 box heights with a 2.727 width
        // ratio. NO is inset 5% from the box's left edge and YES ends 5% from its right.
        Rect but = rect[REC._OK];
        but.height = box_height * 0.21f;
        but.width = but.height * 2.7272727f;
        rect[REC._NO] = rect[REC.YES] = but;
        rect[REC._NO].x = box.x + box.width * 0.05f;
        rect[REC.YES].x = box.x + box.width * 0.95f - but.width;
        // The text area is the top 75% of the box.
        rect[REC.TXT] = box;
        rect[REC.TXT].height *= 0.75f;
        // __X, ARR and REM form one row, each starting at the previous one's right edge; with
        // w=1000, __X is at x 207.5 and 135 wide, ARR at 342.5 and ≈158.6 wide, and REM at ≈501.1
        // and ≈317.3 wide.
        rect[REC.__X] = rect[REC.TXT];
        rect[REC.__X].height *= 0.6f;
        rect[REC.__X].y += box_height * 0.325f;
        rect[REC.__X].width *= 0.15f;
        rect[REC.__X].x += rect[REC.TXT].width*0.175f;
        rect[REC.ARR] = rect[REC.__X];
        rect[REC.ARR].x += rect[REC.__X].width;
        rect[REC.ARR].width *= 1.175f;
        rect[REC.REM] = rect[REC.ARR];
        rect[REC.REM].x += rect[REC.ARR].width;
        rect[REC.REM].width *= 2f;

        // Two frames stacked in one texture at offsets 0 and 0.5, each using just under half its
        // height.
        rect[REC._UP] = new Rect(0f, 0f, 1f, 0.29596412f);
        rect[REC.DOW] = new Rect(0f, 0.5f, 1f, 0.29596412f);
        rect[REC.YNU] = new Rect(0f, 0f, 1f, 0.36666667f);
        rect[REC.YND] = new Rect(0f, 0.5f, 1f, 0.36666667f);

        // Titles are an eighth of the box height. Each is centred, with a width from its own
        // ratio; TSK keeps the 7.83 ratio set by the shared copy.
        float title_height = box_height * 0.125f;
        width = title_height * 7.8311687f;
        rect[REC.TRE] = rect[REC.TRA] = rect[REC.TMO] = rect[REC.TSK] = new Rect(box.x + (box.width - width)*0.5f, box.y + box_height * 0.08f, width, title_height);
        rect[REC.TRA].width = title_height * 7.16f;
        rect[REC.TRA].x = box.x + (box.width - rect[REC.TRA].width)*0.5f;
        rect[REC.TRE].width = title_height * 10.506494f;
        rect[REC.TRE].x = box.x + (box.width - rect[REC.TRE].width)*0.5f;
        rect[REC.TMO].width = title_height * 8.090909f;
        rect[REC.TMO].x = box.x + (box.width - rect[REC.TMO].width)*0.5f;
    }

    /// <summary>
    /// DontDestroyOnLoad lets the dialog survive LoadLevel. Start runs later, so rect and tex are
    /// null until it has.
    /// </summary>
    public static void Load() {
        entity = new GameObject("Popup").AddComponent<Popup>();
        DontDestroyOnLoad(entity);
    }

    /// <summary>
    /// Draws nothing before the first Open, and again once Closed has zeroed scale.x.
    /// </summary>
    public static void DrawGUI() {
        if (entity.scale.x == 0f) return;
        
        // Resetting the matrix makes the dim overlay cover the whole screen whatever scale the
        // caller set; its alpha follows the pop-in up to 0.8.
        GUI.matrix = Matrix4x4.identity;
        GUI.color = new Color(.22f, .22f, .22f, entity.scale.x*0.8f);
        GUI.DrawTexture(Const.full_rect, Const.px_tex);
        GUI.color = Color.white;

        GUIUtility.ScaleAroundPivot(entity.scale, mid);

        SmartPopup.Draw(false);

        // Later drawing needs the scale applied again after each Fonts.Draw.
        Fonts.Draw(ref rect[REC.TXT], Fonts.serif_center, messages[type]);
        GUIUtility.ScaleAroundPivot(entity.scale, mid);

        GUI.DrawTexture(rect[REC.TSK + type], tex[TEX.TSK + type]);

        // Hit-testing happens only while open, so pressed frames stop updating during the close
        // animation.
        if (open) CheckButtons(ref rect, ref buttons, ref sel, ref dow);

        // The skip dialog also shows the remaining-skip count with an arrow and a label.
        if (type == SKIP) {
            Fonts.Draw(ref rect[REC.__X], Fonts.serif, SaveData.skips.ToString());
            GUIUtility.ScaleAroundPivot(entity.scale, mid);
            GUI.DrawTexture(rect[REC.ARR], tex[TEX.ARR], ScaleMode.ScaleToFit);
            Fonts.Draw(ref rect[REC.REM], Fonts.serif, "Remaining");
            GUIUtility.ScaleAroundPivot(entity.scale, mid);

            GUI.DrawTextureWithTexCoords(rect[REC.YES], tex[TEX.YES], rect[dow == REC.YES?REC.YND:REC.YNU]);
        } else {
            GUI.DrawTextureWithTexCoords(rect[REC.YES], tex[TEX.YES], rect[dow == REC.YES?REC.YND:REC.YNU]);
        }

        // NO switches to its pressed frame while held, like YES.
        GUI.DrawTextureWithTexCoords(rect[REC._NO], tex[TEX._NO], rect[dow == REC._NO?REC.YND:REC.YNU]);

        // Clicks are ignored while the dialog shrinks after Close.
        if (open) {
            if (GUI.Button(rect[REC.YES],string.Empty, Const.no_style)) Accept();
            if (GUI.Button(rect[REC._NO],string.Empty, Const.no_style)) Close();
        }

        // Resetting the matrix keeps the caller's later GUI from inheriting the dialog's scale.
        GUI.matrix = Matrix4x4.identity;
    }

    /// <summary>
    /// Killing any running tween, such as a close in progress, lets a reopen restart cleanly from
    /// zero.
    /// </summary>
    public static void Open(int _type) {
        type = _type;
        open = true;
        HOTween.Kill(entity);
        entity.scale = Vector2.zero;
        HOTween.To(entity, .6f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));
    }

    /// <summary>
    /// Runs the action for the current type. Every path, including an unknown type, ends in Close.
    /// </summary>
    public static void Accept() {
        switch (type) {
        case SKIP: Main.SkipStatic(); break;
        case MORE: Store.PurchaseSkips(); break;
        case RATE: 
            // The rated flag is set before the store page opens.
            SaveData.rated = true;
            Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.EyeKnowQuiz");
            break;
        case RESE: 
            // A reset only rewinds the first save slot's level and the current challenge, then
            // reloads the title scene.
            SaveData.data[0].level = 0;
            Challenge.current = Challenge.list[0];
            Application.LoadLevel("Title");
            break;
        }
        Close();
    }

    /// <summary>
    /// open drops immediately, so input is blocked at once; scale shrinks over 0.5 s and Closed
    /// then finishes the close.
    /// </summary>
    public static void Close() {
        open = false;
        HOTween.Kill(entity);
        HOTween.To(entity, .5f, new TweenParms().Prop("scale", Vector2.zero).Ease(EaseType.EaseInExpo).OnComplete(Closed));
    }

    /// <summary>
    /// Forcing x to exactly zero makes DrawGUI's early return fire after the eased shrink.
    /// </summary>
    private static void Closed() {
        entity.scale.x = 0f;
    }

    private static int dow = -1;
    private static int sel = -1;
    /// <summary>
    /// YES and NO, hit-tested in this order.
    /// </summary>
    private static int[] buttons = new int[]{
        REC.YES,
        REC._NO
    };

    /// <summary>
    /// Tracks a press in GUI coordinates. On the press frame, the first listed rect under the
    /// pointer becomes both _sel and _dow. While the button is held, _dow follows whether the
    /// pointer is still inside _sel's rect. On release, both reset to -1.
    /// </summary>
    public static void CheckButtons(ref Rect[] _rect, ref int[] _buttons, ref int _sel, ref int _dow) {
        if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) {
            // Input.mousePosition counts y from the bottom, so it is flipped; with a screen height
            // of 1920, mouse y 100 becomes GUI y 1820.
            Vector2 pnt = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (Input.GetMouseButtonDown(0)) {
                for(int i=0; i<_buttons.Length; i++) {
                    if (_rect[_buttons[i]].Contains(pnt)){
                        _sel = _dow = _buttons[i];
                        break;
                    }
                }
            } else {
                _dow = _sel >= 0 && sel < _rect.Length && _rect[_sel].Contains(pnt)?_sel:-1;
            }
        } else {
            _sel = _dow = -1;
        }
    }

}
