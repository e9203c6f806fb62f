/*
 * Runs the coin store popup and its in-app purchases. Load creates the persistent object, and its
 * Awake lays out every rect in rect[] by REC index and loads textures by TEX index. Awake also
 * starts an offer countdown, hooks Chartboost interstitial callbacks and registers
 * productIdentifiers with Unity IAP. Open picks the offer tile and message, then tweens the public
 * scale from zero; DrawGUI draws only while that scale is visible and turns button presses into
 * Purchase calls by product id. ProcessPurchase maps the id the store returns to a Give method,
 * which updates SaveData and PlayerPrefs, reports through AB.Purchase and usually closes the
 * popup. Load must run before Open, DrawGUI, IsOpen or Close, since they all read entity.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;
using Holoville.HOTween;

public class Store:MonoBehaviour , IStoreListener {

  static bool ready = true;
  static bool refactored = false;
  /// <summary>
  /// Indexed by msg_idx through the MSG constants.
  /// </summary>
  static string[] messages = new string[]{"You need coins! Want to buy more?","Do you want to buy coins?"};
  /// <summary>
  /// 0 shows the timed intro offer, 1 the timed quad offer, 2 and 3 the two halves of the ads tile.
  /// </summary>
  public static int offer = 2;
  static int dow = -1;
  static int sel = -1;
  /// <summary>
  /// Rect indices passed to Popup.CheckButtons by reference along with sel and dow; dow is what
  /// Button and ButtonWithCoords compare against to draw a pressed look.
  /// </summary>
  static int[] buttons = new int[]{REC.CSMA,REC.CMED,REC.CALL,REC.DOUB,REC.NO__,REC.REST,REC.BOAR,REC.OFFE};
  /// <summary>
  /// Indexed by the IDX constants, so their order must match; IDX.SMALL has no initializer and
  /// defaults to 0, which lines up with "small".
  /// </summary>
  static string[] productIdentifiers = new string[]{"small","medium","doubler","tripler","quadrupler","skips","intro","quadoffer","unlock","deluxe","large","unlock300"};
  static string[] multis = new string[]{"DOUBLE_","TRIPLE_","QUADRUPLE_"};
  /// <summary>
  /// Only membership is checked when products are registered, so ids here that are not in
  /// productIdentifiers have no effect.
  /// </summary>
  static List<string> consumables = new List<string>(new string[]{"unlock","unlock300","small","medium","large","lrg","skips","3skips"});
  
  private class REC{
    public const int TITL = 0;
    public const int DESC = 1;
    public const int CSMA = 2;
    public const int CMED = 3;
    public const int NO__ = 4;
    public const int CALL = 5;
    public const int DOUB = 6;
    public const int REST = 7;
    public const int HWEN = 8;
    public const int BOAR = 9;
    public const int LIN1 = 10;
    public const int LIN2 = 11;
    public const int OFFE = 12;
    public const int NOUP = 13;
    public const int NODW = 14;
    public const int REUP = 15;
    public const int REDW = 16;
    public const int TIME = 17;
    public const int LEFT = 18;
    public const int ADAN = 19;
    public const int ADLO = 20;
    public const int LEVS = 21;
  }
  
  private class TEX{
    public const int TITL = 0;
    public const int DOUB = 1;
    public const int TRIP = 2;
    public const int QUAD = 3;
    public const int BOAR = 4;
    public const int INTR = 5;
    public const int OFQU = 6;
    public const int ADS_ = 7;
    public const int CSMA = 8;
    public const int CMED = 9;
    public const int CALL = 10;
    public const int NO__ = 11;
    public const int REST = 12;
    public const int CLAR = 13;
  }
  
  private class MID{
    public const int DESC = 0;
    public const int LEVS = 1;
  }
  
  private class MSG{
    public const int OUT_OF_COINS = 0;
    public const int BUY_MORE_COINS = 1;
  }

  public static bool restoring;
  private static Store entity;
  static Vector2 pivot;
  static Rect[] rect;
  static Vector2[] midp;
  static Texture2D[] tex;
  static float w; static float h;
  /// <summary>
  /// HOTween animates this field by its name "scale", so the name and public access must stay; x is
  /// also the visibility test for drawing and IsOpen.
  /// </summary>
  [HideInInspector] public Vector2 scale;

  private static class IDX{
  
    public static int SMALL;
    public static int MEDIUM = 1;
    public static int DOUBLER = 2;
    public static int TRIPLER = 3;
    public static int QUADRUPLER = 4;
    public static int SKIPS = 5;
    public static int INTRO = 6;
    public static int QUADOFFER = 7;
    public static int UNLOCK = 8;
    public static int UNLOCKALL = 9;
    public static int LARGE = 10;
    public static int UNLOCK300 = 11;
  }

  static int[] coin_costs;
  static int msg_idx; static int multiidx; static int coinidx;
  public static int offertime;
  public static string time_left;
  static string left; static string levs;
  
  void Awake(){
    
    // Indexed by coinidx: 0 gives 500, 1 gives 1500, 2 gives 4000.
    coin_costs = new int[]{500,1500,4000};
    // The intro countdown starts whenever the stored intro time is under 600 seconds, and GetInt
    // reads a missing key as 0. If it doesn't start, a player with multi 1 gets the quad countdown
    // until 300 seconds are stored.
    if((!SaveData.deluxe && !PlayerPrefs.HasKey("INTRO_TIME")) || PlayerPrefs.GetInt("INTRO_TIME") < 600){
      StartCoroutine("TimeIntro");
    }else if(SaveData.multi == 1){
      if(!PlayerPrefs.HasKey("QUAD_TIME")){
        StartCoroutine("TimeQuad");
      }else{
        if(PlayerPrefs.GetInt("QUAD_TIME") < 300){
          StartCoroutine("TimeQuad");
        }
      }
    }
    
    w = Screen.width;
    h = Screen.height - Const.banneroffset;
    pivot = new Vector2(w*0.5f,h*0.5f);
    rect = new Rect[22];
    midp = new Vector2[2];
    
    float width = w*0.9f;
    float height = width*1.33453895571f;
    Rect fr = new Rect(w*0.05f,(h - height)*0.5f,width,height);
    
    {
      Rect r = fr;
      // Rect is a struct, so the chained assignment gives each entry its own copy and the edits to
      // LEFT and LEVS below leave OFFE unchanged.
      rect[REC.LEVS] = rect[REC.LEFT] = rect[REC.OFFE] = new Rect(r.x + (r.width*0.11f), r.y + ( r.height*0.27f), r.width*0.25f, r.width*0.5109329f);
      rect[REC.LEFT].width *= 0.5f;
      rect[REC.LEFT].x += rect[REC.LEFT].width * 0.9f;
      rect[REC.LEFT].height *= 0.16f;
      rect[REC.LEVS].width *= 0.5f;
      rect[REC.LEVS].x += rect[REC.LEVS].width * 0.27f;
      rect[REC.LEVS].y += rect[REC.LEVS].height * 0.49f;
      rect[REC.LEVS].height *= 0.16f;
      midp[MID.LEVS] = Fonts.GetMidpoint(ref rect[REC.LEVS]);
    }
    
    {
      width = fr.width*0.5f;
      // Three coin buttons stack beside the offer tile and fill its height: small and medium are
      // one unit tall, the third is 2.11875 units, with two equal gaps. With a 900-wide frame each
      // unit is about 101.4, the tile is about 459.8 tall, and each gap is about 21.1.
      rect[REC.CALL] = rect[REC.CMED] = rect[REC.CSMA] = new Rect(fr.x + (fr.width*0.89f)-width, rect[REC.OFFE].y, width, width*0.22535211f);
      float y = (rect[REC.OFFE].height - (rect[REC.CSMA].height*4.11875f))*0.5f;
      rect[REC.CMED].y += rect[REC.CSMA].height + y;
      rect[REC.CALL].y += (rect[REC.CSMA].height + y)*2f;
      rect[REC.CALL].height *= 2.11875f;
    }
    
    {
      rect[REC.BOAR] = new Rect(fr.x + (fr.width*0.11f), rect[REC.OFFE].y + (fr.width*0.53f), fr.width*0.37744033149f, fr.width*0.24371862f);
      rect[REC.DOUB] = rect[REC.BOAR];
      rect[REC.DOUB].x = fr.x + (fr.width*0.51f);
    }
    
    {
      rect[REC.NO__] = new Rect(fr.x + (fr.width*0.11f), fr.y + (fr.height*0.87f), fr.width*0.49f, fr.width*0.11576523f);
      rect[REC.NO__].x = fr.x + (fr.width*0.2505f);
      width = rect[REC.NO__].width*0.5616641901931649f;
      rect[REC.REST] = new Rect(fr.x + (fr.width*0.89f)-width, rect[REC.NO__].y, width, rect[REC.NO__].height);
    }
    
    // These are normalized texture-coordinate rects, not screen rects; each picks one band of a
    // two-state image, one for idle and one for pressed.
    rect[REC.NOUP] = new Rect(0,0,1f,0.47580644f);
    rect[REC.NODW] = new Rect(0,0.5f,1f,0.47580644f);
    rect[REC.REUP] = new Rect(0,0, 1f,0.47580644f);
    rect[REC.REDW] = new Rect(0,0.5f,1f,0.47580644f);
    
    {
      // The description rect spans from 10% left of the screen to 10% past its right edge.
      Rect r = new Rect(w*-0.1f,fr.y + (fr.height*0.135f),w*1.2f,fr.height*0.12f);
      rect[REC.DESC] = r;
      midp[MID.DESC] = Fonts.GetMidpoint(ref r);
    }

    // Left and right halves of the ads texture; offer 2 shows the left half, offer 3 the right.
    rect[REC.ADAN] = new Rect(0f,0f,0.49710146f,1f);
    rect[REC.ADLO] = new Rect(0.5f,0f,0.49710146f,1f);
    
    {
      Rect r = fr;
      height = r.height*0.06f;
      // The title width follows from its height by a fixed factor, and it is centred in the frame.
      width = height*3.317073170731707f;
      rect[REC.TITL] = new Rect(r.x + ((r.width - width)*0.5f), r.y + (r.height*0.04f),width,height);
      // The two divider lines sit at 14% and 24% of the frame height.
      rect[REC.LIN1] = rect[REC.LIN2] = new Rect(r.x + (r.width*0.05f), r.y + (r.height*0.14f),r.width*0.9f,r.height*0.005f);
      rect[REC.LIN2].y += r.height*0.1f;
    }
    // Array order must follow the TEX constants.
    tex = new Texture2D[]{Resources.Load("Store/Title") as Texture2D,Resources.Load("Store/Doubler") as Texture2D,Resources.Load("Store/Tripler") as Texture2D,Resources.Load("Store/Quadrupler") as Texture2D,Resources.Load("Store/Board") as Texture2D,Resources.Load("Store/Offer_Intro") as Texture2D,Resources.Load("Store/Offer_Quad") as Texture2D,Resources.Load("Store/Ads") as Texture2D,Resources.Load("Store/Coins_Small") as Texture2D,Resources.Load("Store/Coins_Medium") as Texture2D,Resources.Load("Store/Coins_Unlock") as Texture2D,Resources.Load("Store/No") as Texture2D,Resources.Load("Store/Restore") as Texture2D,Resources.Load("Store/Coins_Large") as Texture2D};
    
    CallChartboost();
    
    InitializeUnityIAP();
  }

  void OnApplicationPause(bool paused){
    if(paused){
      return;
    }
  }
  
  public static void DrawGUI(){
    // Everything is skipped while the popup is scaled to nearly nothing; the backdrop alpha
    // follows the same scale, so it fades in and out with the tween.
    if(entity.scale.x > 0.01f){
      Popup.CheckButtons(ref rect,ref buttons,ref sel,ref dow);
      GUI.color = new Color(0.22f,0.22f,0.22f,entity.scale.x*0.8f);
      GUI.DrawTexture(Const.full_rect,Const.px_tex,ScaleMode.StretchToFill);
      GUI.color = Const.white;
      // All popup elements after this are scaled around the screen centre, which produces the grow
      // and shrink animation.
      GUIUtility.ScaleAroundPivot(entity.scale,pivot);
      SmartPopup.Draw(true);

      if(Button(REC.CSMA,TEX.CSMA)){
        coinidx = 0;
        Purchase(IDX.SMALL);
      }

      if(Button(REC.CMED,TEX.CMED)){
        coinidx = 1;
        Purchase(IDX.MEDIUM);
      }

      // The third coin button buys deluxe until it is owned, then becomes the large coin pack.
      if(!SaveData.deluxe){
        if(Button(REC.CALL,TEX.CALL)){
          PurchaseDeluxe();
        }
      }else{
        if(Button(REC.CALL,TEX.CLAR)){
          coinidx = 2;
          Purchase(IDX.LARGE);
        }
      }
      
      switch(offer){
        // The intro tile shows the levels left and the remaining level count. Scaling around the
        // pivot is applied again after each text draw, as in OfferButton, before drawing
        // continues.
        case 0: OfferButton(TEX.INTR); Fonts.Draw(ref rect[REC.LEFT],Fonts.serif_center,left); GUIUtility.ScaleAroundPivot(entity.scale,pivot); Fonts.DrawSize(ref rect[REC.LEVS],ref midp[MID.LEVS],Fonts.serif_center,levs,0.65f); GUIUtility.ScaleAroundPivot(entity.scale,pivot); break;
        case 1: OfferButton(TEX.OFQU); break;
        case 2:
          if(dow == REC.OFFE){
            GUI.color = new Color(0.8f,0.8f,0.8f,1f);
          }
          GUI.DrawTextureWithTexCoords(rect[REC.OFFE],tex[TEX.ADS_],rect[REC.ADAN]);
          GUI.color = Const.white;
          if(GUI.Button(rect[REC.OFFE],string.Empty,Const.no_style)){
            Advertisement.LoadAd(Advertisement.INTERSTITIAL);
          }
          
        break;
        case 3:
          if(dow == REC.OFFE){
            GUI.color = new Color(0.8f,0.8f,0.8f,1f);
          }
          GUI.DrawTextureWithTexCoords(rect[REC.OFFE],tex[TEX.ADS_],rect[REC.ADLO]);
          GUI.color = Const.white;
          if(GUI.Button(rect[REC.OFFE],string.Empty,Const.no_style)){
            Advertisement.LoadAd(Advertisement.INCENTIVIZED);
          }
        break;
      }
      
      // The multiplier button offers the next step above the current multi: 1 offers the doubler,
      // 2 the tripler and 3 the quadrupler. At 4 the quadrupler texture is drawn greyed, with no
      // button.
      switch(SaveData.multi){
        case 1:
          if(Button(REC.DOUB,TEX.DOUB)){
            PurchaseDoubler();
          }
        break;
        case 2:
          if(Button(REC.DOUB,TEX.TRIP)){
            PurchaseTripler();
          }
        break;
        case 3:
          if(Button(REC.DOUB,TEX.QUAD)){
            PurchaseQuadrupler();
          }
        break;
        case 4:
          GUI.color = new Color(0.6f,0.6f,0.6f);
          GUI.DrawTexture(rect[REC.DOUB],tex[TEX.QUAD]);
          GUI.color = Const.white;
        break;
      }
      if(Button(REC.BOAR,TEX.BOAR)){
        Application.OpenURL("http://www.amazon.com/dp/B000000000");
      }
      if(ButtonWithCoords(REC.NO__,TEX.NO__,REC.NOUP,REC.NODW)){
        Close();
      }
      GUI.DrawTexture(rect[REC.TITL],tex[TEX.TITL]);
      GUI.color = new Color32(0,159,223,255);
      GUI.DrawTexture(rect[REC.LIN2],Const.px_tex,ScaleMode.StretchToFill);
      GUI.DrawTexture(rect[REC.LIN1],Const.px_tex,ScaleMode.StretchToFill);
      GUI.color = Const.white;
      
      // The buy-more message draws at its normal size; the out-of-coins message is scaled to 0.85.
      if(msg_idx == MSG.BUY_MORE_COINS){
        Fonts.Draw(ref rect[REC.DESC],ref midp[MID.DESC],Fonts.serif_center,messages[msg_idx]);
      }else{
        Fonts.DrawSize(ref rect[REC.DESC],ref midp[MID.DESC],Fonts.serif_center,messages[msg_idx],0.85f);
      }
    }
  }
  
  static void OfferButton(int texidx){
    if(Button(REC.OFFE,texidx)){
      PurchaseOffer();
    }
    Fonts.Draw(ref rect[REC.TIME],Fonts.serif_center,time_left);
    GUIUtility.ScaleAroundPivot(entity.scale,pivot);
  }
  
  static bool Button(int recidx, int texidx){
    // A pressed button is tinted grey, and the tint is reset to white before the invisible
    // hit-test button is drawn.
    if(dow == recidx){
      GUI.color = new Color(0.8f,0.8f,0.8f,1);
    }
    GUI.DrawTexture(rect[recidx],tex[texidx], ScaleMode.StretchToFill);
    GUI.color = Const.white;
    return GUI.Button(rect[recidx],string.Empty,Const.no_style);
  }

  static bool ButtonWithCoords(int recidx, int texidx, int up, int down){
    // Picks the pressed or idle texture band by whether dow equals this button's rect.
    GUI.DrawTextureWithTexCoords(rect[recidx],tex[texidx],rect[dow == recidx ? down : up]);
    return GUI.Button(rect[recidx],string.Empty,Const.no_style);
  }
  
  
//&&&&&&&&&&&&&&&& PURCHASING
  
  static void Purchase(int idx){
    // Purchases are ignored while ready is false. BuyProductID does nothing unless IAP has
    // initialized and the product is available.
    if(!ready){ return; }
    restoring = false;
    BuyProductID(productIdentifiers[idx]);
  }
  
  public static void PurchaseUnlock(){
    Purchase(IDX.UNLOCK);
  }

  public static void PurchaseUnlock300(){
    Purchase(IDX.UNLOCK300);
  }
  
  public static void PurchaseDeluxe(){
    Purchase(IDX.UNLOCKALL);
  }
  
  public static void PurchaseDoubler(){
    multiidx = 0;
    Purchase(IDX.DOUBLER);
  }
  
  public static void PurchaseTripler(){
    multiidx = 1;
    Purchase(IDX.TRIPLER);
  }
  
  public static void PurchaseQuadrupler(){
    multiidx = 2;
    Purchase(IDX.QUADRUPLER);
  }
  
  public static void PurchaseSkips(){
    Purchase(IDX.SKIPS);
  }
  
  public static void PurchaseOffer(){
    // Only the timed offers can be bought; offers 2 and 3 are ad tiles handled inside DrawGUI.
    switch(offer){
      case 0: Purchase(IDX.INTRO); break;
      case 1: multiidx = 2; Purchase(IDX.QUADOFFER); break; // quad
    }
  }

  static void GiveSkips(){
    SaveData.skips += 4;
    Main.SkipStatic();

    AB.Purchase("Skips","0.99");
  }

  static void GiveUnlock(string at){
    // The level number is read from the fourth character onward. Max only rises, to that number
    // plus one unlock block, and MAX stores the number in blocks by integer division.
    int number = int.Parse(at.Substring(3));
    if(number >= SaveData.max){
      SaveData.max = number + Const.LEVELS_PER_UNLOCK;
      PlayerPrefs.SetInt("MAX",number/Const.LEVELS_PER_UNLOCK);
      PlayerPrefs.Save();
    }
    if(Application.loadedLevelName.Equals("Wall")){
      Application.LoadLevel("Effects");
    }
    AB.Purchase("Unlock","0.99");
  }

  
  static void GiveUnlock(){ 
    SaveData.max += Const.LEVELS_PER_UNLOCK;
    // MAX counts unlock blocks, incrementing by one per unlock and starting at 1 if absent.
    PlayerPrefs.SetInt("MAX",PlayerPrefs.HasKey("MAX") ? PlayerPrefs.GetInt("MAX")+1:1);
    PlayerPrefs.Save();
    // A purchase made on the Wall scene moves the player on to Effects.
    if(Application.loadedLevelName.Equals("Wall")){
      Application.LoadLevel("Effects");
    }
    AB.Purchase("Unlock","0.99");
  }
  
  static void GiveUnlock300(){
    SaveData.max += 300;
    SaveData.unlocked300 = true;
    PlayerPrefs.SetInt("UNLOCKED300",1);
    // This unlock adds 300 levels and five blocks to the MAX counter.
    PlayerPrefs.SetInt("MAX",PlayerPrefs.HasKey("MAX") ? PlayerPrefs.GetInt("MAX")+5:5);
    PlayerPrefs.Save();
    if(Application.loadedLevelName.Equals("Wall")){
      Application.LoadLevel("Effects");
    }
    AB.Purchase("Unlock 300","2.99");
  }
  
  static void GiveDeluxe(){
    GiveDeluxe(false);
  }
  
  static void GiveDeluxe(bool isIntro){
    SaveData.deluxe = true;
    PlayerPrefs.SetInt("DX",0);
    // Deluxe also grants the medium coin amount, 1500.
    SaveData.coins += coin_costs[1];
    if(Application.loadedLevelName.Equals("Wall")){
      Application.LoadLevel("Effects");
    }else{
      Close();
    }
    AB.Purchase("Unlock All",isIntro ? "2.99":"4.99");
  }
  
  static void GiveCoins(){
    switch(coinidx){
      case 0: AB.Purchase("Small Coins","0.99"); break;
      case 1: AB.Purchase("Medium Coins","1.99"); break;
      // Any index other than 0 or 1 is treated as the large pack, which also adds 8 skips;
      // coin_costs[coinidx] then requires coinidx to be 0, 1 or 2.
      default: SaveData.skips += 8; AB.Purchase("Large Coins","4.99"); break;
    }
    SaveData.coins += coin_costs[coinidx];
    Close();
  }

  static void GiveIntro(){
    // The countdown stops, and INTRO_TIME is written as 600 so Awake won't restart the intro offer
    // on a later launch.
    entity.StopCoroutine("TimeIntro");
    offer = 2;
    PlayerPrefs.SetInt("INTRO_TIME",600);
    GiveDeluxe(true);
    if(Application.loadedLevelName.Equals("Effects")){
      Main.MoveOnStatic();
    }
  }
  
  static void GiveQuadOffer(){
    entity.StopCoroutine("TimeQuad");
    // Writing 300 blocks the quad countdown from restarting; multiidx 2 makes GiveMulti raise
    // multi to 4.
    offer = 3;
    PlayerPrefs.SetInt("QUAD_TIME",300);
    multiidx = 2;
    GiveMulti(true);
    if(Application.loadedLevelName.Equals("Effects")){
      Main.MoveOnStatic();
    }
  }
  
  static void GiveMulti(){
    GiveMulti(false);
  }
  
  static void GiveMulti(bool isSpecialOffer){
    // multiidx 0, 1 or 2 maps to multiplier 2, 3 or 4, and multi is only ever raised, never
    // lowered.
    int n = multiidx+2;
    if(n > SaveData.multi){
      SaveData.multi = n;
    }
    // This writes a flag such as "DOUBLE_COINS" for the bought tier.
    PlayerPrefs.SetInt(multis[multiidx]+"COINS",1);
    PlayerPrefs.Save();
    if(Application.loadedLevelName.Equals("Effects")){
      Main.MoveOnStatic();
    }
    Close();
    AB.Purchase("Multiplier",isSpecialOffer ? "2.99" : "1.99");
  }
  
  public static void Load(){
    entity = new GameObject("Store").AddComponent<Store>();
    DontDestroyOnLoad(entity);
  }
  
  public static void Open(bool out_of_coins = false){

    // With no timed offer running, the tile is picked at random between the two ad halves, since
    // Random.Range over ints excludes 2. Otherwise the countdown text rect is placed inside the
    // offer tile, 20% down for the quad offer or 28% for the intro, and one tenth as tall.
    if( offer >= 2 ){

      offer = 2 + Random.Range(0,2);
    }

    else{
      if(offer == 0){
        left = (SaveData.max - SaveData.current.level).ToString();
        levs = (Challenge.list.Length - SaveData.max).ToString();
      }
      rect[REC.TIME] = rect[REC.OFFE];
      rect[REC.TIME].y += offer == 1 ? rect[REC.TIME].height*0.2f : rect[REC.TIME].height*0.28f;
      rect[REC.TIME].height *= 0.1f;
    }
    msg_idx = out_of_coins ? MSG.OUT_OF_COINS : MSG.BUY_MORE_COINS;
    KillAndPopup();
  }

  public static void KillAndPopup(){
    // Any running open or close tween is killed first, so the two don't fight. The scale then
    // restarts at zero and springs elastically to one over 0.6 seconds.
    HOTween.Kill(entity);
    entity.scale = Vector2.zero;
    HOTween.To(
      entity,
      0.6f,
      new TweenParms()
        .Prop("scale",Vector2.one)
        .Ease(EaseType.EaseOutElastic)
    );
  }
  
  public static bool IsOpen(){
    // This threshold is higher than DrawGUI's 0.01, so during the close tween the popup can still
    // be drawn while IsOpen already reports false.
    return entity.scale.x > 0.1f;
  }

  public static void Close(){
    HOTween.Kill(entity);
    HOTween.To(
      entity,
      0.5f,
      new TweenParms()
        .Prop("scale",Vector2.zero)
        .Ease(EaseType.EaseInExpo)
    );
  }

  void CallChartboost(){
    Chartboost.Create();
    // Both clicking and closing an interstitial move the game on.
    Chartboost.didClickInterstitial += obj=>{ GoAhead(); };
    Chartboost.didCloseInterstitial += obj=>{ GoAhead(); };
  }

  void GoAhead(){
    // Only from the scene at build index 2 does this load Effects, while the current level is
    // below max or deluxe is owned, and otherwise Wall.
    if(Application.loadedLevel == 2){
      if(SaveData.current.level < SaveData.max || SaveData.deluxe){
        Application.LoadLevel("Effects");
      }else{
        Application.LoadLevel("Wall");
      }
    }
  }

  string SecondsToReadableTime(int ticks, int total_minutes){
    // Returns the time remaining as mm:ss: ticks 75 of 10 minutes leaves 525 seconds, shown as
    // "08:45", and ticks 600 gives "00:00".
    int seconds = total_minutes*60 - ticks;
    int minutes = seconds/60;
    seconds -= minutes*60;
    return minutes.ToString().PadLeft(2,'0')+":"+seconds.ToString().PadLeft(2,'0');
  }

  IEnumerator TimeIntro(){
    offer = 0;
    offertime = PlayerPrefs.HasKey("INTRO_TIME") ? PlayerPrefs.GetInt("INTRO_TIME") : 0;
    time_left = SecondsToReadableTime(offertime,10);
    // Counts up one tick per second and writes INTRO_TIME every tick, but saves to disk only every
    // 60 ticks. The count resumes from the stored value and stops at 600, on buying deluxe, or
    // once max reaches 660; offer then falls back to the ad tiles.
    while(offertime < 600 && (!SaveData.deluxe && SaveData.max < 660)){
      yield return new WaitForSeconds(1f);
      PlayerPrefs.SetInt("INTRO_TIME",++offertime);
      if(offertime % 60 == 0) {
        PlayerPrefs.Save();
      }
      time_left = SecondsToReadableTime(offertime,10);
    }
    offer = 2;
  }

  IEnumerator TimeQuad(){
    offer = 1;
    offertime = PlayerPrefs.HasKey("QUAD_TIME") ? PlayerPrefs.GetInt("QUAD_TIME") : 0;
    time_left = SecondsToReadableTime(offertime,5);
    while(offertime < 300){
      yield return new WaitForSeconds(1f);
      // Any multiplier purchase ends the quad countdown early and marks it finished.
      if(SaveData.multi > 1){
        offertime = 300;
        PlayerPrefs.SetInt("QUAD_TIME",300);
        PlayerPrefs.Save();
        break;
      }

      PlayerPrefs.SetInt("QUAD_TIME",++offertime);
      if(offertime % 60 == 0){
        PlayerPrefs.Save();
      }
      time_left = SecondsToReadableTime(offertime,5);
    }
    // After the countdown ends, the tile shows the incentivized ad half.
    offer = 3;
  }
  
  static IStoreController m_StoreController;
  static IExtensionProvider m_StoreExtensionProvider;

  void InitializeUnityIAP(){
    var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
    foreach(string productid in productIdentifiers){
      // For example, "small" registers as consumable and "doubler" as non-consumable.
      bool consumable = consumables.Contains(productid);
      builder.AddProduct(productid,consumable ? ProductType.Consumable: ProductType.NonConsumable);
    }
    UnityPurchasing.Initialize(this,builder);
  }

  static bool IsInitialized(){
    return m_StoreController != null && m_StoreExtensionProvider != null;
  }
  
  public void OnInitialized(IStoreController controller,IExtensionProvider extensions){    
    // Both references must be set for IsInitialized, and so for BuyProductID.
    m_StoreController = controller;
    m_StoreExtensionProvider = extensions;
    ready = true;
  }
  
  public void OnInitializeFailed(InitializationFailureReason error){
  }

  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
    
    // Maps the id the store returns to the matching grant. Ids not listed fall through to default
    // and get a single unlock block, and deluxe and intro are skipped if deluxe is already owned.
    // Returning Complete tells Unity IAP the purchase has been fully handled.
    switch(args.purchasedProduct.definition.id){
      case "small": coinidx = 0; GiveCoins(); break;
      case "medium": coinidx = 1; GiveCoins(); break;
      case "large": case "lrg": coinidx = 2; GiveCoins(); break;
      case "unlockall": case "deluxe": if(!SaveData.deluxe){ GiveDeluxe(); } break;
      case "doubler": multiidx = 0; GiveMulti(); break;
      case "tripler": multiidx = 1; GiveMulti(); break;
      case "quadrupler": multiidx = 2; GiveMulti(); break;
      case "skips": case "3skips": GiveSkips(); break;
      case "intro": if(!SaveData.deluxe){ GiveIntro(); }break;
      case "quadoffer": GiveQuadOffer(); break;
      case "unlock300": case "2": case "1": GiveUnlock300(); break;
      case "unlock": default: GiveUnlock(); break;
    }
    return PurchaseProcessingResult.Complete;
  }
  
  public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason){
  }
  
  public static void BuyProductID(string productId){
    if(IsInitialized()){
      Product product = m_StoreController.products.WithID(productId);
          
      if(product != null && product.availableToPurchase){
        m_StoreController.InitiatePurchase(product);
      }
    }
  }
  
  static void Restore(){
    // Restored purchases come back through ProcessPurchase, and restoring is set for the length of
    // that flow.
    restoring = true;
    m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) => {
    });
  }
}
