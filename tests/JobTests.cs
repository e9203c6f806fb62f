/*
 * Plays the game with taps, drags, key presses and frame waits sent through Host, then checks the
 * loaded scene, what was drawn or logged, and static state such as SaveData and PlayerPrefs. Each
 * test starts with Launch and reaches its screen through the Session helpers Play, Tap, Spell, Win
 * and Home. State carries across scenes within a test, so coins spent at one level are gone at the
 * next. Host.Wait lets frames pass where a result, such as the scene named to
 * Application.LoadLevel, only appears on a later frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test a job, played through the scenes as the player plays them.</summary>
public class JobTests : Session
{
    /// <summary>
    /// Each title button is tried and left with Escape: style[1] loads Tutorial, tex[2] loads
    /// Credits, style[3] opens the store with no scene change, and style[0] loads Effects. Only a
    /// second Escape, on the title itself, sets Host.quit; closing the store does not.
    /// </summary>
    [Fact]
    public void TitleScreen()
    {
        Launch();
        Assert.True(Shows("Title.tex[0]"));
        Assert.True(Shows("250"));
        Tap("Title.style[1].normal");
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
        Tap("Title.tex[2]");
        Assert.Equal("Credits", Application.loadedLevelName);
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
        Tap("Title.style[3].normal");
        Host.Wait(1);
        Assert.True(Store.IsOpen());
        Assert.True(Shows("Store/Title"));
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
        Assert.False(Store.IsOpen());
        Assert.False(Host.quit);
        Tap("Title.style[0].normal");
        Assert.Equal("Effects", Application.loadedLevelName);
        Host.Key(KeyCode.Escape);
        Host.Wait(1);
        Host.Key(KeyCode.Escape);
        Assert.True(Host.quit);
    }

    /// <summary>
    /// With multi at 3, coins stay at 250 after the win until style[6] is tapped. That tap adds
    /// three times COINS_PER_MULTI[1], logs the completion and reloads Effects at level 12.
    /// </summary>
    [Fact]
    public void SolvingAPuzzle()
    {
        Launch();
        SaveData.multi = 3;
        Play(11);
        Tap("Effects.tex[1]");
        Spell(Solution());
        Host.Wait(8);
        Assert.True(Shows("BETTY\nWHITE"));
        Assert.Equal(250, SaveData.coins);
        Tap("Effects.style[6].normal");
        Host.Wait(1);
        Assert.Equal(250 + Const.COINS_PER_MULTI[1] * 3, SaveData.coins);
        Assert.True(Logged("AB " + AB.stream + ": Completion at level 11"));
        Assert.Equal(12, SaveData.current.level);
        Assert.Equal("Effects", Application.loadedLevelName);
        Assert.Equal("Earth", Challenge.current.answer);
    }

    /// <summary>
    /// Five wrong letters fill the answer, with style[7] drawn once for each. Taking back the first
    /// box removes its E, leaving SROH. The 10 tiles left are 14 less the 4 letters placed, just as
    /// 13 in Hint is 14 less one hinted letter.
    /// </summary>
    [Fact]
    public void WrongAnswerAndTakingBack()
    {
        Launch();
        Play(0);
        Spell("ESROH");
        Assert.Equal(5, Host.drawn.FindAll(d => d.name == "Effects.style[7].normal").Count);
        Tap(Host.drawn.Find(d => d.kind == "box"));
        Assert.Equal("SROH", Answer());
        Assert.False(Shows("Effects.style[7].normal"));
        Assert.Equal(10, Tiles().Count);
    }

    /// <summary>
    /// Four taps on tex[1] take step from 1 to 4. The fifth tap shows Popup/Skip; once skips is 0,
    /// it shows Popup/More and step stays at 4.
    /// </summary>
    [Fact]
    public void Reveal()
    {
        Launch();
        Play(0);
        for (int step = 1; step <= 4; step++)
        {
            Tap("Effects.tex[1]");
            Assert.Equal(step, SaveData.current.step);
        }
        Tap("Effects.tex[1]");
        Host.Wait(1);
        Assert.True(Shows("Popup/Skip"));
        Tap("NO");
        Host.Wait(1);
        SaveData.skips = 0;
        Tap("Effects.tex[1]");
        Host.Wait(1);
        Assert.True(Shows("Popup/More"));
        Assert.Equal(4, SaveData.current.step);
    }

    /// <summary>
    /// A paid hint costs 50 coins (250 to 200) and places one letter of the solution, which tapping
    /// style[5] does not take back. At a freehint level, style[9] gives the hint for nothing. With
    /// 49 coins, one short, the store opens and no letter is placed.
    /// </summary>
    [Fact]
    public void Hint()
    {
        Launch();
        Play(0);
        Tap("Effects.style[2].normal");
        Assert.Equal(200, SaveData.coins);
        Assert.Equal(1, Answer().Length);
        Assert.Contains(Answer(), Solution());
        Tap("Effects.style[5].normal");
        Assert.Equal(1, Answer().Length);
        Assert.Equal(13, Tiles().Count);
        Assert.True(Logged("AB " + AB.stream + ": Hint at level 0"));
        Home();
        Play(Challenge.freehint[0]);
        Tap("Effects.style[9].normal");
        Assert.Equal(200, SaveData.coins);
        Assert.Equal(1, Answer().Length);
        SaveData.coins = 49;
        Tap("Effects.style[2].normal");
        Host.Wait(1);
        Assert.True(Store.IsOpen());
        Assert.True(Shows("You need coins! Want to buy more?"));
        Assert.Equal(1, Answer().Length);
    }

    /// <summary>
    /// A bomb costs 200 coins (250 to 50), leaves only as many tiles as the solution has letters,
    /// and draws tex[10]. At a freebomb level, style[10] does the same for nothing. At level 1 the
    /// 50 coins left fall short, so the store opens and all 14 tiles stay.
    /// </summary>
    [Fact]
    public void Bomb()
    {
        Launch();
        Play(0);
        Tap("Effects.style[3].normal");
        Assert.Equal(50, SaveData.coins);
        Assert.Equal(Solution().Length, Tiles().Count);
        Assert.True(Shows("Effects.tex[10]"));
        Assert.True(Logged("AB " + AB.stream + ": Bomb at level 0"));
        Home();
        Play(Challenge.freebomb[0]);
        Tap("Effects.style[10].normal");
        Assert.Equal(50, SaveData.coins);
        Assert.Equal(Solution().Length, Tiles().Count);
        Home();
        Play(1);
        Tap("Effects.style[3].normal");
        Host.Wait(1);
        Assert.True(Store.IsOpen());
        Assert.Equal(14, Tiles().Count);
    }

    /// <summary>
    /// The fifth reveal tap offers a skip. YES leaves skips at 3 and plays the Skip_0 frames, and
    /// style[6] then moves to level 1 with no coins added.
    /// </summary>
    [Fact]
    public void Skip()
    {
        Launch();
        Play(0);
        for (int i = 0; i < 5; i++)
            Tap("Effects.tex[1]");
        Host.Wait(1);
        Tap("YES");
        Host.Wait(3);
        Assert.Equal(3, SaveData.skips);
        Assert.Contains(Host.drawn, d => d.name.StartsWith("Skip/Skip_0"));
        Host.Wait(3);
        Tap("Effects.style[6].normal");
        Host.Wait(1);
        Assert.Equal(1, SaveData.current.level);
        Assert.Equal(250, SaveData.coins);
    }

    /// <summary>
    /// The log is cleared before each site, so Single sees only that tap's OpenURL line and throws
    /// if there is none or several. Every site but Reddit carries lvl=i5 in its link, and only
    /// Pinterest, Tumblr and Reddit carry Encryption.Calculate of "Astronaut".
    /// </summary>
    [Fact]
    public void Share()
    {
        Launch();
        Play(5);
        Tap("Effects.style[8].normal");
        Host.Wait(1);
        string md5 = Encryption.Calculate("Astronaut");
        foreach (string site in new[] { "Google", "Facebook", "Twitter", "Pinterest", "Tumblr", "Reddit" })
        {
            Host.log.Clear();
            Tap("Share/" + site);
            string url = Host.log.Single(line => line.StartsWith("OpenURL: "));
            Assert.Equal(site != "Reddit", System.Net.WebUtility.UrlDecode(url).Contains("lvl=i5"));
            Assert.Equal(site == "Pinterest" || site == "Tumblr" || site == "Reddit", url.Contains(md5));
        }
        Tap("Store/No");
        Host.Wait(1);
        Assert.False(Sharer.open);
        Assert.False(Shows("Share/Title"));
    }

    /// <summary>
    /// A hint, a bomb and a reveal at level 0 survive leaving and coming back. The same answer, the
    /// same tiles in the same order, both marks, step 1 and level 0 all return.
    /// </summary>
    [Fact]
    public void Resume()
    {
        Launch();
        Play(0);
        Tap("Effects.style[2].normal");
        Tap("Effects.style[3].normal");
        Tap("Effects.tex[1]");
        string hinted = Answer();
        string tiles = string.Concat(Tiles().Select(t => t.name));
        Home();
        Tap("Title.style[0].normal");
        Host.Wait(1);
        Assert.Equal(hinted, Answer());
        Assert.True(Shows("Effects.style[5].normal"));
        Assert.Equal(tiles, string.Concat(Tiles().Select(t => t.name)));
        Assert.True(Shows("Effects.tex[10]"));
        Assert.Equal(1, SaveData.current.step);
        Assert.Equal(0, SaveData.current.level);
    }

    /// <summary>
    /// Checks which scene follows a win. Level 8 leads to Advertisement, and level 2 leads to
    /// Effects at level 3 once a LevelComplete interstitial is cached. Level SaveData.max - 1 leads
    /// to Wall, and the last challenge leads to OfferWall when deluxe is set.
    /// </summary>
    [Fact]
    public void RedirectAfterAWin()
    {
        Launch();
        SaveData.rated = true; // no rate prompt after three wins in a row
        Play(8);
        Win();
        Assert.Equal("Advertisement", Application.loadedLevelName);
        // LoadLevel only takes effect at the end of a frame, so the Wait is needed before playing
        // on.
        Application.LoadLevel("Title");
        Host.Wait(1);
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.LevelComplete);
        Play(2);
        Win();
        Assert.True(Logged("Chartboost: interstitial shown"));
        Assert.Equal("Effects", Application.loadedLevelName);
        Assert.Equal(3, SaveData.current.level);
        Home();
        Play(SaveData.max - 1);
        Win();
        Assert.Equal("Wall", Application.loadedLevelName);
        Application.LoadLevel("Title");
        Host.Wait(1);
        SaveData.deluxe = true;
        Play(Challenge.list.Length - 1);
        Win();
        Assert.Equal("OfferWall", Application.loadedLevelName);
    }

    /// <summary>
    /// After the win at level 8, the AD key holds 1. Then tex[0] opens GetUrl(0), and Continue
    /// loads Effects at level 9.
    /// </summary>
    [Fact]
    public void AdScene()
    {
        Launch();
        Play(8);
        Win();
        Assert.Equal(1, PlayerPrefs.GetInt("AD"));
        Tap("Advertisement.tex[0]");
        Assert.True(Logged("OpenURL: " + Advertisement.GetUrl(0)));
        Tap("Continue");
        Assert.Equal("Effects", Application.loadedLevelName);
        Assert.Equal(9, SaveData.current.level);
    }

    /// <summary>
    /// Playing at SaveData.max shows Wall. Each of its three arrows logs a declined Billing line
    /// and changes nothing. tex[3] asks Popup/Reset, tex[5] goes to the title, continuing from
    /// there reaches Wall again, and tex[10] loads OfferWall.
    /// </summary>
    [Fact]
    public void Wall()
    {
        Launch();
        Play(SaveData.max);
        Assert.Equal("Wall", Application.loadedLevelName);
        Host.log.Clear();
        foreach (string arrow in new[] { "Wall.tex[7]", "Wall.tex[8]", "Wall.tex[9]" })
            Tap(arrow);
        Assert.Equal(3, Host.log.FindAll(line => line.StartsWith("Billing:") && line.EndsWith("declined")).Count);
        Assert.Equal(60, SaveData.max);
        Assert.False(SaveData.deluxe);
        Assert.Equal(250, SaveData.coins);
        Tap("Wall.tex[3]");
        Host.Wait(1);
        Assert.True(Shows("Popup/Reset"));
        Tap("NO");
        Host.Wait(1);
        Tap("Wall.tex[5]");
        Assert.Equal("Title", Application.loadedLevelName);
        Host.Wait(1);
        Tap("Title.style[0].normal");
        Host.Wait(1);
        Tap("Wall.tex[10]");
        Assert.Equal("OfferWall", Application.loadedLevelName);
    }

    /// <summary>
    /// With deluxe set and the level past the last challenge, continuing from the title opens
    /// OfferWall. Its icons tex[8], tex[10], tex[9] and tex[11] open GetUrl 0 to 3 in that order.
    /// tex[6] and then YES reset to level 0 on the title, keeping deluxe and the DX key, which is
    /// set beforehand for this check.
    /// </summary>
    [Fact]
    public void OfferWall()
    {
        Launch();
        SaveData.deluxe = true;
        PlayerPrefs.SetInt("DX", 0);
        Play(Challenge.list.Length - 1);
        SaveData.current.level = Challenge.list.Length;
        Application.LoadLevel("Title");
        Host.Wait(1);
        Tap("Title.style[0].normal");
        Host.Wait(2);
        Assert.Equal("OfferWall", Application.loadedLevelName);
        string[] icons = { "OfferWall.tex[8]", "OfferWall.tex[10]", "OfferWall.tex[9]", "OfferWall.tex[11]" };
        for (int i = 0; i < 4; i++)
        {
            Tap(icons[i]);
            Assert.True(Logged("OpenURL: " + Advertisement.GetUrl(i)));
        }
        Tap("OfferWall.tex[6]");
        Host.Wait(1);
        Tap("YES");
        Host.Wait(1);
        Assert.Equal(0, SaveData.current.level);
        Assert.Equal("Title", Application.loadedLevelName);
        Assert.True(SaveData.deluxe);
        Assert.True(PlayerPrefs.HasKey("DX"));
    }

    /// <summary>
    /// Each of the five products logs a declined Billing line and grants nothing, and the store
    /// stays open until Store/No.
    /// </summary>
    [Fact]
    public void StoreDeclines()
    {
        Launch();
        Tap("Title.style[3].normal");
        Host.Wait(1);
        string[] products = { "Store/Coins_Small", "Store/Coins_Medium", "Store/Coins_Unlock", "Store/Doubler", "Store/Offer_Intro" };
        foreach (string product in products)
            Tap(product);
        Assert.Equal(products.Length, Host.log.FindAll(line => line.StartsWith("Billing:") && line.EndsWith("declined")).Count);
        Assert.Equal(250, SaveData.coins);
        Assert.Equal(1, SaveData.multi);
        Assert.False(SaveData.deluxe);
        Assert.Equal(0, Store.offer);
        Assert.True(Store.IsOpen());
        Tap("Store/No");
        Host.Wait(1);
        Assert.False(Store.IsOpen());
    }

    /// <summary>
    /// Of three wins in a row from level 11, only the third brings up Popup/Rate. YES opens the
    /// store page and sets RATED.
    /// </summary>
    [Fact]
    public void RatePrompt()
    {
        Launch();
        Play(11);
        Win();
        Win();
        Assert.False(Popup.open);
        Win();
        Host.Wait(1);
        Assert.True(Shows("Popup/Rate"));
        Tap("YES");
        Assert.True(Logged("OpenURL: http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.EyeKnowQuiz"));
        Assert.True(PlayerPrefs.HasKey("RATED"));
    }

    /// <summary>
    /// The credits scroll up by themselves, so the Developed By line is higher a frame later. Drags
    /// from y 1700 up to 200, at most ten of them, bring the visit line above 1700 so it can be
    /// tapped. home_btn and Escape each return to the title.
    /// </summary>
    [Fact]
    public void Credits()
    {
        Launch();
        Tap("Title.tex[2]");
        Host.Wait(1);
        float top = Host.drawn.Find(d => d.name.StartsWith("Developed By")).rect.y;
        Host.Wait(1);
        Assert.True(Host.drawn.Find(d => d.name.StartsWith("Developed By")).rect.y < top);
        for (int i = 0; i < 10 && Find("Tap to visit us at pixelharbor.example").rect.y > 1700; i++)
        {
            Host.Press(540, 1700);
            Host.Move(540, 200);
            Host.Release();
            Host.Wait(3);
        }
        Tap("Tap to visit us at pixelharbor.example");
        Assert.True(Logged("OpenURL: http://www.pixelharbor.example"));
        Tap("Credits.home_btn.normal");
        Assert.Equal("Title", Application.loadedLevelName);
        Host.Wait(1);
        Tap("Title.tex[2]");
        Host.Key(KeyCode.Escape);
        Assert.Equal("Title", Application.loadedLevelName);
    }

    /// <summary>
    /// Taps step forward through Tutorial.images and Escape steps back: two taps reach 2, Escape
    /// goes to 1, and two more taps reach 3. A tap on 3 returns to the title, as Escape does
    /// straight after opening.
    /// </summary>
    [Fact]
    public void Tutorial()
    {
        Launch();
        Tap("Title.style[1].normal");
        Host.Wait(1);
        Assert.True(Shows("Tutorial.images[0]"));
        Host.Tap(540, 900);
        Host.Tap(540, 900);
        Assert.True(Shows("Tutorial.images[2]"));
        Host.Key(KeyCode.Escape);
        Assert.True(Shows("Tutorial.images[1]"));
        Host.Tap(540, 900);
        Host.Tap(540, 900);
        Assert.True(Shows("Tutorial.images[3]"));
        Host.Tap(540, 900);
        Assert.Equal("Title", Application.loadedLevelName);
        Host.Wait(1);
        Tap("Title.style[1].normal");
        Host.Key(KeyCode.Escape);
        Assert.Equal("Title", Application.loadedLevelName);
    }

    /// <summary>
    /// On first Launch the stream is one of A to D and is saved as STREAM, while a saved V of 1.2
    /// gives X. With STREAM set to D, freehint and freebomb levels over 30 show the paid style[2]
    /// and style[3], while freebomb[0] still shows the free style[10].
    /// </summary>
    [Fact]
    public void ABStream()
    {
        Launch();
        Assert.Contains(AB.stream, new[] { "A", "B", "C", "D" });
        Assert.Equal(AB.stream, PlayerPrefs.GetString("STREAM"));
        NewPlayer();
        PlayerPrefs.SetFloat("V", 1.2f);
        Launch();
        Assert.Equal("X", AB.stream);
        NewPlayer();
        PlayerPrefs.SetString("STREAM", "D");
        Launch();
        Play(Challenge.freehint.First(l => l > 30));
        Assert.True(Shows("Effects.style[2].normal"));
        Home();
        Play(Challenge.freebomb.First(l => l > 30));
        Assert.True(Shows("Effects.style[3].normal"));
        Home();
        Play(Challenge.freebomb[0]);
        Assert.True(Shows("Effects.style[10].normal"));
    }
}
