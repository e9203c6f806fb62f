/*
 * A share dialog kept as one persistent instance, drawn over the calling screen. Load creates it,
 * and Start loads textures and lays out a box with a title, two divider lines, six share-service
 * icons in a 2×3 grid and a close button. Open and Close tween scale with HOTween, and Closed
 * zeroes it. The caller calls DrawGUI each OnGUI. An icon click opens a share URL built from the
 * current level number, the current category, or an image named by the MD5 of the current answer.
 */
using UnityEngine;
using Holoville.HOTween;

public class Sharer : MonoBehaviour {

    /// <summary>
    /// Slots 0 to 6 match REC.GOO..REC._NO, because Button and the close button index tex with
    /// their rect index; TEX names slots 7 to 9.
    /// </summary>
    private static Texture2D[] tex;
    private static Rect[] rect;
    private static float w;
    private static float h;
    [HideInInspector]
    public Vector2 scale;
    private static Sharer entity;
    /// <summary>
    /// Indexes 0 to 6 double as texture indices; NOUP and NODW are texture-coordinate frames for
    /// the close button.
    /// </summary>
    private class REC {
        public const int GOO =  0;
        public const int FAC =  1;
        public const int TWI =  2;
        public const int PIN =  3;
        public const int TUM =  4;
        public const int RED =  5;
        public const int _NO =  6;
        public const int NOUP =  7;
        public const int NODW =  8;
        public const int TITL =  9;
        public const int LIN1 = 10;
        public const int LIN2 = 11;
    }
    private class TEX {
        public const int TIT = 7;
        public const int MASK = 8;
        public const int TINT = 9;
    }

    public static bool open = false;

    private void Start() {
        // One slot per REC constant.
        rect = new Rect[12];
        tex = new Texture2D[]{
            Resources.Load("Share/Google") as Texture2D,
            Resources.Load("Share/Facebook") as Texture2D,
            Resources.Load("Share/Twitter") as Texture2D,
            Resources.Load("Share/Pinterest") as Texture2D,
            Resources.Load("Share/Tumblr") as Texture2D,
            Resources.Load("Share/Reddit") as Texture2D,
            Resources.Load("Store/No") as Texture2D,
            Resources.Load("Share/Title") as Texture2D,
            Resources.Load("Share/Mask") as Texture2D,
            Resources.Load("Share/Tint") as Texture2D
        };
        w = Screen.width;
        h = Screen.height - Const.banneroffset;
        // The box is 0.9w wide and 1.3345 widths tall, centred above the banner; with w=1000 it is
        // 900 by ≈1201.1.
        float width = w * 0.9f;
        float height = width * 1.3345389f;
        Rect box = new Rect(w * 0.05f, (h - height) * 0.5f, width, height);

        // Icons are squares a fifth of the box width, in two columns 0.3 box widths apart and
        // three rows 1.2 icon heights apart; with w=1000, icons are 180 and the columns are at x
        // 275 and 545.
        height = box.width * 0.2f;
        rect[REC.GOO] = new Rect(box.x + box.width * 0.25f, box.y + box.height * 0.3f, height, height);
        // Rect is a struct, so each icon gets its own copy of the one it starts from.
        rect[REC.TWI] = rect[REC.FAC] = rect[REC.GOO];
        rect[REC.FAC].x += box.width * 0.3f;
        rect[REC.TWI].y += height * 1.2f;
        rect[REC.TUM] = rect[REC.PIN] = rect[REC.TWI];
        rect[REC.PIN].x += box.width * 0.3f;
        rect[REC.TUM].y += height * 1.2f;
        rect[REC.RED] = rect[REC.TUM];
        rect[REC.RED].x += box.width * 0.3f;

        // The close button is centred: 0.255 + 0.49/2 = 0.5 of the box width.
        rect[REC._NO] = new Rect(
            box.x + box.width*0.255f, box.y + box.height * 0.87f, 
            box.width*0.49f, box.width*0.11576523f           );
        
        rect[REC.NOUP] = new Rect(0f, 0f, 1f, 0.47580644f);
        rect[REC.NODW] = new Rect(0f, 0.5f, 1f, 0.47580644f);
        rect[REC.TITL] = new Rect(
            box.x + box.width*0.05f, box.y + box.height * 0.045f, 
            box.width*0.9f, box.width*0.2426087f           );
        // Two divider lines, half a percent of the box height thick, spaced 0.1 box heights apart.
        rect[REC.LIN2] = rect[REC.LIN1] = new Rect(box.x + box.width * 0.05f, box.y + box.height * 0.14f, box.width * 0.9f, box.height * 0.005f);
        rect[REC.LIN2].y += box.height * 0.1f;
        // The pivot is the centre of the screen area above the banner.
        pivot = new Vector2(w*0.5f, h*0.5f);

        // mat draws the icons; tmat draws the title through a black-tinted text shader.
        mat = Resources.Load("Share/Mat") as Material;

        tmat = new Material(Shader.Find("GUI/Text Shader 3.X"));
        tmat.color = Color.black;

    }

    public static void DrawGUI() {
        // Draws nothing before the first Open, and again once Closed has zeroed scale.x.
        if (entity.scale.x == 0f) return;
        
        // Presses are tracked only while open, before drawing, so tints match this frame.
        if (open) Popup.CheckButtons(ref rect, ref buttons, ref sel, ref dow);

        // The overlay is drawn under whatever GUI.matrix the caller left, with an alpha that
        // follows scale up to 0.8.
        GUI.color = new Color(.22f, .22f, .22f, entity.scale.x*0.8f);
        GUI.DrawTexture(Const.full_rect, Const.px_tex);
        GUI.color = Color.white;

        GUIUtility.ScaleAroundPivot(entity.scale, pivot);

        SmartPopup.Draw(true);

        // The title is drawn twice, first plainly and then through the black text material.
        GUI.DrawTexture(rect[REC.TITL], tex[TEX.TIT]);
        Graphics.DrawTexture(rect[REC.TITL], tex[TEX.TIT], tmat);
        GUI.color = new Color32(0, 159, 223, 255);

        GUI.DrawTexture(rect[REC.LIN1], Const.px_tex);
        GUI.DrawTexture(rect[REC.LIN2], Const.px_tex);
        
        GUI.color = Const.white;
        
        // The level number goes right after "lvl=i" in each share link.
        if(Button(REC.GOO)) {
            URL("https://plus.google.com/share?url=http://www.pelmebex.example/gif/html?lvl=i" , LevelString());
        }

        if(Button(REC.FAC)) {
            URL("http://www.facebook.com/sharer/sharer.php?u=http://pelmebex.example/gif/html?lvl=i", LevelString());
        }

        if(Button(REC.TWI)) {
            URL("https://twitter.com/intent/tweet?text=I'm%20stuck%20in%20Eye%20Know!%20Can%20you%20help%20identify%20this%20animated%20logo?%20http://pelmebex.example/gif/html?lvl=i", LevelString());
        }

        if(Button(REC.PIN)) {
            // The image file name is the MD5 hex of the current answer, so it depends on the
            // answer's exact ASCII text.
            URL("http://www.pinterest.com/pin/create/button?url=http://pelmebex.example/gif/html?lvl=i" , LevelString(), "&media=http://pelmebex.example/gif/ifx/", Encryption.Calculate(Challenge.current.answer), ".gif" , 
                "&description=I'm%20stuck%20in%20Eye%20Know!%20Can%20you%20help%20identify%20this%20animated%20logo?");
        }

        if(Button(REC.TUM)) {
            // The nested URLs are escaped here because URL itself escapes nothing.
            URL("http://tumblr.com/share/photo?click_thru=" , 
                WWW.EscapeURL("http://pelmebex.example/gif/html?ifx&lvl=i"+LevelString()), 
                "&source=",
                WWW.EscapeURL("http://pelmebex.example/gif/ifx/" + Encryption.Calculate(Challenge.current.answer) + ".gif"), 
                "&caption=I'm%20stuck%20in%20Eye%20Know!%20Can%20you%20help%20identify%20this%20animated%20logo?");
        }

        if(Button(REC.RED)) {
            // The category is escaped because it is free text in a query string.
            URL("http://www.reddit.com/submit?title=Can%20you%20help%20identify%20my%20image%20in%20Eye%20Know?%20The%20category%20is%20",
                WWW.EscapeURL(Challenge.current.category) , "&url=http://pelmebex.example/gif/ifx/" + Encryption.Calculate(Challenge.current.answer) + ".gif");
        }

        // tex[REC._NO] is slot 6, the close texture; it shows its pressed frame while held.
        GUI.DrawTextureWithTexCoords(rect[REC._NO], tex[REC._NO], rect[dow == REC._NO?REC.NODW:REC.NOUP]);
        if (GUI.Button(rect[REC._NO],string.Empty, Const.no_style)) {
            Close();
        }
    }

    /// <summary>
    /// The current level as a plain decimal string.
    /// </summary>
    private static string LevelString() {
        return SaveData.current.level.ToString();
    }

    /// <summary>
    /// Joins the parts with no separator and no escaping, so callers must pass already-escaped
    /// pieces.
    /// </summary>
    private static void URL(params string[] parts) {
        Application.OpenURL(string.Concat(parts));
    }

    private static Vector2 pivot;
    private static Material mat;
    private static Material tmat;

    /// <summary>
    /// Draws the icon through mat and overlays the tint while it is pressed. The click result does
    /// not check open.
    /// </summary>
    private static bool Button(int recidx) {
        Graphics.DrawTexture(rect[recidx], tex[recidx], mat);
        if (dow == recidx) {
            GUI.DrawTexture(rect[recidx], tex[TEX.TINT]);
        }
        return GUI.Button(rect[recidx],string.Empty, Const.no_style);
    }

    private static int dow = -1;
    private static int sel = -1;
    /// <summary>
    /// The rect indices hit-tested by CheckButtons, in order.
    /// </summary>
    private static int[] buttons = new int[]{
        REC.GOO,
        REC.FAC,
        REC.TWI,
        REC.PIN,
        REC.TUM,
        REC.RED,
        REC._NO
    };

    /// <summary>
    /// DontDestroyOnLoad keeps the dialog across scenes. rect and tex stay null until Start runs.
    /// </summary>
    public static void Load() {
        entity = new GameObject("Sharer").AddComponent<Sharer>();
        DontDestroyOnLoad(entity);
    }

    /// <summary>
    /// Clearing sel and dow stops a stale press from showing a tint on reopen.
    /// </summary>
    public static void Open() {
        open = true;
        sel = -1;
        dow = -1;
        HOTween.Kill(entity);
        entity.scale = Vector2.zero;
        HOTween.To(entity, .6f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));
    }

    /// <summary>
    /// open drops immediately, while scale shrinks over 0.5 s before Closed zeroes it.
    /// </summary>
    public static void Close() {
        open = false;
        sel = -1;
        dow = -1;
        HOTween.Kill(entity);
        HOTween.To(entity, .5f, new TweenParms().Prop("scale", Vector2.zero).Ease(EaseType.EaseInExpo).OnComplete(Closed));
    }

    private static void Closed() {
        entity.scale.x = 0f;
    }

}
