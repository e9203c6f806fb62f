/*
 * Draws a menu screen of four ad rows with home and restart buttons using Unity's immediate-mode
 * GUI. Start computes every rectangle from screen width and height minus the banner offset, then
 * starts a HOTween pop-in of scale and staggered fade-ins of p1 to p4. OnGUI scales around the
 * screen centre and lets Popup.CheckButtons record which listed rect is pressed. It then draws
 * either the alternate header or the title header, and the rows, whose arrows swap to a pressed
 * texture. Home and restart ignore clicks while Popup.open is set, and the popup is drawn last.
 */
using UnityEngine;
using Holoville.HOTween;

public class OfferWall : MonoBehaviour {

    /// <summary>
    /// Assigned in the Inspector and indexed by TEX, so it needs at least 18 textures in TEX order.
    /// </summary>
    public Texture2D[] tex;
    /// <summary>
    /// Rebuilt in Start and passed by ref to Popup.CheckButtons, which indexes it with the values
    /// in buttons.
    /// </summary>
    private static Rect[] rect;
    private static float w;
    private static float h;
    [HideInInspector]
    public Vector2 scale;
    [HideInInspector]
    public float p1;
    [HideInInspector]
    public float p2;
    [HideInInspector]
    public float p3;
    [HideInInspector]
    public float p4;
    /// <summary>
    /// Indexes into rect. AAN..ARU, IAN..IRU, TAN..TRU and ANI..RUS are each four consecutive slots
    /// in the same row order, which Start's loop relies on when it adds i to each base.
    /// </summary>
    private static class REC {
        public const int TIT =  0;
        public const int TOP =  1;
        public const int HOM =  2;
        public const int STA =  3;
        public const int AAN =  4;
        public const int AQS =  5;
        public const int AFX =  6;
        public const int ARU =  7;
        public const int IAN =  8;
        public const int IQS =  9;
        public const int IFX = 10;
        public const int IRU = 11;
        public const int TAN = 12;
        public const int TQS = 13;
        public const int TFX = 14;
        public const int TRU = 15;
        public const int ANI = 16;
        public const int QUO = 17;
        public const int EFX = 18;
        public const int RUS = 19;
        public const int ALT = 20;
        public const int BA1 = 21;
        public const int BA2 = 22;
    }
    /// <summary>
    /// Indexes into tex. Its order differs from REC's (IFX comes before IQS here), so REC and TEX
    /// values must not be swapped.
    /// </summary>
    private static class TEX {
        public const int TIT =  0;
        public const int TOP =  1;
        public const int ARR =  2;
        public const int ARD =  3;
        public const int HOM =  4;
        public const int HOD =  5;
        public const int STA =  6;
        public const int STD =  7;
        public const int IAN =  8;
        public const int IFX =  9;
        public const int IQS = 10;
        public const int IRU = 11;
        public const int TAN = 12;
        public const int TFX = 13;
        public const int TQS = 14;
        public const int TRU = 15;
        public const int ALT = 16;
        public const int BAR = 17;
    }

    private void Start() {
        // alt holds while the current level is before the last challenge, and selects the
        // alternate header and full-size scaling.
        alt = SaveData.current.level < Challenge.list.Length - 1;
        // One slot per REC constant, TIT through BA2.
        rect = new Rect[23];
        HOTween.To(this, 1f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));
        w = Screen.width;
        h = Screen.height - Const.banneroffset;
        // The title is 1.05w wide and starts 0.025w left of the screen, so it overhangs both edges
        // equally; with w=1000 and h=1800, y = (1800-1201.085)*0.5+50 ≈ 349.5.
        rect[REC.TIT] = new Rect(w * -0.025f, (h - w*1.201085f) * 0.5f + w*0.05f, w*1.05f, w*1.05f*0.14276315f);
        rect[REC.TOP] = new Rect(w*0.1f, rect[REC.TIT].y+rect[REC.TIT].height, w*0.8f, w*0.8f*0.15767285f);
        // Rect is a struct, so ALT gets its own copy of TOP's position and width before its height
        // is changed and it is raised by half that height.
        rect[REC.ALT] = rect[REC.TOP];
        rect[REC.ALT].height = rect[REC.ALT].width * 0.22690058f;
        rect[REC.ALT].y -= rect[REC.ALT].height * 0.5f;
        // A row is a fifth as high as its 0.8w width, e.g. 0.16w.
        float row_height = w * 0.8f * 0.2f;
        // Rows step by 1.05 row heights below TOP's y; with w=1000 the row height is 160 and ANI
        // starts at TOP.y+176.
        rect[REC.ANI] = new Rect(w*0.1f,  rect[REC.TOP].y + row_height*1.1f, w*0.8f, row_height);
        rect[REC.QUO] = new Rect(w*0.1f,  rect[REC.TOP].y + row_height*2.15f, w*0.8f, row_height);
        rect[REC.EFX] = new Rect(w*0.1f,  rect[REC.TOP].y + row_height*3.2f, w*0.8f, row_height);
        rect[REC.RUS] = new Rect(w*0.1f,  rect[REC.TOP].y + row_height*4.25f, w*0.8f, row_height);
        // The home and restart buttons sit side by side, 1.15 row heights below the last row; home
        // is on the right, restart on the left.
        rect[REC.HOM] = new Rect(w*0.525f, rect[REC.RUS].y + rect[REC.RUS].height*1.15f, w * 0.35f, w * 0.35f * 0.29422718f);
        rect[REC.STA] = new Rect(w*0.125f, rect[REC.RUS].y + rect[REC.RUS].height*1.15f, w * 0.35f, w * 0.35f * 0.29422718f);
        // The BA1 bar crosses the middle of TOP, while BA2 lies on TOP's upper edge.
        rect[REC.BA1] = new Rect(w*0.1f, rect[REC.TOP].y + rect[REC.TOP].height*0.5f, w*0.8f, w*0.8f*0.0065116277f);
        rect[REC.BA2] = new Rect(w*0.1f, rect[REC.TOP].y, w*0.8f, w*0.8f*0.0065116277f);
        // Shrinking happens after the rows are placed, so rows keep the full height and only the
        // icons and arrows use 95%.
        row_height *= 0.95f;
        float arrow_width = row_height * 0.6f;
        float arrow_height = arrow_width * 1.0443038f;
        // This centres the arrow in the full row height; with w=1000, row_height 152 gives an
        // arrow of 91.2 by ≈95.24 and an inset of ≈32.38.
        float arrow_inset = (rect[REC.ANI].height - arrow_height)*0.5f;
        float text_inset = arrow_inset * 0.5f;
        // Each row gets an icon at the left edge, text at 0.275w and an arrow at 0.8w; the fades
        // start at 0.25, 0.75, 1.25 and 1.75 s.
        for(int i=0; i<4; i++) {
            rect[REC.IAN + i] = new Rect(w*0.1f, rect[REC.ANI+i].y,  row_height, row_height);
            rect[REC.AAN + i] = new Rect(w*0.8f, rect[REC.ANI+i].y + arrow_inset, arrow_width,  arrow_height);
            rect[REC.TAN + i] = new Rect(w*0.275f, rect[REC.ANI+i].y + text_inset, w*0.5f, w*0.5f*0.23428571f);
            HOTween.To(this, 1f, new TweenParms().Prop("p"+(i+1), 1f).Delay(0.25f+0.5f*i).Ease(EaseType.EaseInExpo));
        }
        // The two Graphics.DrawTexture calls in OnGUI use this black-tinted material for the ALT
        // and TOP headers.
        mat = new Material(Shader.Find("GUI/Text Shader 3.X"));
        mat.color = Color.black;
    }

    private void OnGUI() {
        // scale starts at zero, so nothing is drawn until the pop-in tween has moved it.
        if (scale.x == 0f) return;
        if (alt) {
            GUIUtility.ScaleAroundPivot(scale, new Vector2(w*0.5f, h*0.5f));
        } else {
            GUIUtility.ScaleAroundPivot(scale * 0.9f, new Vector2(w*0.5f, h*0.5f));
        }
        
        // Pressed state is updated before drawing, so this frame's textures already reflect the
        // press.
        Popup.CheckButtons(ref rect, ref buttons, ref sel, ref dow);
        
        SmartPopup.Draw(true);

        if (alt) {

            Graphics.DrawTexture(rect[REC.ALT], tex[TEX.ALT], mat);
            DrawTex(REC.BA2, TEX.BAR);

        } else {

            DrawTex(REC.TIT, TEX.TIT);
            DrawTex(REC.BA1, TEX.BAR);
            Graphics.DrawTexture(rect[REC.TOP], tex[TEX.TOP], mat);

        }
        
        // A row's icon, text and arrow share one alpha. The arrow shows its pressed texture while
        // the whole row rect (ANI etc.) is held, not just the arrow's own rect.
        GUI.color = new Color(1f,1f,1f,p1);
        DrawTex(REC.IAN, TEX.IAN);
        DrawTex(REC.TAN, TEX.TAN);
        DrawTex(REC.AAN, dow == REC.ANI?TEX.ARD:TEX.ARR);

        GUI.color = new Color(1f,1f,1f,p2);
        DrawTex(REC.IQS, TEX.IQS);
        DrawTex(REC.TQS, TEX.TQS);
        DrawTex(REC.AQS, dow == REC.QUO?TEX.ARD:TEX.ARR);

        GUI.color = new Color(1f,1f,1f,p3);
        DrawTex(REC.IFX, TEX.IFX);
        DrawTex(REC.TFX, TEX.TFX);
        DrawTex(REC.AFX, dow == REC.EFX?TEX.ARD:TEX.ARR);

        GUI.color = new Color(1f,1f,1f,p4);
        DrawTex(REC.IRU, TEX.IRU);
        DrawTex(REC.TRU, TEX.TRU);
        DrawTex(REC.ARU, dow == REC.RUS?TEX.ARD:TEX.ARR);

        // The colour is restored so the buttons below draw fully opaque.
        GUI.color = Const.white;
        
        if (Button(REC.HOM, TEX.HOM, TEX.HOD)) Application.LoadLevel("Title");
        if (Button(REC.STA, TEX.STA, TEX.STD)) Popup.Open(Popup.RESE);
        // These are invisible full-row buttons over the row graphics drawn above, opening ad URLs
        // 0 to 3.
        AdButton(REC.ANI, Advertisement.GetUrl(0));
        AdButton(REC.QUO, Advertisement.GetUrl(1));
        AdButton(REC.EFX, Advertisement.GetUrl(2));
        AdButton(REC.RUS, Advertisement.GetUrl(3));
        Popup.DrawGUI();

    }

    /// <summary>
    /// Draws nothing; it only turns a click on the rect into opening the URL, unless a popup is
    /// open.
    /// </summary>
    private void AdButton(int recidx, string url) {
        if (!Popup.open && GUI.Button(rect[recidx],string.Empty, Const.no_style)) {
            Application.OpenURL(url);
        }
    }

    /// <summary>
    /// Draws texdown while this rect is pressed, otherwise texup. It returns the click only when no
    /// popup is open.
    /// </summary>
    private bool Button(int recidx, int texup, int texdown) {
        GUI.DrawTexture(rect[recidx], tex[dow == recidx?texdown:texup]);
        return !Popup.open && GUI.Button(rect[recidx],string.Empty, Const.no_style);
    }

    private void DrawTex(int recidx, int texidx) {
        GUI.DrawTexture(rect[recidx], tex[texidx]);
    }

    private bool alt;
    private Material mat;
    /// <summary>
    /// dow is the rect index under the held pointer and sel is where the press began; -1 means
    /// none.
    /// </summary>
    private static int dow = -1;
    private static int sel = -1;
    /// <summary>
    /// The rect indices CheckButtons hit-tests, in order, with the first match winning.
    /// </summary>
    private static int[] buttons = new int[]{
        REC.HOM, REC.STA, REC.ANI, REC.QUO, REC.EFX, REC.RUS
    };
}
