using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

/// <summary>
/// Expected on the Effects Camera object, which SkipStatic and MoveOnStatic look up by name.
/// </summary>
public class Main : MonoBehaviour
{
    //componentization of data
    private class REC {
        /// <summary>
        /// Index constants into the static rect array built in Start; several entries begin as
        /// copies of others and are then shifted, such as COL from COI and MUD from MUL.
        /// </summary>
        public const int IMG = 0; public const int TOP = 1; public const int HOM = 2; public const int COI = 3, HIN = 4, BOM = 5, ANS = 6;
        public const int EYE = 7; public const int FRM = 8; public const int RVL = 9; public const int CAT = 10; public const int MUL = 11, MUD = 12;
        public const int WIN = 13; public const int MES = 14, CNT = 15, WMU = 16, BCK = 17, ANA = 18, QUA = 19, SWI = 21, CAL = 22, CNN = 23, BUY = 24,
        COL = 25, CAM = 26, CAN = 27, SHA = 28;
        /// <summary>
        /// FOR is the first of three consecutive texture-coordinate rects, read as rect[REC.FOR +
        /// SaveData.multi - 1] for multipliers 1 to 3, so the next free index is 32.
        /// </summary>
        public const int FOR = 29;
        public const int INT = 32; public const int QUO = 33, BNU = 34, BND = 35, TIM = 36, ALH = 37, ALB = 38, COT = 39;
        /// <summary>
        /// First of 14 tile slots, 40 to 53, one per bank letter, which is why rect is allocated
        /// with 54 entries; tile i of letters lives at rect[REC.Q00 + i].
        /// </summary>
        public const int Q00 = 40;
    };
    /// <summary>
    /// Indices into midp, the cached text midpoints; Q00 at 11 plus the 14 tile midpoints gives the
    /// 25 entries midp is allocated with.
    /// </summary>
    private class MID { public const int CAT = 0; public const int COI = 1, HIN = 2, BOM = 3, WIN = 4, CNT = 5, MES = 6, EYE = 7, CRD = 8, COL = 9, COT = 10; public const int Q00 = 11; };
    /// <summary>
    /// Indices into the public style array; FHI and FBO take the place of HIN and BOM while a free
    /// hint or a free bomb is available.
    /// </summary>
    private class STY { public const int HOM = 0; public const int COI = 1, HIN = 2, BOM = 3, ANS = 4, HND = 5, CNT = 6; public const int ERR = 7; public const int SHA = 8; public const int FHI = 9, FBO = 10, COL = 11; };
    /// <summary>
    /// Indices into the tex array. MUL is the base of five slots, 2 to 6, chosen as TEX.MUL + (4 -
    /// step), so step 0 draws slot 6 and step 4 draws slot 2; _X2 is the base of three slots, 15 to
    /// 17, one per multiplier 1 to 3.
    /// </summary>
    private class TEX { public const int EYE = 0; public const int FRM = 1; public const int MUL = 2; public const int RVL = 7, RVLD = 8, COI = 9, BOMG = 10, QUES = 11, QUES_DOWN = 12, DOU = 13,
        BUY = 14, _X2 = 15,
        OFF = 18, SH2 = 19, DOW = 20;
    };
    /// <summary>
    /// One tile of the 14-letter bank. filler marks a random letter not taken from the answer; the
    /// constructor defaults it to true, so answer letters pass false. hint marks a tile placed by
    /// Hint, which the answer row refuses to give back, and trash marks a filler hidden by Bomb.
    /// </summary>
    private class Letter {
        public char c;
        public bool filler, hint, trash;
        public int used = -1; //-1 means unused, an int means used and set to that index value in guess
        public Letter(char c, bool filler = true) { this.c = c; this.filler = filler; }
    };
    /// <summary>
    /// Return type of every_x: the seconds to wait before the next call, or float.MinValue to end
    /// the EveryX loop.
    /// </summary>
    private delegate float Func();
    /// <summary>
    /// Type of conf, run on each of the first three reveals, and of fin, run on the fourth reveal
    /// or on success; each effect's Start_ method assigns both.
    /// </summary>
    private delegate void Func_Void();

    /// <summary>
    /// Loaded in Start and given to every piece plane that GetMatSetPlane clones.
    /// </summary>
    private Texture2D challenge_tex;
    /// <summary>
    /// Optional per-challenge tuning values; each effect reads only its own keys and falls back to
    /// a default when parms is null or lacks the key.
    /// </summary>
    private Dictionary<string, float> parms;
    /// <summary>
    /// Grid size of the spritemap and scatter effects: 10 by 10 gives 100 pieces.
    /// </summary>
    private const int ROWS = 10;
    private const int COLS = 10;
    public Material credmask;
    public GameObject plane;
    /// <summary>
    /// Set only by the spritemap and scatter setups; while it is null, Start never launches the
    /// EveryX coroutine.
    /// </summary>
    private Func every_x;
    private Func_Void conf, fin;

    /// <summary>
    /// The active effect id from Challenge.current.fx, compared against the FX constants in Start,
    /// in success and in Reveal.
    /// </summary>
    public static int ID;
    /// <summary>
    /// Last delay returned by every_x, kept so that EveryX can test it for float.MinValue.
    /// </summary>
    private float result;
    //effects
    private Fisheye fisheye;
    private VortexEffect vortex;
    private TwirlEffect twirl;
    private ContrastEnhance contrast;
    /// <summary>
    /// curr_idx counts the pieces already sent home and starts at -1 for the spritemap; swap_idx is
    /// the piece that Swap_Spritemap exchanges with curr_idx; array_size is the piece or stripe
    /// count.
    /// </summary>
    private int curr_idx, swap_idx, array_size;
    /// <summary>
    /// random_frames[i] is the grid slot that piece i currently occupies. It starts as a shuffled 0
    /// to 99 and stays a permutation because every move swaps two entries.
    /// </summary>
    private int[] random_frames;
    private GameObject[] planes;
    /// <summary>
    /// Home position of each grid slot, indexed by slot number.
    /// </summary>
    private Vector3[] proper_positions;
    //commonly referenced values
    [HideInInspector]
    public Vector3 common_v3;
    [HideInInspector]
    public Vector2 common_v2, common_v2b;
    /// <summary>
    /// common_f to common_f5 drive the win screen: dim alpha, image drop, message alpha, coins
    /// appearing and coins flying. common_f6 fades to dark before the next level loads, and
    /// common_f7 holds the wiggle strength.
    /// </summary>
    [HideInInspector]
    public float common_f, common_f2, common_f3, common_f4, common_f5, common_f6, common_f7;
    //score multiplier slider
    [HideInInspector]
    public float pcred;

    /// <summary>
    /// The answer with every '+' removed; spaces separate the words, and each letter gets one
    /// answer tile.
    /// </summary>
    private string entry;
    /// <summary>
    /// Holds exactly 14 tiles once Start finishes, matching the 14 tile slots in rect and midp.
    /// </summary>
    private Letter[] letters;
    /// <summary>
    /// Answer positions filled by hints, drawn with the HND style.
    /// </summary>
    private List<int> hints_used;
    /// <summary>
    /// Pointer position in GUI coordinates, with y measured from the top of the screen.
    /// </summary>
    private Vector2 mouse;
    /// <summary>
    /// Touch-tracking flags set in Update. chkques and chkansw record where the press began, in the
    /// bank area QUA or the answer area SWI. inques and inansw say whether the pointer is still
    /// inside that area. All four reset on release.
    /// </summary>
    private bool inansw, chkansw, inques, chkques;
    /// <summary>
    /// tit_cap is the upper-case entry with its spaces, which OnGUI walks to lay out the tiles.
    /// compare is the same text without spaces, so an index into compare, guess or Letter.used
    /// counts letters only.
    /// </summary>
    private string tit_cap;
    /// <summary>
    /// Letters placed so far, one per answer position, with ' ' marking a gap; it can be shorter
    /// than compare while the trailing positions are still empty.
    /// </summary>
    private string _guess;
    private string compare;
    private int entry_idx;
    /// <summary>
    /// Number of answer positions filled, by the player or by hints; reaching compare.Length
    /// triggers the full-answer check.
    /// </summary>
    private int letters_in;
    /// <summary>
    /// Filler tiles still in the bank. It starts at 14 minus the answer length and drops to 0 once
    /// Bomb runs, which turns the bomb button into a greyed picture.
    /// </summary>
    private int trash_left;

    /// <summary>
    /// Width divided by height of the challenge image; Start uses it for the image rect and the
    /// camera aspect.
    /// </summary>
    private const float IMAGE_HEIGHT_RATIO = 1.6472392f;
    /// <summary>
    /// Camera output, drawn into the image rect at the end of OnGUI, over everything else.
    /// </summary>
    public RenderTexture rt;
    //list with all the gui styles (too many for defined initialization)
    public GUIStyle[] style;
    //list with all the textures
    public Texture2D[] tex;
    /// <summary>
    /// Static, so the layout outlives scene reloads. Start fills it only while it is null, so the
    /// screen size comes from the first round. The answer-dependent ANS, ANA and SWI entries are
    /// rebuilt every round.
    /// </summary>
    private static Rect[] rect;
    //special values relative to the rects
    private static Vector2[] midp;
    //the correct relative font size to the screen
    private static Vector2 first_word_ratio;
    /// <summary>
    /// Screen width and usable height; h leaves out Const.banneroffset.
    /// </summary>
    private static float w, h;
    //readable version of level
    private string readable_level;
    //amount of characters the entry is
    private int answer_length;
    /// <summary>
    /// break_idx is the character index in entry of the space where the answer wraps to a second
    /// line. second_line_offset corrects the recentring of that line. oldmulti is the multiplier in
    /// force when the multiplier offer was chosen.
    /// </summary>
    private int
		break_idx,
		word_count,
		second_line_offset,
		oldmulti;
    /// <summary>
    /// Which win-screen callout to show; success picks at most one, in the order sale, animals,
    /// logos, multiplier offer.
    /// </summary>
    private bool
		doublerad,
		salecallout,
		animalscallout,
		logoscallout;
    /// <summary>
    /// The answer split on spaces, used for the layout and for the per-word error check.
    /// </summary>
    private string[] words;

	/// <summary>
	/// Progress gap between neighbouring coins in the win animation: each coin starts its flight
	/// 0.2 later than the coin after it.
	/// </summary>
	public const float COIN_SPACING = 0.2f;
	private bool _success;
    /// <summary>
    /// Set by NextChallenge so the coins are credited once: it disables the continue button and
    /// stops adding coins_animated to the counter.
    /// </summary>
    private bool cashed;
    private Texture2D win_tex;
	/// <summary>
	/// coins_earned is the base award for the step count. coins_animated sums the coins already
	/// landed on the counter, multiplier included. win_message_longest_word is the longest line in
	/// characters and picks the message font scale.
	/// </summary>
	private int coins_earned,
		coins_animated,
		win_message_longest_word;
	private string win_message;
    /// <summary>
    /// Set before success when the level is skipped; success then stores step 5 and shows a skip
    /// picture in place of a win picture and coins.
    /// </summary>
    private bool skip;
    /// <summary>
    /// Reveals applied in this scene, including those replayed from the save; the fourth one
    /// finishes the effect.
    /// </summary>
    private int rvlcount;
    /// <summary>
    /// Free hint and bomb flags from the challenge lists; using the free hint clears freehint.
    /// </summary>
    private bool freehint;
    private bool freebomb;
    private readonly Color32 blue_bar = new Color32(29, 171, 228, 255);
    /// <summary>
    /// Button tracking as rect indices, with -1 for none. btn_sel is the button a press began on,
    /// btn_down is the button drawn pressed, and btn_over is the bank tile under the pointer.
    /// </summary>
    private int btn_down = -1;
    private int btn_sel = -1;
    private int btn_over = -1;
    /// <summary>
    /// Index in guess of its first space, or guess.Length when there is none. The guess setter
    /// keeps it current, and OnGUI previews the hovered tile at this position.
    /// </summary>
    private int first_gap = -1;
    /// <summary>
    /// Answer tiles with an index below this value are drawn in the error style; -1 marks none and
    /// compare.Length marks all.
    /// </summary>
    private int has_error = -1;

    /// <summary>
    /// Category names that select the animals or the logos callout on the win screen.
    /// </summary>
    private static string[] animals = { "Bird", "Birds", "Animal", "Animals", "Insect", "Insects", "Bug" };
    private static string[] logos = { "Company", "Car Company", "Social Network", "Retail", "Bank", "Organization" };
    /// <summary>
    /// Rounds won in a row without any reveal; static, so it outlives scene loads.
    /// </summary>
    private static int run = 0;
    /// <summary>
    /// Rects that Update tests for a button press; winbuttons is the set handed to
    /// Popup.CheckButtons on the win screen.
    /// </summary>
    private static int[] buttons = { REC.FRM, REC.HIN, REC.BOM, REC.COI, REC.CAL };
    private static int[] winbuttons = { REC.COI, REC.CNT, REC.BUY };
    /// <summary>
    /// Keeps the rating popup to one showing per application run.
    /// </summary>
    private static bool mentioned = false;

    /// <summary>
    /// Every assignment recomputes first_gap; for example "AB D" gives 2 and "ABC" gives 3.
    /// </summary>
    private string guess {
        get {
            return _guess;
        }
        set {
            _guess = value;
            first_gap = _guess.IndexOf(' ');
            if (first_gap == -1) {
                first_gap = _guess.Length;
            }
        }
    }

    /// <summary>
    /// Setting true ends the round: it finishes the effect, builds the win text and schedules the
    /// win-screen tweens. Setting false only clears the flag. Update and OnGUI read the getter
    /// every frame.
    /// </summary>
    public bool success {
        get {
            return _success;
        }
        set {
            if (value) {
                // The spritemap and scatter tweens are left alive; every other tween is killed
                // before fin starts its own.
                if (Challenge.current.fx != FX.SPRITEMAP && Challenge.current.fx != FX.SCATTER) {
                    HOTween.Kill();
                }
                // fin has to be set already, so an effect setup in Start must have run.
                fin();
                _success = true;
                // Skip assigns skip before success, so this branch sees it; step 5 also makes
                // coins_earned use the entry at index 5 of COINS_PER_MULTI.
                if (skip) {
                    SaveData.current.step = 5;
                }
                Challenge challenge = Challenge.current;
                // The detailed text is used when present, otherwise the answer; it is upper-cased
                // and then broken onto at most two lines.
                win_message = (Ext.IsEmpty(challenge.detailed) ? challenge.answer : challenge.detailed).ToUpper();
                string[] split = win_message.Split(' ');
                // A message that already holds a line break is measured by its first two lines.
                if (win_message.Contains('\n')) {
                    string[] lines = win_message.Split('\n');
                    win_message_longest_word = Mathf.Max(lines[0].Length, lines[1].Length);
                }
                else {
                    // Other word counts leave the text unchanged, and win_message_longest_word
                    // keeps its previous value.
                    switch (split.Length) {
                        case 1:
                            win_message_longest_word = win_message.Length;
                            break;
                        // Two words stay on one line up to 10 characters: "POLAR BEAR" is 10, so
                        // it stays with a longest line of 10, while a longer pair goes onto two
                        // lines and is measured by its longer word.
                        case 2:
                            if (win_message.Length > 10) {
                                win_message = win_message.Replace(' ', '\n');
                                win_message_longest_word = Mathf.Max(split[0].Length, split[1].Length);
                            }
                            else {
                                win_message_longest_word = win_message.Length;
                            }
                            break;
                        case 3:
                            // The shorter end word gets the middle word as company, so the two
                            // lines come out closer in length. "ELEPHANT IN ROOM" becomes
                            // "ELEPHANT" and then "IN ROOM", whose longest line is 8.
                            if (split[0].Length > split[2].Length) {
                                win_message = split[0] + "\n" + split[1] + " " + split[2];
                                win_message_longest_word = Mathf.Max(split[0].Length, split[1].Length + 1 + split[2].Length);
                            }
                            else {
                                win_message = split[0] + " " + split[1] + "\n" + split[2];
                                win_message_longest_word = Mathf.Max(split[0].Length + 1 + split[1].Length, split[2].Length);
                            }
                            break;
                        // Four words are split two and two. "TIP OF THE ICEBERG" becomes "TIP OF"
                        // and "THE ICEBERG", and the longest line is 1 + max(3 + 2, 3 + 7) = 11,
                        // the 1 counting the space.
                        case 4:
                            win_message = split[0] + " " + split[1] + "\n" + split[2] + " " + split[3];
                            win_message_longest_word = 1 + Mathf.Max(split[0].Length + split[1].Length, split[2].Length + split[3].Length);
                            break;
                    }
                }
                // The award depends on how many reveals were used.
                coins_earned = Const.COINS_PER_MULTI[SaveData.current.step];
                if (skip) {
                    // Random.Range with int bounds excludes the upper one, so this picks 0 to 7.
                    // The win picture below picks 0 to 22, zero-padded to two digits, as in
                    // Win_07.
                    win_tex = Resources.Load("Skip/Skip_0" + Random.Range(0, 8).ToString()) as Texture2D;
                }
                else {
                    int win_idx = Random.Range(0, 23);
                    win_tex = Resources.Load("Win/Win_" + (win_idx < 10 ? "0" : string.Empty) + win_idx.ToString()) as Texture2D;
                }
                // The win animation reuses the scratch fields, so they are zeroed first and the
                // effect values they held are lost.
                common_f = common_f2 = common_f3 = common_f4 = common_f5 = 0f;
                common_v2 = Vector2.zero;
                common_v3 = Vector3.zero;
                // Timeline: the dim overlay over 0.5 s, the image drop from 1.5 s, the win picture
                // popping in from 1.75 s, the message and pcred from 2 s, then the coins from 2.25
                // s and finally the buttons.
                HOTween.To(this, 0.5f, new TweenParms().Prop("common_f", 1f));
                HOTween.To(this, 0.5f, new TweenParms().Prop("common_f2", 1f).Delay(1.5f));
                HOTween.To(this, 1f, new TweenParms().Prop("common_v2", Vector2.one).Ease(EaseType.EaseOutElastic).Delay(1.75f));
                HOTween.To(this, 0.75f, new TweenParms().Prop("common_f3", 1f).Delay(2f));
                HOTween.To(this, 0.75f, new TweenParms().Prop("pcred", 1f).Delay(2f).Ease(EaseType.EaseOutElastic));
                if (skip) {
                    HOTween.To(this, 0.75f, new TweenParms().Prop("common_v3", Vector3.one).Ease(EaseType.EaseOutElastic).Delay(2.5f));
                }
                else {
                    // Coin timings scale with coins_earned. With 20 coins at step 0, coins appear
                    // over 1 s from 2.25 s, fly from 3.25 s for 1.75 s, and the buttons pop in at
                    // 5 s.
                    HOTween.To(this, coins_earned / 20f, new TweenParms().Prop("common_f4", 1f).Ease(EaseType.EaseInSine).Delay(2.25f));
                    HOTween.To(this, 0.75f + coins_earned / 20f, new TweenParms().Prop("common_f5", 1f).Ease(EaseType.EaseInSine).Delay(2.25f + SaveData.current.step * 0.09f + coins_earned / 20f));
                    HOTween.To(this, 0.75f, new TweenParms().Prop("common_v3", Vector3.one).Ease(EaseType.EaseOutElastic).Delay(3f + SaveData.current.step * 0.09f + coins_earned / 20f + coins_earned / 20f));
                }
                // Counts consecutive wins with no reveal; any reveal resets it, and Start reads it
                // for the rating prompt.
                if (SaveData.current.step == 0) {
                    run++;
                }
                else {
                    run = 0;
                }
                // Callouts appear only under a one-line message. The sale offer takes every fourth
                // level while Store.offer is below 2. Failing that come the category callouts, and
                // then the multiplier offer, for a full 20-coin win below multiplier 4.
                if (!win_message.Contains('\n')) {
                    salecallout = Store.offer < 2 && SaveData.current.level % 4 == 0;
                    if (!salecallout) {
                        animalscallout = animals.Contains(Challenge.current.category);
                        logoscallout = !animalscallout && logos.Contains(Challenge.current.category);
                        if (!animalscallout && !logoscallout) {
                            doublerad = coins_earned == 20 && SaveData.multi < 4;
                            if (doublerad) {
                                // Remembered so that OnGUI hides the offer once a purchase changes
                                // the multiplier.
                                oldmulti = SaveData.multi;
                            }
                        }
                    }
                }
            }
            else {
                _success = false;
            }
        }
    }

    /// <summary>
    /// Sets up the round in this order: free items, screen size, effect, letter bank, layout,
    /// answer tile size. The bank and its hints are restored before the reveals are replayed, and
    /// those need the effect callbacks set just above. A restored win therefore only flips success
    /// here and is drawn later.
    /// </summary>
    void Start() {
        // When AB.stream is "D", free hints and bombs are limited to levels 0 to 30; otherwise
        // only the challenge lists decide.
        if (AB.stream.Equals("D")) {
            freehint = SaveData.current.level > 30 ? false : Challenge.freehint.Contains(SaveData.current.level);
            freebomb = SaveData.current.level > 30 ? false : Challenge.freebomb.Contains(SaveData.current.level);
        }
        else {
            freehint = Challenge.freehint.Contains(SaveData.current.level);
            freebomb = Challenge.freebomb.Contains(SaveData.current.level);
        }
        // The rating popup appears at most once per run: after three straight no-reveal wins past
        // level 10 in regular mode, and only if the player has not rated.
        if (run>=3 && !SaveData.rated && !mentioned && SaveData.current.level > 10 && SaveData.mode == MODE.REGULAR) {
            mentioned = true;
            Popup.Open(Popup.RATE);
        }
        w = Screen.width;
        h = Screen.height - Const.banneroffset;
        ID = Challenge.current.fx;
        parms = Challenge.current.parms;
        string filename = Challenge.current.filename;
        string answer = Challenge.current.answer;
        // Every '+' is removed from the answer before any use below.
        entry = answer.Replace("+",string.Empty);
        plane.GetComponent<Renderer>().material.mainTextureScale = Vector2.one;
        // The image path starts with a prefix picked by SaveData.mode.
        plane.GetComponent<Renderer>().material.mainTexture = challenge_tex = Resources.Load(MODE.prefix[SaveData.mode] + filename) as Texture2D;
        // Each Start_ method sets conf and fin, and the spritemap and scatter ones also set
        // every_x; an id outside these cases leaves all three null.
        switch (ID) {
            case FX.FISHEYE:
                Start_FishEye(); break;
            case FX.VORTEX:
                Start_Vortex(); break;
            case FX.CONTRAST:
                Start_Contrast(); break;
            case FX.SPRITEMAP:
                Start_Spritemap(); break;
			case FX.SCATTER:
				Start_Scatter(); break;
            case FX.CLOSEUP:
                Start_Closeup(); break;
            case FX.STRIPES:
                Start_Stripes(); break;
            case FX.MAGNIFY:
                Start_Magnify(); break;
			case FX.WIGGLE:
				Start_Wiggle(); break;
            case FX.TWIRL:
                Start_Twirl(); break;
        }
        // Only effects that set every_x get the repeating coroutine.
        if (every_x != null) {
            StartEveryX();
        }
        mouse = Vector2.zero;
        answer_length = entry.Length;
        guess = string.Empty;
        letters_in = 0;
        tit_cap = entry.ToUpper();
        compare = tit_cap.Replace(" ", string.Empty);
        hints_used = new List<int>();
        // Fixed bank of 14 tiles; the answer without spaces has to fit in it.
        letters = new Letter[14];

        int i = 0;
        // An empty saved bank means a fresh level. The answer letters go in first, random letters
        // A to Z fill the rest, and the whole set is shuffled. The letters and the filler indices
        // are then saved, so a reload rebuilds the same bank.
        if (SaveData.current.bank.Equals(string.Empty)) {
            foreach (char c in compare) {
                letters[i++] = new Letter(c, false);
            }
            // Example: a 9-letter answer leaves 14 - 9 = 5 filler tiles.
            trash_left = letters.Length - compare.Length;
            if (i < letters.Length) {
                while (i < letters.Length) { letters[i++] = new Letter((char)(Random.Range(0, 26) + 65), true); }
            }
            // A filler letter can equal an answer letter; only the filler flag, saved by index,
            // tells them apart for Hint and Bomb.
            letters = new List<Letter>(Ext.Shuffle(letters)).ToArray();
            string bank = string.Empty;
            foreach (Letter l in letters) {
                bank += l.c;
            }
            List<int> filler = new List<int>();
            for (int j = 0; j < letters.Length; j++) {
                if (letters[j].filler) {
                    filler.Add(j);
                }
            }
            SaveData.current.SetBank(bank, filler);
        }
        else {
            // Restoring: every saved letter is rebuilt as a non-filler, and the saved indices then
            // mark the fillers.
            foreach (char c in SaveData.current.bank) {
                letters[i++] = new Letter(c, false);
            }
            foreach (int f in SaveData.current.filler) {
                letters[f].filler = true;
            }
            trash_left = letters.Length - compare.Length;
            // After a bomb all fillers were trashed, so they come back hidden and the bomb stays
            // disabled.
            if (SaveData.current.trashed) {
                trash_left = 0;
                foreach (int f in SaveData.current.filler) {
                    letters[f].trash = true;
                }
            }
            // A free hint already spent on this level is not offered again.
            if (freehint && SaveData.current.hiIds.Count > 0) {
                freehint = false;
            }
            // Replays each saved hint. hints[x] is the tile index and hiIds[x] the answer
            // position; guess is padded with spaces up to that position, or the character already
            // there is replaced.
            for (int x = 0; x < SaveData.current.hiIds.Count; x++) {
                int k = SaveData.current.hints[x];
                int pos = SaveData.current.hiIds[x];
                letters_in++;
                letters[k].hint = true;
                letters[k].used = pos;
                char c = letters[k].c;
                hints_used.Add(pos);
                if (pos >= guess.Length) {
                    for (int j = guess.Length; j < pos; j++) {
                        guess += ' ';
                    }
                    guess += c;
                }
                else {
                    guess = guess.Substring(0, pos) + c + guess.Substring(pos + 1);
                }
            }
            // Replays the reveals without counting them again. A skipped level is stored with step
            // 5: four calls bring rvlcount to 4 and run fin, and the fifth reaches Skip(false),
            // which marks the win without spending a skip.
            for (int x = 0; x < SaveData.current.step; x++) {
                Reveal(false);
            }
            // A level whose hints already spell the whole answer opens as won.
            if (compare.Equals(guess)) {
                success = true;
            }
        }
        Rect cs;
        float coH, coW, imgH;
        //group all absolute rectangle drawings
        readable_level = (SaveData.current.level + 1).ToString();
        // The fixed layout is built once per run. Ratios such as 3.3695652 and 2.516129 are
        // width-to-height multipliers applied to a chosen height.
        if (rect == null) {
            //number of total rects
            rect = new Rect[54];
            midp = new Vector2[25];
            imgH = w * 0.84f / IMAGE_HEIGHT_RATIO;
            rect[REC.IMG] = new Rect(w * 0.08f, h * 0.105f, w * 0.84f, imgH);

            rect[REC.TOP] = cs = new Rect(0f, 0f, w, h * 0.08f);
            rect[REC.HOM] = new Rect(cs.width * 0.02f, cs.height * 0.1f, cs.height * 0.8f * 2.516129f, cs.height * 0.8f);
            coH = cs.height * 0.6f;
            coW = coH * 3.3695652f;
            rect[REC.COI] = cs = new Rect(w * 0.98f - coW, cs.height * 0.2f, coW, coH);
            midp[MID.COI] = Fonts.GetMidpoint(ref cs);
            //bottom coin is smaller
            coH = h * 0.048f;
            coW = coH * 3.3695652f;
            // The coin counter is rebuilt at a smaller size from the screen height, replacing the
            // one derived from the top bar just above.
            rect[REC.COL] = rect[REC.COI] = new Rect(w * 0.98f - coW, h * 0.016f, coW, coH);
            midp[MID.COI] = Fonts.GetMidpoint(ref rect[REC.COI]);
            // COL grows leftward only: x moves left by 0.24107 of the width and the width grows by
            // 1.24107, so the right edge stays where it was.
            rect[REC.COL].x -= rect[REC.COL].width * 0.24107143f;
            rect[REC.COL].width *= 1.2410715f;
            midp[MID.COL] = Fonts.GetMidpoint(ref rect[REC.COL]);
            // COT covers the right part of the counter, from 47.5% of its width, and is 60% as
            // wide.
            rect[REC.COT] = rect[REC.COI];
            rect[REC.COT].x += rect[REC.COT].width * 0.475f;
            rect[REC.COT].width *= 0.6f;
            midp[MID.COT] = Fonts.GetMidpoint(ref rect[REC.COT]);
            // The image takes 84% of the width unless that makes it taller than 36% of h; then the
            // height is capped and the width shrunk to keep the ratio. Example: w 720 and h 1000
            // give 604.8 by 367.2, capped to 360 high and about 593 wide.
            coW = w * 0.84f;
            imgH = coW / IMAGE_HEIGHT_RATIO;
            if (imgH > h * 0.36f) {
                imgH = h * 0.36f;
                coW = imgH * IMAGE_HEIGHT_RATIO;
            }
            rect[REC.IMG] = new Rect((w - coW) * 0.5f, h * 0.105f, coW, imgH);

            coW *= 1.05f;
            imgH *= 1.05f;
            imgH *= 1.2272967f; //ratio of square plus thin menu bottom to the image with
			rect[REC.FRM] = new Rect((w - coW) * 0.5f, h * 0.09f, coW, imgH);

			coH = h * 0.0575f;
			float rowW = coH * 8.44403f;
			// All the buttons start at the left of a row 8.44403 heights wide. That is three
			// buttons of 2.7238805 heights plus two 5% gaps, or 3.1 button widths, centred under
			// the frame.
			rect[REC.ALB] = rect[REC.ALH] = rect[REC.SHA] = rect[REC.BOM] = rect[REC.HIN] = new Rect((w - rowW) * 0.5f, rect[REC.FRM].y + rect[REC.FRM].height * 1.025f, coH * 2.7238805f, coH);
            rect[REC.BOM].x += rect[REC.HIN].width * 1.05f;
            rect[REC.SHA].x += rect[REC.HIN].width * 2.1f;
			// From level 120 a two-button row is used. ALB at 0.45 widths and ALH at 1.55 widths
			// span 0.45 to 2.65, centred on 1.55, the middle of the three-button row.
			rect[REC.ALB].x += rect[REC.HIN].width * 0.45f;
			rect[REC.ALH].x += rect[REC.HIN].width * 1.55f;
            coH = rect[REC.TOP].height;
            coW = coH * 1.825f;
            rect[REC.EYE] = new Rect((w - coW) * 0.5f, 0f, coW, coH);
            midp[MID.EYE] = Fonts.GetMidpoint(ref rect[REC.EYE]);
            coW = rect[REC.FRM].x + rect[REC.FRM].width * 0.98f - w * 0.64f;
            coH = coW / 3.0333333f;
            // The reveal button sits under the image, from 64% of the width to 98% of the frame's
            // right edge, and its height follows from that width.
            rect[REC.RVL] = new Rect(w * 0.64f, rect[REC.IMG].y + rect[REC.IMG].height + rect[REC.FRM].height * 0.02f, coW, coH);
            rect[REC.CAT] = cs = new Rect(w * 0.1f, rect[REC.RVL].y, coW * 1.75f, coH);
            midp[MID.CAT] = Fonts.GetMidpoint(ref cs);
            // MUL shares the reveal button's rect shifted right; MUD is the same rect shifted down
            // and is used while the reveal button is pressed.
            rect[REC.MUL] = rect[REC.RVL];
            rect[REC.MUL].x += w * 0.045f;
            rect[REC.MUD] = rect[REC.MUL];
            rect[REC.MUD].y += h * 0.005f;
            //winner stuff
            rect[REC.BCK] = new Rect((w - Screen.height) * 0.5f, 0f, Screen.height, Screen.height);
            coW = w * 0.6f;
            coH = coW * 0.5f;
            rect[REC.WIN] = cs = new Rect(w * 0.2f, h * 0.05f, coW, coH);
            midp[MID.WIN] = Fonts.GetMidpoint(ref cs);
            // Three screen widths wide, starting at -w, so its midpoint is the screen centre at
            // 0.5w and long text has room either side.
            rect[REC.MES] = cs = new Rect(-w, rect[REC.IMG].y + rect[REC.IMG].height + h * 0.05f, w * 3f, h * 0.35f);
            midp[MID.MES] = Fonts.GetMidpoint(ref cs);
            coW = w * 0.35f;
            // CNN keeps the continue button centred, at 0.325w for a 0.35w width; CNT is moved to
            // the right edge for when a callout fills the left.
            rect[REC.CNT] = cs = new Rect(w * 0.325f, h * 0.8f, coW, coW * 0.42913386f);
            midp[MID.CNT] = new Vector2(w * 0.5f, h * 0.9f);
            rect[REC.CNT].y = h * 0.98f - rect[REC.CNT].height;
            rect[REC.CNN] = rect[REC.CNT];
            rect[REC.CNT].x = w * 0.975f - rect[REC.CNT].width;
            //double rad
            coW = rect[REC.CNT].width * 0.8f;
            coH = coW * 0.41902313f;
            rect[REC.BUY] = new Rect(w * 0.3f, h - coH * 1.4f, coW, coH);
            //callout
            coW = w * 0.575f;
            coH = coW * 0.5340254f;
            rect[REC.CAL] = new Rect(w * 0.025f, h - coH * 1.1f, coW, coH);
            //animals/logos
            rect[REC.CAN] = new Rect(w * 0.45f, h - coH * 1.025f, cs.width * 0.21453287f, cs.width * 0.1384083f);
            rect[REC.CAM] = new Rect(w * 0.15f, h - coH * 0.8f, cs.width * 0.3200692f, cs.width * 0.21107267f);
            //sales offer spinny tex
            rect[REC.TIM] = rect[REC.BUY];
            rect[REC.TIM].x += rect[REC.TIM].width * 0.2f;
            rect[REC.TIM].width *= 0.8f;
            rect[REC.TIM].y -= rect[REC.TIM].height * 0.8f;
            // FOR, INT, QUO, BNU and BND are texture-coordinate rects in the 0 to 1 range for
            // DrawTextureWithTexCoords, each picking one region of a shared texture. The y values
            // 0 and 0.5 pick the two halves, used for the button's normal and pressed looks.
            rect[REC.FOR] = new Rect(0.87890625f, 0f, 0.12109375f, 0.078125f);
            rect[REC.FOR + 1] = new Rect(0.87890625f, 0.1f, 0.12109375f, 0.078125f);
            rect[REC.FOR + 2] = new Rect(0.87890625f, 0.2f, 0.12109375f, 0.078125f);
			//offers
			rect[REC.INT] = new Rect(0f, 0.5f, 0.85058594f, 0.45410156f);
            rect[REC.QUO] = new Rect(0f, 0f, 0.85058594f, 0.45410156f);
			rect[REC.BNU] = new Rect(0f, 0f, 1f, 0.4939394f);
			rect[REC.BND] = new Rect(0f, 0.5f, 1f, 0.4939394f);
			coW = w * 0.12f;
            rect[REC.WMU] = new Rect(w * 0.85f, h * 0.75f, coW, coW * 0.5208333f);
			coH = h * 0.0825f;
			// Tile height is 8.25% of h, trimmed by 5% when seven tiles side by side would be
			// wider than the screen.
			if (coH * 7f > w) {
				coH *= 0.95f;
			}
			rect[REC.QUA] = new Rect(0f, h * 0.82f, w, h * 0.18f);
			coW = coH * 0.9302326f;
			// Tiles step by their height, so a row of seven spans 6 heights plus one width,
			// centred here.
			rect[REC.Q00] = cs = new Rect((w - coH * 7f + coH - coW) * 0.5f, h * 0.82f, coW, coH);
			midp[MID.Q00] = Fonts.GetMidpoint(ref cs);
            // Tiles 1 to 13 follow; tile 7 starts a second row 1.1 heights lower, which gives two
            // rows of seven.
            for (int j = 1; j < letters.Length; j++) {
                cs.x += cs.height;
                if (j == 7) {
                    cs.x = rect[REC.Q00].x;
                    cs.y += rect[REC.Q00].height * 1.1f;
                }
				rect[REC.Q00 + j] = cs;
				midp[MID.Q00 + j] = Fonts.GetMidpoint(ref cs);
			}
        }
        // Answer layout, rebuilt each round. For three words the break follows the shorter end
        // word, as in the win text. "ELEPHANT IN ROOM" breaks at 8 with second_line_offset 2 and
        // lengthwidth min(10, 6) = 6, while "CAT IN HAT" breaks at 6, after IN, with offset 1.
        words = entry.Split(' ');
        word_count = words.Length;
        int lengthwidth, totallength;
        if (word_count == 3) {
            break_idx = words[0].Length + (words[0].Length <= words[2].Length ? words[1].Length + 1 : 0);
            totallength = words[0].Length == break_idx ? break_idx : words[0].Length + words[1].Length + 1;
            second_line_offset = words[0].Length == break_idx ? 2 : 1;
            lengthwidth = Mathf.Min(words[0].Length + words[1].Length, words[1].Length + words[2].Length);
        }
        else if (word_count == 2) {
            lengthwidth = Mathf.Max(words[0].Length, words[1].Length);
            totallength = words[0].Length;
            second_line_offset = 1;
            break_idx = entry.IndexOf(' ');
        }
        else {
            lengthwidth = totallength = answer_length;
        }
        float tile_top_padding = rect[REC.HIN].y + rect[REC.HIN].height + h * 0.01f;
        float max_tiles_height = h * 0.98f - tile_top_padding - rect[REC.Q00].height * 2.1f;
        // Tile height takes 40% of the free height when the width is over 7, else 50%. It is never
        // more than the screen width divided by the width plus 2, or by 10 for widths up to 9.
        // Example: w 720 and a width of 12 cap the tiles at 720 / 14, about 51.
        coH = max_tiles_height * (lengthwidth > 7 ? 0.4f : 0.5f);
        float max_tiles_width = w / (lengthwidth > 9 ? lengthwidth + 2 : 10);
        if (coH > max_tiles_width) { coH = max_tiles_width; }
        coW = coH * 0.92105263f;
        float full_left = (w - coH * totallength) * 0.5f;
        // One-line answers sit 30% of the way down the free space; two-line ones are centred
        // vertically.
        float word_line_offset = (lengthwidth == answer_length ? max_tiles_height * 0.3f : (max_tiles_height - coH * 2.1f) * 0.5f);
        rect[REC.ANS] = cs = new Rect(full_left, tile_top_padding + word_line_offset, coW, coH);
        rect[REC.ANA] = cs = new Rect(0f, cs.y, w, coH);
        // The touch area covers two rows when the answer has a space.
        if (Ext.In(' ', entry)) {
            rect[REC.ANA].height *= 2.1f;
        }
        // The area where a press counts as starting in the answer: it begins 1.25 tile heights
        // above the first row and is 4.25 heights tall.
        rect[REC.SWI] = new Rect(0f, cs.y - cs.height * 1.25f, w, cs.height * 4.25f);
        // Font scale for the answer tiles, proportional to tile height over 7.75% of h.
        coW = rect[REC.ANS].height / (h * 0.0775f) * Fonts.ratio.x;
        first_word_ratio = new Vector2(coW, coW);
        chkansw = chkques = inansw = inques = false;
        // The camera renders at the image's ratio, so rt fills the image rect without stretching.
        GetComponent<Camera>().aspect = IMAGE_HEIGHT_RATIO;
        // These effects lay their pieces in the XY plane around the origin, so the camera is moved
        // back along z and unrotated to face them.
        if (new int[] { FX.SPRITEMAP, FX.SCATTER, FX.STRIPES }.Contains(ID)) {
            transform.position = new Vector3(0f, 0f, -100f);
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
    }

    //updates
    private void Update() {
        // Escape goes back to the title screen, or closes the store when it is open; it is ignored
        // once the round is won.
        if (!success && Input.GetKeyDown(KeyCode.Escape)) {
            if (!Store.IsOpen()) {
                Application.LoadLevel("Title");
            }
            else {
                Store.Close();
            }
        }
        // A release places the bank tile still under the pointer: the tile fills the first gap in
        // guess, or is appended, and that position is recorded in Letter.used.
        if (Input.GetMouseButtonUp(0)) {
            btn_sel = btn_down = -1;
            chkansw = chkques = inansw = inques = false;
			if (btn_over >= REC.Q00) {
				bool filler = false;
				Letter letter = letters[btn_over - REC.Q00];
				if (letter.used == -1) {
                    // Trashed tiles cannot be placed.
                    if (!letter.trash || !SaveData.current.trashed) {
						for (int i = 0; i < guess.Length; i++) {
							if (guess[i].Equals(' ')) {
								letter.used = i;
								guess = guess.Substring(0, i) + letter.c + (guess.Length > i + 1 ? guess.Substring(i + 1) : string.Empty);
								filler = true;
								break;
							}
						}
						if (!filler) {
							letter.used = guess.Length;
							guess += letter.c;
						}
                        // When every position is filled, the answer is either won or all tiles are
                        // marked wrong. Before that, for multi-word answers, the last complete
                        // word before the first gap is checked. Example: for POLAR BEAR, the guess
                        // "POLER" marks the first 5 tiles, and "POL" marks none.
                        if (++letters_in == compare.Length) {
							if (compare.Equals(guess)) {
								success = true;
							}
							else {
								has_error = compare.Length;
							}
						}
                        else if (word_count >= 2) { //is error whole words first, then at letter level when nearing
							int first_gap = guess.IndexOf(' ');
							if (first_gap == -1) { first_gap = guess.Length; }
							//error, full words check
							string first_comp = compare.Substring(0, words[0].Length);
							if (first_gap < first_comp.Length) {
								has_error = -1;
							}
							else if (word_count == 2) {
								has_error = first_comp.Equals(guess.Substring(0, first_comp.Length)) ? -1 : first_comp.Length;
							}
							else if (word_count == 3) {
								string second_comp = compare.Substring(first_comp.Length, words[1].Length);
								// Only the word just before the first gap is tested: the first
								// word while the gap lies inside the second word, else the second
								// word. A wrong second word marks both of the first two words.
								has_error = first_gap < first_comp.Length + second_comp.Length ? first_comp.Equals(guess.Substring(0, first_comp.Length)) ? -1 : first_comp.Length : second_comp.Equals(guess.Substring(first_comp.Length, second_comp.Length)) ? -1 : first_comp.Length + second_comp.Length;
							}
							else if (word_count == 4) {
								string second_comp = compare.Substring(first_comp.Length, words[1].Length);
								string third_comp = compare.Substring(first_comp.Length + second_comp.Length, words[2].Length);
								// The same rule over three words: the test moves to the third word
								// once the gap is past the first three.
								has_error = first_gap < first_comp.Length + second_comp.Length + third_comp.Length ? (first_gap < first_comp.Length + second_comp.Length ? first_comp.Equals(guess.Substring(0, first_comp.Length)) ? -1 : first_comp.Length : second_comp.Equals(guess.Substring(first_comp.Length, second_comp.Length)) ? -1 : first_comp.Length + second_comp.Length) : third_comp.Equals(guess.Substring(first_comp.Length + second_comp.Length, third_comp.Length)) ? -1 : first_comp.Length + second_comp.Length + third_comp.Length;
							}
						}
					}
				}
			}
            // Cleared after every release, so a tile is placed at most once per press.
            btn_over = -1;
        }
        // While a popup, the store or the share sheet is open, or when there is no touch, no press
        // or drag handling runs.
        if (OverlayExists()) { return; }
        if (Input.touchCount == 0) { return; }
        // Input.mousePosition counts y from the bottom, while GUI rects count from the top.
        mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        bool got_down = Input.GetMouseButtonDown(0);
        if (got_down) {
            // A press in the bank area takes priority over the answer area; during a drag only the
            // area where the press began is tested.
            chkques = inques = rect[REC.QUA].Contains(mouse);
            chkansw = inansw = !chkques && rect[REC.SWI].Contains(mouse);
        }
        else if (chkansw) {
            // Drags test the tile rows (ANA) and not the larger SWI press area.
            inansw = rect[REC.ANA].Contains(mouse);
        }
        else if (chkques) {
            inques = rect[REC.QUA].Contains(mouse);
        }
        //check down after up so buttons and letters dont both trigger
        if (got_down) {
            btn_sel = btn_down = btn_over = -1;
            // Tiles can be picked only while some answer position is still empty.
            if (inques && letters_in < compare.Length) {
				for (int i = REC.Q00; i < REC.Q00 + letters.Length; i++) {
					if (rect[i].Contains(mouse)) {
						btn_over = i;
						break;
					}
				}
			}
            else if (!chkansw) {
				foreach (int i in buttons) {
					if (rect[i].Contains(mouse)) {
						btn_sel = btn_down = i;
						break;
					}
				}
			}
		}
		else {
            // A button press stays selected during the drag and is drawn pressed again when the
            // pointer comes back over it.
            if (!chkques && !chkansw && btn_sel != -1 && btn_down == -1) {
                if (rect[btn_sel].Contains(mouse)) {
					btn_down = btn_sel;
				}
			}
            else if (btn_over != -1) {
                // A hovered tile is dropped when the pointer leaves it or the answer fills, so a
                // release there places nothing.
                if (letters_in >= compare.Length || !rect[btn_over].Contains(mouse)) {
					btn_down = btn_over = -1;
                }
			}
            // Sliding onto another tile moves the hover to that tile.
            if (inques && letters_in < compare.Length) {
                for (int i = REC.Q00; i < REC.Q00 + letters.Length; i++) {
					if (rect[i].Contains(mouse)) {
						btn_over = i;
						break;
					}
				}
			}
		}
    }

    //paint the GUI
    private void OnGUI() {
        // OnGUI runs once per event. Drawing happens on Repaint passes, while the buttons and the
        // removal of answer tiles run on the other passes.
        bool graphical = Event.current.type.Equals(EventType.Repaint);
        // The board keeps drawing after a win until the dim overlay, common_f, is fully opaque.
        if (!success || common_f < 1f) {
            if (graphical) {
                //bg graphic
                GUI.DrawTexture(rect[REC.BCK], Const.bg_tex, ScaleMode.StretchToFill);
                GUI.color = blue_bar;
                GUI.DrawTexture(rect[REC.TOP], Const.px_tex);
                GUI.color = Const.white;
                //graphics
                GUI.DrawTexture(rect[REC.FRM], tex[TEX.FRM]);
                GUI.DrawTexture(rect[REC.RVL], tex[btn_down == REC.FRM ? TEX.RVLD : TEX.RVL], ScaleMode.ScaleToFit);
                // Multiplier art per step: step 0 uses tex slot 6 and step 4 uses slot 2.
                GUI.DrawTexture(rect[btn_down == REC.FRM ? REC.MUD : REC.MUL], tex[TEX.MUL + (4 - SaveData.current.step)], ScaleMode.ScaleToFit);
                Fonts.Draw(ref rect[REC.CAT], ref midp[MID.CAT], Fonts.serif_center, Challenge.current.category);
            }
            // The whole frame is an invisible reveal button.
            if (InGameButton(ref rect[REC.FRM], Const.no_style)) {
                Reveal(true);
            }
            if (OverlayExists()) {
                GUI.DrawTexture(rect[REC.HOM], style[STY.HOM].normal.background);
            }
            else if (InGameButton(ref rect[REC.HOM], style[STY.HOM])) {
                Application.LoadLevel("Title");
            }

            // From level 120 the hint and bomb use the centred two-button rects, and the share
            // button is hidden.
            if (InGameButton(ref rect[SaveData.current.level < 120 ? REC.HIN : REC.ALH], style[freehint ? STY.FHI : STY.HIN])) {
                Hint(0);
            }
            // After a bomb the greyed bomb picture replaces the button.
            if (trash_left == 0) {
                GUI.DrawTexture(rect[SaveData.current.level < 120 ? REC.BOM : REC.ALB], tex[TEX.BOMG]);
            }
            else if (InGameButton(ref rect[SaveData.current.level < 120 ? REC.BOM : REC.ALB], style[freebomb ? STY.FBO : STY.BOM])) {
                Bomb();
            }
            if (SaveData.current.level < 120 && InGameButton(ref rect[REC.SHA], style[STY.SHA])) {
                Sharer.Open();
            }
            if (graphical) {
                GUI.DrawTexture(rect[REC.EYE], tex[TEX.EYE], ScaleMode.ScaleToFit);
                Fonts.Draw(ref rect[REC.EYE], ref midp[MID.EYE], Fonts.serif_center_white, readable_level);
            }
            // Bank tiles are drawn until they are placed or trashed. The hovered tile uses the
            // pressed picture, and its letter is lowered by 6% of the tile height when btn_down
            // holds that tile's rect index.
            for (int i = 0; i < letters.Length; i++) {
                int letter_rect = REC.Q00 + i;
                Letter letter = letters[i];
				if (!letter.trash && letter.used == -1) {
					GUI.DrawTexture(rect[letter_rect], tex[btn_over == letter_rect ? TEX.QUES_DOWN : TEX.QUES]);
				}
				if (graphical && !letter.trash && letter.used == -1) {
                    Rect tmp = rect[letter_rect];
                    if (btn_down == letter_rect) {
                        tmp.y += rect[REC.Q00].height * 0.06f;
                    }
					Fonts.Draw(ref tmp, ref midp[MID.Q00 + i], Fonts.sans, new string(letters[i].c, 1));
				}
			}
            // Walks tit_cap. word_count_only counts letters and indexes guess; word_idx counts
            // every character and is compared with break_idx to start the second line.
            int word_count_only = 0, word_idx = 0;
            Rect rem = rect[REC.ANS]; //mutable Rect copy
            foreach (char c in tit_cap) {
                if (!c.Equals(' ')) {
                    if (!graphical) {
                        // On input passes, touching a placed tile returns it to the bank unless a
                        // hint put it there; dragging along the row clears each tile the pointer
                        // reaches.
                        if (inansw && rem.Contains(mouse)) {
                            foreach (Letter let in letters) {
								if (let.used == word_count_only) {
									if (let.hint) {
                                        break;
                                    }
                                    guess = guess.Substring(0, word_count_only) + " " + (guess.Length > word_count_only + 1 ? guess.Substring(word_count_only + 1) : string.Empty);
									let.used = -1;
									letters_in--;
									has_error = -1;
									break;
								}
							}
							break;
                        }
                    }
                    else {
                        // Style order: the hint style first, then the error style for indices
                        // below has_error, then the plain tile.
                        GUI.Box(rem, string.Empty, style[hints_used.Contains(word_count_only) ? STY.HND : has_error > word_count_only ? STY.ERR : STY.ANS]);
                        if (guess.Length > word_count_only) {
                            GUIUtility.ScaleAroundPivot(first_word_ratio, Fonts.GetMidpoint(ref rem));
                            GUI.Label(Fonts.AdjustRect(ref rem, ref first_word_ratio), new string(guess[word_count_only], 1), Fonts.sans_white);
                            GUI.matrix = Const.identity;
                        }
                        // Shows the hovered bank tile at 20% opacity in the first gap, where a
                        // release would put it.
                        if (first_gap == word_count_only && btn_over >= REC.Q00) {
                            int let = btn_over - REC.Q00;
							if (letters[let].used == -1) {
								if (!SaveData.current.trashed || !letters[let].trash) {
									GUI.color = new Color(1f, 1f, 1f, 0.2f);
									GUIUtility.ScaleAroundPivot(first_word_ratio, Fonts.GetMidpoint(ref rem));
									GUI.Label(Fonts.AdjustRect(ref rem, ref first_word_ratio), new string(letters[let].c, 1), Fonts.sans_white);
									GUI.matrix = Const.identity;
									GUI.color = Const.white;
								}
							}
						}
                    }
                    word_count_only++;
                    rem.x += rem.height;
                }
                else if (word_idx == break_idx) {
                    rem.x = (w - rem.height * (entry.Length - word_count_only - word_count + second_line_offset)) * 0.5f;
                    rem.y += rem.height * 1.1f;
                }
                else {
                    // Every other space leaves a one-tile gap.
                    rem.x += rem.height;
                }
                word_idx++;
            }
        }
        // Win screen: Popup.CheckButtons tracks presses on winbuttons, and once common_v3 starts
        // growing the button block is scaled around the bottom centre.
        if (success) {
            Popup.CheckButtons(ref rect, ref winbuttons, ref btn_sel, ref btn_down);
            if (graphical) {
                GUI.color = new Color(0.22f, 0.22f, 0.22f, common_f);
                GUI.DrawTexture(Const.full_rect, Const.px_tex);
                GUI.color = Const.white;
            }
            if (common_v3.x > 0f) {
                GUIUtility.ScaleAroundPivot(common_v3, midp[MID.CNT]);
                // The multiplier offer hides itself once a purchase moves SaveData.multi away from
                // oldmulti; the purchase called follows the current multiplier, 1 to 3.
                if (doublerad && oldmulti == SaveData.multi) {
                    GUI.DrawTexture(rect[REC.CAL], tex[TEX.DOU]);
                    GUI.DrawTexture(rect[REC.CAM], tex[TEX._X2 + SaveData.multi - 1]);
                    GUI.DrawTextureWithTexCoords(rect[REC.CAN], tex[TEX.OFF], rect[REC.FOR + SaveData.multi - 1]);
                    GUI.DrawTextureWithTexCoords(rect[REC.BUY], tex[TEX.BUY], rect[btn_down == REC.BUY ? REC.BND : REC.BNU]);
                    if (!OverlayExists() && GUI.Button(rect[REC.BUY], string.Empty, Const.no_style)) {
                        switch (SaveData.multi) {
                            case 1:
                                Store.PurchaseDoubler(); break;
                            case 2:
                                Store.PurchaseTripler(); break;
                            case 3:
                                Store.PurchaseQuadrupler(); break;
                        }
                    }
                }
                else if (salecallout) {
                    // Checked again every frame, so the sale callout disappears once the offer
                    // state moves on.
                    if (Store.offer < 2) {
                        GUI.DrawTextureWithTexCoords(rect[REC.CAL], tex[TEX.OFF], rect[REC.INT + Store.offer]);
                        Fonts.Draw(ref rect[REC.TIM], Fonts.serif_center, Store.time_left);
                        GUI.matrix = Const.identity;
                        GUIUtility.ScaleAroundPivot(common_v3, midp[MID.CNT]);
                        GUI.DrawTextureWithTexCoords(rect[REC.BUY], tex[TEX.BUY], rect[btn_down == REC.BUY ? REC.BND : REC.BNU]);
                        if (!OverlayExists() && GUI.Button(rect[REC.BUY], string.Empty, Const.no_style)) {
                            Store.PurchaseOffer();
                        }
                    }
                }
                else if (animalscallout) {
                    GUI.DrawTextureWithTexCoords(rect[REC.CAL], tex[TEX.SH2], rect[REC.INT]);
                    GUI.DrawTextureWithTexCoords(rect[REC.BUY], tex[TEX.BUY], rect[btn_down == REC.BUY ? REC.BND : REC.BNU]);
                    if (!OverlayExists() && GUI.Button(rect[REC.BUY], string.Empty, Const.no_style)) {
                        Advertisement.LoadAd(0);
                    }
                }
                else if (logoscallout) {
                    GUI.DrawTextureWithTexCoords(rect[REC.CAL], tex[TEX.SH2], rect[REC.QUO]); //dont need to register a click on this one
                }
                // With a callout the continue button moves to the right-hand CNT rect; otherwise
                // it stays centred.
                bool suffixed = doublerad || salecallout || animalscallout || logoscallout;
                // Continue does nothing while the store is open or after NextChallenge has run, so
                // the coins cannot be credited twice.
                if (Store.IsOpen() || cashed) {
                    GUI.Box(rect[suffixed ? REC.CNT : REC.CNN], string.Empty, style[STY.CNT]);
                }
                else if (GUI.Button(rect[suffixed ? REC.CNT : REC.CNN], string.Empty, style[STY.CNT])) {
                    NextChallenge();
                }
                GUI.matrix = Const.identity;
            }
            if (graphical && common_f3 > 0f) {
                //tweenalpha
                if (common_f3 < 1f) {
                    GUI.color = new Color(1f, 1f, 1f, common_f3);
                }
                // Font scale by longest line: 0.45 over 12 characters, 0.6 over 10, else 0.75.
                Fonts.DrawSize(ref rect[REC.MES], ref midp[MID.MES], Fonts.sans_white_middle, win_message, win_message_longest_word > 12 ? 0.45f : win_message_longest_word > 10 ? 0.6f : 0.75f);
                GUI.color = Const.white;
            }
        }
        // While Store.offer is below 2, the wider counter with the offer timer is used.
        if (Store.offer < 2) {
            if (GUI.Button(rect[REC.COL], string.Empty, Const.no_style) && !OverlayExists()) {
                Store.Open(false);
            }
            if (graphical) {
                GUI.DrawTexture(rect[REC.COL], btn_down == REC.COI || btn_down == REC.COL ? style[STY.COL].active.background : style[STY.COL].normal.background);
				// Shows the landed coins on top of the saved total until cashed; after that
				// NextChallenge has added them to SaveData.coins itself. Example: 100 coins with
				// 20 earned at multiplier 2 climbs to 140, then stays at 140 from the saved total.
				Fonts.Draw(ref rect[REC.COL], ref midp[MID.COL], btn_down == REC.COI || btn_down == REC.COL ? Fonts.coil_d : Fonts.coil, (SaveData.coins + (cashed ? 0 : coins_animated)).ToString());
                GUIUtility.ScaleAroundPivot(new Vector2(0.7f, 0.7f), midp[MID.COT]);
				Fonts.Draw(ref rect[REC.COT], ref midp[MID.COT], btn_down == REC.COI || btn_down == REC.COL ? Fonts.coit_d : Fonts.coit, Store.time_left);
			}
		}
		else {
			if (GUI.Button(rect[REC.COI], string.Empty, Const.no_style) && !OverlayExists()) {
				Store.Open(false);
			}
			if (graphical) {
				GUI.DrawTexture(rect[REC.COI], btn_down == REC.COI ? style[STY.COI].active.background : style[STY.COI].normal.background);
				Fonts.Draw(ref rect[REC.COI], ref midp[MID.COI], btn_down == REC.COI ? Fonts.coin_d : Fonts.coin, (SaveData.coins + (cashed ? 0 : coins_animated)).ToString());
			}
		}

		//called here after everything else, in order to overlay on top
		if (graphical) {
			// The rendered effect is drawn last, so it sits over the GUI.
			Rect img = rect[REC.IMG];
			if (success && common_f2 > 0f) { //we need the graphic lowered first so that it has space to rise
				img.y += common_f2 * h * 0.15f;
			}
			GUI.DrawTexture(img, rt);
			if (success && common_v2.x > 0f) {
				GUIUtility.ScaleAroundPivot(common_v2, midp[MID.WIN]);
				GUI.DrawTexture(rect[REC.WIN], win_tex);
				GUI.matrix = Const.identity;
			}
			if (success) {
				if (common_f4 > 0f) {
                    // Coin row: max_count coins appear as common_f4 grows, spaced ch apart and
                    // centred. Each coin i has progress frame = space - (coins_mtpl - i) *
                    // COIN_SPACING, so the last coin leaves first and each earlier one leaves 0.2
                    // later.
                    int coins_mtpl = coins_earned - 1;
                    coins_animated = 0;
                    float sy = rect[REC.CNT].y, cw = w * 0.08f, ch = cw * 0.35f;
                    float left = (w - (cw * 0.5f + ch * coins_earned)) / 2f, tx = midp[MID.COI].x - rect[REC.COI].width * 0.5f, ty = midp[MID.COI].y - sy, x, y, frame, max_count = (int)(coins_earned * common_f4);
                    // space reaches 1.05 * (1 + 0.2 * (coins_earned - 1)), so even coin 0 passes
                    // 1. Example with 20 coins: space is 5.04, and coin 0 ends at 5.04 - 19 * 0.2
                    // = 1.24.
                    float space = common_f5 * 1.05f * (1f + COIN_SPACING * coins_mtpl);
					for (int i = 0; i < max_count; i++, left += ch) {
                        frame = space - (coins_mtpl - i) * COIN_SPACING;
                        // The last four coins to appear fade in.
                        if (max_count - i < 5) {
                            GUI.color = new Color(1f, 1f, 1f, Mathf.Min((max_count - i) / 4f + common_f4, 1f));
                        }
						// Progress between 0 and 1 moves a coin in a straight line from its spot
						// in the row to the counter midpoint at tx, ty. Offset copies add one more
						// coin per multiplier step above 1.
						if (frame < 1f) {
                            if (frame > 0f) {
                                if (SaveData.multi == 4) {
                                    x = left - 20f + frame * (20f + tx - left);
                                    y = sy - 40f + frame * (ty + 40f);
                                    GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                                }
                                if (SaveData.multi >= 2) {
                                    x = left - 10f + frame * (10f + tx - left);
                                    y = sy - 20f + frame * (ty + 20f);
                                    GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                                }
                                if (SaveData.multi >= 3) {
                                    x = left + 10f + frame * (-10f + tx - left);
                                    y = sy + 20f + frame * (ty - 20f);
                                    GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                                }
                                x = left + frame * (tx - left);
                                y = sy + frame * ty;
                                GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                            }
                            else {
                                if (SaveData.multi == 4) {
                                    x = left - 20f;
                                    y = sy - 60f + GUI.color.a * 20f;
                                    GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                                }
                                if (SaveData.multi >= 2) {
                                    x = left - 10f;
                                    y = sy - 40f + GUI.color.a * 20f;
                                    GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                                }
                                if (SaveData.multi >= 3) {
                                    x = left + 10f;
                                    y = sy + GUI.color.a * 20f;
                                    GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                                }
                                x = left;
                                y = sy - 20f + GUI.color.a * 20f;
                                GUI.DrawTexture(new Rect(x, y, cw, cw), tex[TEX.COI]);
                            }
                        }
                        else {
							// Each landed coin adds its multiplied value to the counter;
							// coins_animated is rebuilt from zero on every repaint.
							coins_animated += SaveData.multi;
						}
					}
				}
				// Fade to dark started by NextChallenge.
				if (common_f6 > 0f) {
					GUI.color = new Color(0.22f, 0.22f, 0.22f, common_f6);
					GUI.DrawTexture(Const.full_rect, Const.px_tex);
				}
			}
		}
		// The overlays draw after the board, so they sit on top.
		Popup.DrawGUI();
		Store.DrawGUI();
		Sharer.DrawGUI();
	}

    /// <summary>
    /// Repeats every_x until it returns float.MinValue, waiting the returned seconds between calls.
    /// It is started by name so that StopCoroutine("EveryX") can stop it.
    /// </summary>
    private IEnumerator EveryX() {
        while (true) {
            result = every_x();
            if (result == float.MinValue) {
                break;
            }
            yield return new WaitForSeconds(result);
        }
    }

	//result animation: fisheye
	private void Start_FishEye() {
        // The fisheye strengths start at (3, 10) and loop between that and (1, 8).
        conf = Continue_FishEye;
        fin = Finish_FishEye;
        fisheye = gameObject.AddComponent<Fisheye>();
        fisheye.fishEyeShader = Shader.Find("Hidden/FisheyeShader");
        common_v2 = new Vector2(3f, 10f); //(strengthX,strengthY)
        fisheye.strengthX = common_v2.x;
        fisheye.strengthY = common_v2.y;
        HOTween.To(fisheye, 1f, new TweenParms().Prop("strengthY", 8f).Prop("strengthX", 1f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Each reveal eases the strengths to a third of common_v2, then halves common_v2 for the next
    /// loop. Step 1 goes to (1, 3.33) and then loops toward X 1.5 and Y 8; step 2 goes to (0.5,
    /// 1.67) and then loops toward X 0.75 and Y 4.
    /// </summary>
    private void Continue_FishEye() {
        //adjust values according to number of revealed layers
        HOTween.Kill();
        HOTween.To(fisheye, 1f, new TweenParms().Prop("strengthY", common_v2.y / 3f).Prop("strengthX", common_v2.x / 3f).Ease(EaseType.EaseInOutQuad).OnComplete(AfterRewind_FishEye));
        common_v2 /= 2f;
    }

    private void AfterRewind_FishEye() {
        HOTween.To(fisheye, 1f, new TweenParms().Prop("strengthY", 8f / SaveData.current.step).Prop("strengthX", common_v2.x).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Eases both strengths to 0 over 2 s, then Disable_FishEye sends a Disable message to this
    /// object's components.
    /// </summary>
    private void Finish_FishEye() {
        HOTween.To(fisheye, 2f, new TweenParms().Prop("strengthX", 0f).Prop("strengthY", 0f).Ease(EaseType.EaseInOutElastic).OnComplete(Disable_FishEye));
    }

    private void Disable_FishEye() {
        SendMessage("Disable");
    }

    //result animation: vortex
    private void Start_Vortex() {
        // Angle defaults to 400, the center keeps the component's own value unless x or y is
        // given, and radius defaults to 0.5. The base angle is kept in common_f for later reveals,
        // and the loop swings up to 1.75 times it.
        conf = Continue_Vortex;
        fin = Finish_Vortex;
        vortex = gameObject.AddComponent<VortexEffect>();
        vortex.angle = parms != null && parms.ContainsKey("angle") ? parms["angle"] : 400f;
        vortex.shader = Shader.Find("Hidden/Twist Effect");
        if (parms != null && parms.ContainsKey("x")) {
            vortex.center.x = parms["x"];
        }
        if (parms != null && parms.ContainsKey("y")) {
            vortex.center.y = parms["y"];
        }
        if (parms != null && parms.ContainsKey("radius")) {
            float radius = parms["radius"];
            vortex.radius = new Vector2(radius, radius);
        }
        else {
            vortex.radius = new Vector2(0.5f, 0.5f);
        }
        common_f = vortex.angle;
        //up down up down
        HOTween.To(vortex, 1f, new TweenParms().Prop("angle", common_f * 1.75f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Each reveal rewinds to base / step / 2, then loops up to base / step * 2. With 400 at step 2
    /// that is 100, then toward 400.
    /// </summary>
    private void Continue_Vortex() {
        //adjust values according to number of revealed layers
        HOTween.Kill();
        HOTween.To(vortex, 1f, new TweenParms().Prop("angle", common_f / SaveData.current.step / 2f).Ease(EaseType.EaseInOutQuad).OnComplete(AfterRewind_Vortex));
    }

    private void AfterRewind_Vortex() {
        HOTween.To(vortex, 1f, new TweenParms().Prop("angle", common_f / SaveData.current.step * 2f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Unwinds to angle 0 over 2 s, then disables the component.
    /// </summary>
    private void Finish_Vortex() {
        HOTween.To(vortex, 2f, new TweenParms().Prop("angle", 0f).Ease(EaseType.EaseInOutElastic).OnComplete(Disable_Vortex));
    }

    private void Disable_Vortex() {
        vortex.enabled = false;
    }

    //result animation: contrast
    private void Start_Contrast() {
        // Intensity starts at -1.5, kept in common_f; range defaults to 8 in common_f2 and blur to
        // 0 in common_f3. The loop swings intensity to -2.25 and blur 5 lower.
        conf = Continue_Contrast;
        fin = Finish_Contrast;
        contrast = gameObject.AddComponent<ContrastEnhance>();
        contrast.contrastCompositeShader = Shader.Find("Hidden/ContrastComposite");
        contrast.separableBlurShader = Shader.Find("Hidden/SeparableBlur");
        contrast.intensity = common_f = -1.5f;
        contrast.threshhold = -1f;
        common_f2 = parms != null && parms.ContainsKey("range") ? parms["range"] : 8f;
        contrast.blurSpread = common_f3 = parms != null && parms.ContainsKey("blur") ? parms["blur"] : 0f;
        HOTween.To(contrast, 1f, new TweenParms().Prop("intensity", common_f * 1.5f).Prop("blurSpread", contrast.blurSpread - 5f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Each reveal eases intensity to base / step * 2 and then loops toward that value divided by
    /// range. Step 1 with the defaults gives -3, then toward -0.375.
    /// </summary>
    private void Continue_Contrast() {
        //adjust values according to number of revealed layers
        HOTween.Kill();
        HOTween.To(contrast, 1f, new TweenParms().Prop("intensity", common_f / SaveData.current.step * 2f).Prop("blurSpread", common_f3 / SaveData.current.step).Ease(EaseType.EaseInOutQuad).OnComplete(AfterRewind_Contrast));
    }

    private void AfterRewind_Contrast() {
        HOTween.To(contrast, 1f, new TweenParms().Prop("intensity", common_f / SaveData.current.step * 2f / common_f2).Prop("blurSpread", common_f3 / SaveData.current.step - 5f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Intensity and blur ease to 0 over 1 s before the Disable message is sent.
    /// </summary>
    private void Finish_Contrast() {
        HOTween.To(contrast, 1f, new TweenParms().Prop("intensity", 0f).Prop("blurSpread", 0f).Ease(EaseType.EaseInExpo).OnComplete(Disable_Contrast));
    }

    private void Disable_Contrast() {
        SendMessage("Disable");
    }

    //result animation: spritemap
    private void Start_Spritemap() {
        // Cuts the picture into 10 by 10 pieces. Each piece shows one cell of the texture and is
        // placed at the home position of the slot that random_frames gives it, so the grid starts
        // shuffled.
        every_x = EveryX_Spritemap;
        conf = Continue_Spritemap;
        fin = Finish_Spritemap;
        //get rid of already existing plane
        plane.active = false;
        //prespecified image size values
        float imgW = 1f / ROWS;
        // Each piece shows 1/10 of the texture each way and is scaled IMAGE_HEIGHT_RATIO / 10 by
        // 1/10 in the world, so the grid keeps the image ratio.
        float imgH = IMAGE_HEIGHT_RATIO / COLS;
        float frameH = 1f / ROWS;
        array_size = ROWS * COLS;
        //get proper positions and a plane clone to customize per piece
        proper_positions = new Vector3[array_size];
        planes = new GameObject[array_size];
        Quaternion rotation = Quaternion.Euler(90f, 180f, 0f);
        GameObject replicate_plane = GetReplicatePlane(ref imgH, ref frameH);
        Vector2 plane_dimensions = new Vector2(replicate_plane.transform.localScale.x * (ROWS), replicate_plane.transform.localScale.z * (COLS));
        // Offset that centres the grid on the origin, applied to every home position.
        common_v2 = new Vector2(ROWS / 2 * imgH * (ROWS - 1), COLS / 2 * frameH * (COLS - 1));
        for (int w = 0; w < ROWS; w++) {
            for (int h = 0; h < COLS; h++) {
                proper_positions[h * ROWS + w] = new Vector3(w * plane_dimensions.x - common_v2.x, h * plane_dimensions.y - common_v2.y, 0f);
            }
        }
        //create an array with consecutive numbers (end - start) and shuffle them
        random_frames = Ext.Shuffle(Enumerable.Range(0, array_size)).ToArray();
        GameObject mat_set_plane = GetMatSetPlane(replicate_plane);
        for (int w = 0; w < ROWS; w++) {
            for (int h = 0; h < COLS; h++) {
                int index = w * ROWS + h;
                Vector3 position = proper_positions[random_frames[index]];
                // Each Instantiate copies the inactive template, and .material gives the copy its
                // own material, so every piece can hold its own offset and scale.
                GameObject instance = (GameObject)Instantiate(mat_set_plane, position, rotation);
                Material mat = instance.GetComponent<MeshRenderer>().material;
                mat.SetTextureOffset("_MainTex", new Vector2(h * imgW, w * frameH));
                mat.mainTextureScale = new Vector2(imgW, frameH);
                instance.active = true;
                planes[index] = instance;
            }
        }
        // -1 means no piece is home yet.
        curr_idx = -1;
        swap_idx = Ext.Index(random_frames, curr_idx);
    }

    /// <summary>
    /// Every 0.25 s, swaps two distinct pieces that are not yet home and not currently moving. Both
    /// slide to each other's slots and random_frames is swapped to match. Random.Range with int
    /// bounds excludes planes.Length, so the picks stay in range.
    /// </summary>
    private float EveryX_Spritemap() {
        int lower_bound = curr_idx + 1;
        int idx1 = Random.Range(lower_bound, planes.Length);
        int idx2 = Random.Range(lower_bound, planes.Length);
        while (HOTween.IsTweening(planes[idx1].transform)) {
            idx1 = Random.Range(lower_bound, planes.Length);
        }
        while (idx1 == idx2 || HOTween.IsTweening(planes[idx2].transform)) {
            idx2 = Random.Range(lower_bound, planes.Length);
        }
        if (HOTween.IsTweening(planes[idx1].transform)) {
            HOTween.Kill(planes[idx1].transform);
        }
        if (HOTween.IsTweening(planes[idx2].transform)) {
            HOTween.Kill(planes[idx2].transform);
        }
        // Moving pieces are pulled toward the camera, which sits at z -100, so they pass in front
        // of resting ones.
        Vector3 curr_idx_z_offset = GetFurtherBackZ();
        planes[idx1].transform.position += curr_idx_z_offset;
        planes[idx2].transform.position += curr_idx_z_offset;
        HOTween.To(planes[idx1].transform, 0.6f, new TweenParms().Prop("position", proper_positions[random_frames[idx2]] + curr_idx_z_offset));
        HOTween.To(planes[idx2].transform, 0.6f, new TweenParms().Prop("position", proper_positions[random_frames[idx1]] + curr_idx_z_offset));
        int swap_frame = random_frames[idx1];
        random_frames[idx1] = random_frames[idx2];
        random_frames[idx2] = swap_frame;
        return 0.25f;
    }

    /// <summary>
    /// Stops the shuffling, sends the next 20 pieces home, and restarts the shuffling after 0.75 s.
    /// Step 1 starts the counter at -1, so the call made while curr_idx is still -1 is not counted
    /// and pieces 0 to 19 are covered. Step 2 first moves curr_idx to 20 and covers 20 to 39.
    /// </summary>
    private void Continue_Spritemap() {
        StopCoroutine("EveryX");
        CancelInvoke("StartEveryX");
        if (SaveData.current.step > 1) {
            swap_idx = Ext.Index(random_frames, ++curr_idx);
        }
        int steps_count = SaveData.current.step == 1 ? -1 : 0, steps_limit = 2 * 10;
        while (Swap_Spritemap() && (steps_count += 1) < steps_limit) {
            swap_idx = Ext.Index(random_frames, ++curr_idx);
        }
        Invoke("StartEveryX", 0.75f);
    }

    /// <summary>
    /// Sends every remaining piece home, stopping once Swap_Spritemap returns false.
    /// </summary>
    private void Finish_Spritemap() {
        StopCoroutine("EveryX");
        CancelInvoke("StartEveryX");
        swap_idx = Ext.Index(random_frames, curr_idx += 1);
        while (Swap_Spritemap()) {
            swap_idx = Ext.Index(random_frames, curr_idx += 1);
        }
    }

    /// <summary>
    /// Puts piece curr_idx on its home slot: the piece at swap_idx takes curr_idx's current slot,
    /// and the two random_frames entries are exchanged. Returns true without moving anything when
    /// curr_idx equals swap_idx, and false only when swap_idx is -1, which ends the finish loop.
    /// </summary>
    private bool Swap_Spritemap() {
        if (curr_idx == swap_idx) {
            return true;
        }
        if (swap_idx == -1) {
            return false;
        }
        if (HOTween.IsTweening(planes[curr_idx].transform)) {
            HOTween.Kill(planes[curr_idx].transform);
        }
        if (HOTween.IsTweening(planes[swap_idx].transform)) {
            HOTween.Kill(planes[swap_idx].transform);
        }
        Vector3 curr_idx_z_offset = GetFurtherBackZ();
        planes[curr_idx].transform.position += curr_idx_z_offset;
        planes[swap_idx].transform.position += curr_idx_z_offset;
        HOTween.To(planes[curr_idx].transform, 0.6f, new TweenParms().Prop("position", proper_positions[curr_idx] + curr_idx_z_offset).Delay(Random.Range(0f, 0.25f)));
        HOTween.To(planes[swap_idx].transform, 0.6f, new TweenParms().Prop("position", proper_positions[random_frames[curr_idx]] + curr_idx_z_offset).Delay(Random.Range(0f, 0.25f))); //return to assigned frame
        int swap_frame = random_frames[curr_idx];
        random_frames[curr_idx] = random_frames[swap_idx];
        random_frames[swap_idx] = swap_frame;
        return true;
    }

    //result animation: scatter
    private void Start_Scatter() {
        // Cuts the picture into 10 by 10 pieces like the spritemap but scatters them to random
        // points. Each home position gets its own z, index / 100, so no two pieces share a depth.
        every_x = EveryX_Scatter;
        conf = Continue_Scatter;
        fin = Finish_Scatter;
        //get rid of already existing plane
        plane.active = false;
        //prespecified image size values
        float imgW = 1f / ROWS;
        float imgH = IMAGE_HEIGHT_RATIO / COLS;
        float frameH = 1f / ROWS;
        array_size = ROWS * COLS;
        //get proper positions and a plane clone to customize per piece
        proper_positions = new Vector3[array_size];
        planes = new GameObject[array_size];
        Quaternion rotation = Quaternion.Euler(90f, 180f, 0f);
        GameObject replicate_plane = GetReplicatePlane(ref imgH, ref frameH);
        Vector2 plane_dimensions = new Vector2(imgH * (ROWS), frameH * (COLS));
        common_v2 = new Vector2(ROWS / 2 * imgH * ROWS - plane_dimensions.x * 0.5f, COLS / 2 * frameH * COLS - plane_dimensions.y * 0.5f);
        for (int w = 0; w < ROWS; w++) {
            for (int h = 0; h < COLS; h++) {
                int index = h * ROWS + w;
                proper_positions[index] = new Vector3(w * plane_dimensions.x - common_v2.x, h * plane_dimensions.y - common_v2.y, (float)index / array_size);
            }
        }
        // Sets the scatter range used by RandomPositionInRange to half the grid's total width and
        // height.
        common_v3 = new Vector3(-plane_dimensions.x * ROWS * 0.5f, -plane_dimensions.y * COLS * 0.5f, 0f);
        //create an array with consecutive numbers (end - start) and shuffle them
        random_frames = Ext.Shuffle(Enumerable.Range(0, array_size)).ToArray();
        GameObject mat_set_plane = GetMatSetPlane(replicate_plane);
        for (int w = 0; w < ROWS; w++) {
            for (int h = 0; h < COLS; h++) {
                int index = w * ROWS + h;
                GameObject instance = (GameObject)Instantiate(mat_set_plane, RandomPositionInRange(proper_positions[index].z), rotation);
                Material mat = instance.GetComponent<Renderer>().material;
                mat.SetTextureOffset("_MainTex", new Vector2(h * imgW, w * frameH));
                mat.mainTextureScale = new Vector2(imgW, frameH);
                instance.active = true;
                planes[index] = instance;
            }
        }
    }

    /// <summary>
    /// Every 0.25 s, one piece not yet sent home drifts to a new random point at its own depth.
    /// random_frames fixes the order in which pieces return, so only entries past curr_idx are
    /// picked.
    /// </summary>
    private float EveryX_Scatter() {
        GameObject my_object = planes[random_frames[Random.Range(curr_idx + 1, array_size)]];
        if (HOTween.IsTweening(my_object.transform)) {
            HOTween.Kill(my_object.transform);
        }
        //tween to a random point in the background, because i like randomness and it will source the player's attention around the screen as well
        HOTween.To(my_object.transform, Random.Range(0.7f, 2.5f), new TweenParms().Prop("position", RandomPositionInRange(my_object.transform.position.z)));
        return 0.25f;
    }

    /// <summary>
    /// Each reveal sends pieces home up to step * 20, which is 20 more per reveal, while the rest
    /// keep drifting.
    /// </summary>
    private void Continue_Scatter() {
        ReturnToProper_Scatter(SaveData.current.step * 10 * 2);
    }

    /// <summary>
    /// Stops the drifting first so no piece is sent away again, then sends all the remaining pieces
    /// home.
    /// </summary>
    private void Finish_Scatter() {
        StopCoroutine("EveryX");
        ReturnToProper_Scatter(array_size);
    }

    /// <summary>
    /// The loop bounds come from the step, while the piece sent home is random_frames[curr_idx],
    /// which advances each time; the method returns early once curr_idx passes the last piece.
    /// </summary>
    private void ReturnToProper_Scatter(int end) {
        if (curr_idx >= random_frames.Length) {
            return;
        }
        for (int i = (SaveData.current.step - 1) * 10 * 2; i < end; i++) { //last time we left off at curr_idx
            int my_idx = random_frames[curr_idx];
            if (HOTween.IsTweening(planes[my_idx].transform)) {
                HOTween.Kill(planes[my_idx].transform);
            }
            HOTween.To(planes[my_idx].transform, Random.Range(1f, 2f), new TweenParms().Prop("position", proper_positions[my_idx]));
            if ((curr_idx += 1) >= planes.Length) {
                return;
            }
        }
    }

    //result animation: closeup
    private void Start_Closeup() {
        // Starts zoomed in 20 times and loops between that and 5 times the original scale,
        // multiplied by the optional modifier.
        conf = Continue_Closeup;
        fin = Finish_Closeup;
        common_v3 = plane.transform.localScale;
        plane.transform.localScale *= 20f;
        common_f = parms != null && parms.ContainsKey("modifier") ? parms["modifier"] : 1f;
        HOTween.To(plane.transform, 5f, new TweenParms().Prop("localScale", common_v3 * 5f * common_f).Ease(EaseType.EaseOutQuad).Loops(-1, LoopType.Yoyo));
    }

    /// <summary>
    /// Each reveal zooms out to base * (5 - step) / 1.5 and then loops up to base * (5 - step).
    /// With modifier 1, step 1 gives 2.67 then 4 times, and step 3 gives 1.33 then 2 times.
    /// </summary>
    private void Continue_Closeup() {
        //adjust values according to number of revealed layers
        HOTween.Kill();
        HOTween.To(plane.transform, 3f, new TweenParms().Prop("localScale", common_v3 * (5f - SaveData.current.step) / 1.5f * common_f).Ease(EaseType.EaseOutQuad).OnComplete(AfterRewind_Closeup));
    }

    private void AfterRewind_Closeup() {
        HOTween.To(plane.transform, 2f, new TweenParms().Prop("localScale", common_v3 * (5f - SaveData.current.step) * common_f).Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.Yoyo));
    }

    /// <summary>
    /// Ends at the fixed scale (IMAGE_HEIGHT_RATIO, 1, 1), whatever the scale was before.
    /// </summary>
    private void Finish_Closeup() {
        HOTween.To(plane.transform, 2f, new TweenParms().Prop("localScale", new Vector3(IMAGE_HEIGHT_RATIO, 1f, 1f)).Ease(EaseType.EaseOutQuad));
    }

    //result animation: stripes
    private void Start_Stripes() {
        // Cuts the picture into 20 full-width strips. Each starts shifted by up to a screen width
        // either side and loops back to x 0 after a random delay of up to 2 s.
        conf = Continue_Stripes;
        fin = Finish_Stripes;
        //get rid of already existing plane
        plane.active = false;
        //20 horizontal stripes
        float imgW = IMAGE_HEIGHT_RATIO;
        float frameH = 1f / 20;
        array_size = 20;
        planes = new GameObject[array_size];
        Quaternion rotation = Quaternion.Euler(90f, 180f, 0f);
        GameObject replicate_plane = GetReplicatePlane(ref imgW, ref frameH);
        // Centres the strips vertically: 10 * 0.05 * 10 - 0.25 = 4.75, so strip 0 sits at -4.75
        // and strip 19 at 4.75.
        float plane_offset_y = array_size / 2f * frameH * 10 - frameH * 5;
        GameObject mat_set_plane = GetMatSetPlane(replicate_plane);
        for (int h = 0; h < array_size; h++) {
            GameObject instance = (GameObject)Instantiate(mat_set_plane, new Vector3(Random.Range(-1f, 1f) * w, h * frameH * 10 - plane_offset_y, 0f), rotation);
            Material mat = instance.GetComponent<MeshRenderer>().material;
            mat.SetTextureOffset("_MainTex", new Vector2(0f, h * frameH));
            mat.mainTextureScale = new Vector2(1f, frameH);
            instance.active = true;
            planes[h] = instance;
            HOTween.To(instance.transform, 1f, new TweenParms().Prop("position", new Vector3(0f, instance.transform.position.y, 0f)).Delay(Random.Range(0f, 2f)).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
        }
    }

    /// <summary>
    /// Each reveal restarts the loops with longer periods of 1 + 0.25 * step seconds.
    /// </summary>
    private void Continue_Stripes() {
        HOTween.Kill();
        for (int h = 0; h < array_size; h++) {
            HOTween.To(planes[h].transform, 1f + 0.25f * SaveData.current.step, new TweenParms().Prop("position", new Vector3(0f, planes[h].transform.position.y, 0f)).Delay(Random.Range(0f, 2f)).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
        }
    }

    /// <summary>
    /// One last tween per strip to x 0, without looping, so the strips all end aligned.
    /// </summary>
    private void Finish_Stripes() {
        for (int h = 0; h < array_size; h++) {
            HOTween.To(planes[h].transform, 1f, new TweenParms().Prop("position", new Vector3(0f, planes[h].transform.position.y, 0f)).Delay(Random.Range(0f, 1f)).Ease(EaseType.EaseInOutQuad));
        }
    }

    //result animation: magnify
    private void Start_Magnify() {
        // Shows a small window of the texture: scale common_f, 0.05 by default, at a random
        // offset, and then the window wanders.
        conf = Continue_Magnify;
        fin = Finish_Magnify;
        Material my_material = plane.GetComponent<Renderer>().material;
        my_material.SetTextureOffset("_MainTex", new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f)));
        common_v2 = Vector2.zero;
        common_f = parms != null && parms.ContainsKey("tiling") ? parms["tiling"] : 0.05f;
        my_material.mainTextureScale = common_v2b = new Vector2(common_f, common_f);
        GoToPosition_Magnify();
    }

    /// <summary>
    /// Each reveal doubles the window, from 0.05 to 0.1, 0.2 and 0.4, and eases the scale there.
    /// </summary>
    private void Continue_Magnify() {
        HOTween.Kill();
        common_f *= 2f;
        GoToPosition_Magnify();
        HOTween.To(this, 1f, new TweenParms().Prop("common_v2b", new Vector2(common_f, common_f)).OnUpdate(SetTextureScale));
    }

    /// <summary>
    /// Eases the offset to 0 and the scale to 1, showing the whole picture.
    /// </summary>
    private void Finish_Magnify() {
        HOTween.To(this, 1f, new TweenParms().Prop("common_v2", Vector2.zero).OnUpdate(SetTextureOffset));
        HOTween.To(this, 1f, new TweenParms().Prop("common_v2b", Vector2.one).OnUpdate(SetTextureScale));
    }

    /// <summary>
    /// Picks a random offset between 0 and 1 - common_f so the window stays inside the texture,
    /// then chains itself on completion.
    /// </summary>
    private void GoToPosition_Magnify() {
        HOTween.To(this, 1f, new TweenParms().Prop("common_v2", new Vector2(Random.Range(0f, 1f - common_f), Random.Range(0f, 1f - common_f))).OnUpdate(SetTextureOffset).OnComplete(GoToPosition_Magnify));
    }

    //special result animation: wiggle (because shaders are fun)
    private void Start_Wiggle() {
        // Swaps in the Wiggle shader with the Wiggle_Ref texture at strength 0.2.
        conf = Continue_Wiggle;
        fin = Finish_Wiggle;
        plane.GetComponent<Renderer>().material.shader = Shader.Find("Wiggle");
        plane.GetComponent<Renderer>().material.SetTexture("_WiggleTex", Resources.Load("Wiggle_Ref") as Texture);
        plane.GetComponent<Renderer>().material.SetFloat("_WiggleStrength", common_f7 = 0.2f);
    }

    /// <summary>
    /// Strength drops to 0.1 at step 1, 0.05 at step 2 and 0.025 after that.
    /// </summary>
    private void Continue_Wiggle() {
        HOTween.Kill();
        float new_wiggle;
        switch (SaveData.current.step) {
            case 1:
                new_wiggle = 0.1f;
                break;
            case 2:
                new_wiggle = 0.05f;
                break;
            default:
                new_wiggle = 0.025f;
                break;
        }
        HOTween.To(this, 0.5f, new TweenParms().Prop("common_f7", new_wiggle).OnUpdate(SetWiggleStrength));
    }

    /// <summary>
    /// Bounces the strength down to 0, then puts back the Unlit/Texture shader.
    /// </summary>
    private void Finish_Wiggle() {
        HOTween.Kill();
        HOTween.To(this, 1f, new TweenParms().Prop("common_f7", 0f).OnUpdate(SetWiggleStrength).Ease(EaseType.EaseOutBounce).OnComplete(ReturnToProper_Wiggle));
    }

    private void ReturnToProper_Wiggle() {
        plane.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
    }

    /// <summary>
    /// HOTween changes only common_f7, so each update copies it into the material.
    /// </summary>
    private void SetWiggleStrength() {
        plane.GetComponent<Renderer>().material.SetFloat("_WiggleStrength", common_f7);
    }

    //result animation: twirl (by circles)
    private void Start_Twirl() {
        // Angle 150 and radius 0.8, looping up to 1.1 times the angle; common_f keeps the base
        // angle.
        conf = Continue_Twirl;
        fin = Finish_Twirl;
        twirl = gameObject.AddComponent<TwirlEffect>();
        twirl.angle = 150f;
        twirl.shader = Shader.Find("Hidden/Twirt Effect Shader");
        twirl.radius = new Vector2(0.8f, 0.8f);
        common_f = twirl.angle;
        HOTween.To(twirl, 1f, new TweenParms().Prop("angle", common_f * 1.1f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Each reveal eases to base / step / 1.1, then loops to base / step * 1.1; step 2 gives about
    /// 68.2, then 82.5.
    /// </summary>
    private void Continue_Twirl() {
        //adjust values according to number of revealed layers
        HOTween.Kill();
        HOTween.To(twirl, 1f, new TweenParms().Prop("angle", common_f / SaveData.current.step / 1.1f).Ease(EaseType.EaseInOutQuad).OnComplete(AfterRewind_Twirl));
    }

    private void AfterRewind_Twirl() {
        HOTween.To(twirl, 1f, new TweenParms().Prop("angle", common_f / SaveData.current.step * 1.1f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
    }

    /// <summary>
    /// Unwinds to angle 0 over 2 s, then disables the component.
    /// </summary>
    private void Finish_Twirl() {
        HOTween.To(twirl, 2f, new TweenParms().Prop("angle", 0f).Ease(EaseType.EaseInOutElastic).OnComplete(Disable_Twirl));
    }

    private void Disable_Twirl() {
        twirl.enabled = false;
    }

    /// <summary>
    /// Stops every coroutine on this component, EveryX included.
    /// </summary>
    private void StopRevealing() {
        StopAllCoroutines();
    }

    /// <summary>
    /// A random point within plus or minus common_v3 in x and y, at depth common_v3.z.
    /// </summary>
    private Vector3 RandomPositionInRange() {
        return new Vector3(Random.Range(-common_v3.x, common_v3.x), Random.Range(-common_v3.y, common_v3.y), common_v3.z);
    }

    /// <summary>
    /// Same, but keeps the given depth, so scatter pieces stay at their own z.
    /// </summary>
    private Vector3 RandomPositionInRange(float z) {
        return new Vector3(Random.Range(-common_v3.x, common_v3.x), Random.Range(-common_v3.y, common_v3.y), z);
    }

    /// <summary>
    /// Used as OnUpdate callbacks: HOTween changes the fields, and these push them into the plane's
    /// material.
    /// </summary>
    private void SetTextureOffset() {
        plane.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", common_v2);
    }

    private void SetTextureScale() {
        plane.GetComponent<Renderer>().material.SetTextureScale("_MainTex", common_v2b);
    }

    /// <summary>
    /// Unbounded form of GoToPosition_Magnify: it picks offsets anywhere from 0 to 1 and chains
    /// itself.
    /// </summary>
    private void TryAnotherPosition() {
        HOTween.To(this, 1f, new TweenParms().Prop("common_v2", new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f))).OnUpdate(SetTextureOffset).OnComplete(TryAnotherPosition));
    }

    /// <summary>
    /// Example: curr_idx -1 gives z 0.05 and curr_idx 19 gives -1.95.
    /// </summary>
    private Vector3 GetFurtherBackZ() {
        return new Vector3(0f, 0f, -curr_idx / 10f - 0.05f); //unique z-axis value for each piece, but a greater one for when they are swapping
    }

    /// <summary>
    /// Loads the ReplicatePlane prefab and sets the scale on the loaded asset itself, so later
    /// clones carry that scale.
    /// </summary>
    private GameObject GetReplicatePlane(ref float x_scale, ref float y_scale) {
        GameObject new_plane = Resources.Load("ReplicatePlane") as GameObject;
        new_plane.transform.localScale = new Vector3(x_scale, 1f, y_scale);
        return new_plane;
    }

    /// <summary>
    /// Started by name so it can be stopped by name and delayed with Invoke.
    /// </summary>
    private void StartEveryX() {
        StartCoroutine("EveryX");
    }

    /// <summary>
    /// Makes an inactive template carrying the challenge texture on layer 8; its clones stay
    /// inactive until their own material has been set up.
    /// </summary>
    private GameObject GetMatSetPlane(GameObject src) {
        GameObject instance = Instantiate(src) as GameObject;
        instance.GetComponent<Renderer>().material.mainTexture = challenge_tex;
        instance.layer = 8; //game coordinate layer
        instance.active = false;
        return instance;
    }

    /// <summary>
    /// Returns start to end - 1 in order; end must not be below start.
    /// </summary>
    private int[] GetRandomRange(int start, int end) {
        int[] range = new int[end - start];
        int idx = 0;
        for (int i = start; i < end; i++) {
            range[idx++] = i;
        }
        return range;
    }

    /// <summary>
    /// Places one correct letter in a random empty position, or opens the store when there is no
    /// free hint and too few coins. offset counts failed tries: when no unused answer tile matches
    /// the chosen letter, it retries with offset + 1. It stops once letters_in + offset reaches the
    /// answer length, so with 7 of 9 placed at most two tries are made.
    /// </summary>
    private bool Hint(int offset = 0) {
        if (!freehint && SaveData.coins < Const.HINT_COST) {
            Store.Open(true);
            return false;
        }
        if (letters_in + offset >= compare.Length) {
            return false;
        }
        int pos;
        // Picks a position holding a space in guess, or one beyond its end.
        do {
            pos = Random.Range(0, compare.Length);
        } while (guess.Length > pos && guess[pos] != ' ');
        char c = compare[pos];
        int letter_idx = 0;
        bool found = false;
        foreach (Letter letter in letters) {
            if (!letter.filler && letter.used == -1 && letter.c == c) {
                letter.hint = found = true;
                letter.used = pos;
                break;
            }
            letter_idx++;
        }
        if (!found) {
            return Hint(offset + 1);
        }
        // Saved as tile index and position, the same pair that Start replays.
        SaveData.current.AddHint(letter_idx, pos);
        hints_used.Add(pos);
        if (pos >= guess.Length) {
            for (int j = guess.Length; j < pos; j++) {
                guess += ' ';
            }
            guess += c;
        }
        else {
            guess = guess.Substring(0, pos) + c + guess.Substring(pos + 1);
        }
        // Same completion check as a placement in Update.
        if (++letters_in == compare.Length) {
            if (compare.Equals(guess)) {
                success = true;
            }
            else {
                has_error = compare.Length;
            }
        }
        SaveData.total_hints++;
        // A free hint is spent in place of coins, once.
        if (!freehint) {
            SaveData.coins -= Const.HINT_COST;
        }
        else {
            freehint = false;
        }
        AB.Hint();
        return true;
    }

    /// <summary>
    /// Trashes every filler tile, one random filler at a time, first taking a placed filler back
    /// out of guess, until trash_left is 0. Example: a 9-letter answer trashes all 5 fillers.
    /// Without a free bomb and enough coins it opens the store; with no fillers left it does
    /// nothing.
    /// </summary>
    private bool Bomb() {
        if (!freebomb && SaveData.coins < Const.BOMB_COST) {
            Store.Open(true);
            return false;
        }
        if (trash_left == 0) {
            return false;
        }
        while (true) {
            int idx;
            do {
                idx = Random.Range(0, letters.Length);
            } while (!letters[idx].filler || letters[idx].trash);
            if (letters[idx].used != -1) {
                guess = guess.Substring(0, letters[idx].used) + " " + (guess.Length > letters[idx].used + 1 ? guess.Substring(letters[idx].used + 1) : string.Empty);
                letters_in--;
                letters[idx].used = -1;
            }
            letters[idx].trash = true;
            if (--trash_left == 0) {
                break;
            }
        }
        SaveData.total_bombs++;
        // Saved so that Start hides the fillers again on reload.
        SaveData.current.Trashed();
        if (!freebomb) {
            SaveData.coins -= Const.BOMB_COST;
        }
        AB.Bomb();
        return true;
    }

    /// <summary>
    /// One reveal step. Live reveals raise the saved step, while replays from Start do not. The
    /// first three call conf and the fourth calls fin. Past that, a live reveal opens the skip
    /// popup, or another popup when no skips remain, and a replay marks a skip without spending
    /// one.
    /// </summary>
    private void Reveal(bool increment = true) {
        if (rvlcount >= 4) {
            if (increment) {
                if (SaveData.skips > 0) {
                    Popup.Open(Popup.SKIP);
                }
                else {
                    Popup.Open(Popup.MORE);
                }
            }
            else {
                Skip(false);
            }
            return;
        }
        if (increment) {
            SaveData.current.step++;
        }
        if (++rvlcount == 4) {
            // As in success, the spritemap and scatter tweens are left alive.
            if (ID != FX.SCATTER && ID != FX.SPRITEMAP) {
                HOTween.Kill();
            }
            fin();
        }
        else {
            conf();
        }
    }

    /// <summary>
    /// Buttons become inert boxes after a win or while an overlay is open.
    /// </summary>
    private bool InGameButton(ref Rect rec, GUIStyle sty) {
        if (success || OverlayExists()) {
            GUI.Box(rec, string.Empty, sty);
            return false;
        }
        return GUI.Button(rec, string.Empty, sty);
    }

    private bool OverlayExists() {
        return Store.IsOpen() || Popup.open || Sharer.open;
    }

    /// <summary>
    /// Called when the fade to dark completes.
    /// </summary>
    private void LoadNextChallenge() {
        Application.LoadLevel("Redirect");
    }

    /// <summary>
    /// Credits coins_earned times the multiplier and moves the save to the next level, picking its
    /// challenge when the list has one, then fades out and loads the Redirect scene.
    /// </summary>
    private void NextChallenge() {
        SaveData.coins += coins_earned * SaveData.multi;
        AB.Completion();
        SaveData.current.level++;
        if (coins_earned == 20) {
            SaveData.total_x20s++;
        }
        if (SaveData.current.level < Challenge.lists[SaveData.mode].Length) {
            Challenge.current = Challenge.lists[SaveData.mode][SaveData.current.level];
        }
        cashed = true;
        common_f6 = 0f;
        HOTween.To(this, 0.45f, new TweenParms().Prop("common_f6", 1f).Ease(EaseType.EaseInExpo).OnComplete(LoadNextChallenge));
    }

    /// <summary>
    /// Entry points for code outside this object: they look up the Effects Camera object and call
    /// its Main component.
    /// </summary>
    public static void SkipStatic() {
        GameObject.Find("Effects Camera").GetComponent<Main>().Skip(true);
    }

    public static void MoveOnStatic() {
        GameObject.Find("Effects Camera").GetComponent<Main>().MoveOn();
    }

    /// <summary>
    /// Assignment runs right to left, so skip is already true when the success setter runs.
    /// </summary>
    public void Skip(bool subtract = true) {
        if (subtract) {
            SaveData.skips--;
        }
        success = skip = true;
    }

    /// <summary>
    /// Does nothing until the round is won.
    /// </summary>
    public void MoveOn() {
        if (success) {
            NextChallenge();
        }
    }
}
