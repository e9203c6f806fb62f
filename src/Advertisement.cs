using UnityEngine;

/// <summary>
/// House-ad scene shown every ninth level, and the store links of the promoted apps.
/// </summary>
public class Advertisement : MonoBehaviour {

    public const int INTERSTITIAL = 0;
    public const int INCENTIVIZED = 1;

    /// <summary>
    /// Ad scenes shown since the last reset; saved under "AD".
    /// </summary>
    public static int idx;

    /// <summary>
    /// One ad image per promoted app, in the order of apps.
    /// </summary>
    public Texture2D[] tex;

    /// <summary>
    /// Promoted apps in the order of OfferWall's rows ANI, QUO, EFX, RUS.
    /// </summary>
    private static string[] apps = new string[] { "Animals", "Quotes", "Effects", "Russian" };

    private Rect image;
    private Rect cont;

    public static string GetUrl(int i) {
        return "http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex." + apps[i];
    }

    /// <summary>
    /// Opens the app's store page; the game stays where it is.
    /// </summary>
    public static void LoadAd(int kind) {
        Application.OpenURL(GetUrl(kind));
    }

    private void Start() {
        idx++;
        PlayerPrefs.SetInt("AD", idx);
        PlayerPrefs.Save();
        float w = Screen.width;
        float h = Screen.height - Const.banneroffset;
        image = new Rect(0f, 0f, w, h);
        // Placed like Main's centred continue button.
        float contw = w * 0.35f;
        cont = new Rect(w * 0.325f, 0f, contw, contw * 0.42913386f);
        cont.y = h * 0.98f - cont.height;
    }

    private void OnGUI() {
        int app = (idx - 1) % apps.Length;
        GUI.DrawTexture(image, tex[app]);
        // Continue is asked first, so that a tap on it does not also open the ad under it.
        if (GUI.Button(cont, string.Empty, Const.continue_style)) {
            Application.LoadLevel(SaveData.current.level >= SaveData.max && !SaveData.deluxe ? "Wall" : "Effects");
        } else if (GUI.Button(image, string.Empty, Const.no_style)) {
            Application.OpenURL(GetUrl(app));
        }
    }
}
