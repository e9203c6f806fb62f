/*
 * Draws a framed popup background in two sizes, tall and small, each 90% of the screen width and
 * centred in the screen height above the banner offset. Start builds three stacked rects per size:
 * a top edge strip, a body and a bottom edge strip. Draw paints the top strip from the edge
 * texture through the mask material and stretches the one-pixel texture over the body. It reuses
 * the same edge texture, mirrored, for the bottom strip. Load creates the persistent object whose
 * Start fills the statics, so it must run before any Draw.
 */
using UnityEngine;
using ChartboostSDK;
using Holoville.HOTween;

public class SmartPopup:MonoBehaviour {

  public const int TOP = 0;
  public const int BOT = 1;
  public const int MID = 2;

  static Texture2D tex;
  static Texture2D px;
  static Material mask;
  static Vector2 midtall;
  static Vector2 midsmal;
  static Vector2 flip;
  static Rect[] tall;
  static Rect[] smal;
  static Rect full;
  
  void Start(){
  
    DontDestroyOnLoad(this);
    
    tall = new Rect[3];
    smal = new Rect[3];
    
    float w = Screen.width;
    float h = Screen.height - Const.banneroffset;
    // Total heights of the two frames, used only to centre each stack vertically; with w = 1000
    // the frame is 900 wide.
    float th = (w*0.9f)*1.33453895571f;
    float sh = (w*0.9f)*0.6263538f;
    float x = w * 0.05f;
    float y = (h - th)*0.5f;
    float width = w*0.9f;
    float edge = width*0.033768225f;
    
    tall[0] = new Rect(x,y,width,edge);
    y += edge;
    tall[1] = new Rect(x,y,width,Mathf.Round(width*1.2670025f));
    y += tall[1].height;
    tall[2] = new Rect(x,y,width,edge);
    midtall = new Vector2(tall[2].x + (tall[2].width*0.5f),tall[2].y + (tall[2].height*0.5f));
    y = (h - sh)*0.5f;
    smal[0] = new Rect(x,y,width,edge);
    y += edge;
    smal[1] = new Rect(x,y,width,Mathf.Round(width*0.5588173f));
    y += smal[1].height;
    smal[2] = new Rect(x,y,width,edge);
    midsmal = new Vector2(smal[2].x + (smal[2].width*0.5f),smal[2].y + (smal[2].height*0.5f));
    // Each body rect grows by 2 pixels above and below, so it overlaps both edge strips.
    tall[1].y -= 2f;
    tall[1].height += 4f;
    smal[1].y -= 2f;
    smal[1].height += 4f;
    
    tex = Resources.Load("Smart") as Texture2D;
    px = Resources.Load("PX") as Texture2D;
    flip = new Vector2(1f,-1f);
    mask = new Material(Shader.Find("GUI/Text Shader 3.X"));
    mask.mainTexture = tex;
  }
  
  public static void Draw(bool istall){
    Rect[] a = istall ? tall : smal;
    Graphics.DrawTexture(a[0],tex,mask);
    GUI.DrawTexture(a[1],px,ScaleMode.StretchToFill);
    Matrix4x4 pre = GUI.matrix;
    // Scaling by (1,-1) around the bottom strip's centre draws the edge texture upside down in
    // place; the saved matrix is restored so later GUI drawing isn't mirrored.
    GUIUtility.ScaleAroundPivot(flip,istall ? midtall : midsmal);
    Graphics.DrawTexture(a[2],tex,mask);
    GUI.matrix = pre;
  }

  public static void Load(){
    new GameObject("SmartPopup").AddComponent<SmartPopup>();
  }
}
