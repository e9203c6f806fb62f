using UnityEngine;

/// <summary>
/// The game's scene table, as Unity's build settings and scene files would give it: the eight
/// scenes in build order, each built with its objects and inspector values. Every inspector
/// texture is a blank placeholder named after its slot, such as "Effects.tex[9]".
/// </summary>
public static class Scenes
{
    public const int WIDTH = 1080, HEIGHT = 1920;

    /// <summary>Registers the scenes, sets the screen and loads Title.</summary>
    public static void Start()
    {
        Host.Register("Title", () => {
            Title title = new GameObject("Title").AddComponent<Title>();
            title.tex = Textures("Title.tex", 5);
            title.style = Styles("Title.style", 4);
        });
        Host.Register("Effects", () => {
            GameObject camera = new GameObject("Effects Camera");
            camera.AddComponent<Camera>();
            Main main = camera.AddComponent<Main>();
            main.plane = new GameObject("Plane");
            main.plane.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
            main.rt = new RenderTexture(1, 1, 0) { name = "Effects.rt" };
            main.tex = Textures("Effects.tex", 21);
            main.style = Styles("Effects.style", 12);
        });
        Host.Register("Redirect", () => new GameObject("Redirect").AddComponent<KickToNextPuzzle>());
        Host.Register("Wall", () => new GameObject("Wall").AddComponent<Wall>().tex = Textures("Wall.tex", 15));
        Host.Register("OfferWall", () => new GameObject("OfferWall").AddComponent<OfferWall>().tex = Textures("OfferWall.tex", 18));
        Host.Register("Credits", () => new GameObject("Credits").AddComponent<Credits>().home_btn = Style("Credits.home_btn"));
        Host.Register("Tutorial", () => new GameObject("Tutorial").AddComponent<Tutorial>().images = Textures("Tutorial.images", 4));
        Host.Register("Advertisement", () => new GameObject("Advertisement").AddComponent<Advertisement>().tex = Textures("Advertisement.tex", 4));
        Host.Start(WIDTH, HEIGHT);
    }

    static Texture2D Texture(string name)
    {
        return new Texture2D(1, 1) { name = name };
    }

    static Texture2D[] Textures(string slot, int count)
    {
        Texture2D[] textures = new Texture2D[count];
        for (int i = 0; i < count; i++)
            textures[i] = Texture(slot + "[" + i + "]");
        return textures;
    }

    static GUIStyle Style(string slot)
    {
        GUIStyle style = new GUIStyle();
        style.normal.background = Texture(slot + ".normal");
        style.active.background = Texture(slot + ".active");
        return style;
    }

    static GUIStyle[] Styles(string slot, int count)
    {
        GUIStyle[] styles = new GUIStyle[count];
        for (int i = 0; i < count; i++)
            styles[i] = Style(slot + "[" + i + "]");
        return styles;
    }
}
