/*
 * Drives the game through Session's taps, waits and screen reads to check what each store purchase
 * grants and how the timed offers count down, switch and end. It also checks what SaveData writes
 * on a first run and reloads, and how PackData keeps a level's state. Further tests exercise the
 * helpers directly: list and char extensions, hashing, rect scaling and puzzle names. Each test
 * starts from a fresh preferences file that Session creates, so the expected coin totals build on
 * the first-run balance of 250.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules the jobs rest on: the store's grants and offers, the saved state, and the helpers.</summary>
public class RuleTests : Session
{
    /// <summary>Opens the store from the title and buys the product, with billing switched to pay.</summary>
    static void Buy(string product)
    {
        // The store button is read from the title at tap time: style[3] when it is drawn,
        // otherwise style[2].
        Tap(Shows("Title.style[3].normal") ? "Title.style[3].normal" : "Title.style[2].normal");
        Host.Wait(1);
        Tap(product);
        Host.Wait(1);
        // The store closing after the wait is how a completed purchase shows; a purchase still
        // pending would fail here.
        Assert.False(Store.IsOpen());
    }

    [Fact]
    public void StoreGrantsWhatIsPaid()
    {
        Launch();
        UnityPurchasing.SwitchToPay(true);
        // Coin totals accumulate from the first-run 250: Small adds 500 (750), Medium 1500 (2250),
        // Unlock 1500 (3750), Large 4000 (7750).
        Buy("Store/Coins_Small");
        Assert.Equal(750, SaveData.coins);
        Buy("Store/Coins_Medium");
        Assert.Equal(2250, SaveData.coins);
        Buy("Store/Coins_Unlock");
        Assert.True(SaveData.deluxe);
        Assert.True(PlayerPrefs.HasKey("DX"));
        Assert.Equal(3750, SaveData.coins);
        Buy("Store/Coins_Large");
        Assert.Equal(7750, SaveData.coins);
        // Skips start at 4, so Large adds 8 to reach 12.
        Assert.Equal(12, SaveData.skips);
        Buy("Store/Doubler");
        // Each multiplier purchase sets multi to its own factor rather than multiplying the
        // current one.
        Assert.Equal(2, SaveData.multi);
        Buy("Store/Tripler");
        Assert.Equal(3, SaveData.multi);
        Buy("Store/Quadrupler");
        Assert.Equal(4, SaveData.multi);
        Assert.True(PlayerPrefs.HasKey("QUADRUPLE_COINS"));
        Assert.True(Logged("AB " + AB.stream + ": Purchase Multiplier 1.99 at level 0"));
    }

    [Fact]
    public void IntroOfferCountsDownAndEnds()
    {
        // With 595 of 600 seconds already stored, the offer has 5 seconds left. The one-second
        // wait in Launch brings the shown timer to 00:04.
        PlayerPrefs.SetInt("INTRO_TIME", 595);
        Launch();
        Assert.True(Shows("00:04"));
        Host.Wait(2);
        Assert.True(Shows("00:02"));
        Host.Wait(3);
        // Once the countdown expires, the offer switches back to 2 and the stored time is set to
        // the full 600.
        Assert.Equal(2, Store.offer);
        Assert.Equal(600, PlayerPrefs.GetInt("INTRO_TIME"));
        Tap("Title.style[2].normal");
        Host.Wait(1);
        Tap("Store/Ads");
        // The ads link is chosen by offer minus 2, which is index 0 here.
        Assert.True(Logged("OpenURL: " + Advertisement.GetUrl(Store.offer - 2)));
    }

    [Fact]
    public void OffersGrantWhenPaid()
    {
        Launch();
        UnityPurchasing.SwitchToPay(true);
        Buy("Store/Offer_Intro");
        Assert.True(SaveData.deluxe);
        // The intro offer grants deluxe and adds 1500 to the starting 250.
        Assert.Equal(1750, SaveData.coins);
        Assert.Equal(2, Store.offer);
        NewPlayer();
        PlayerPrefs.SetInt("INTRO_TIME", 600);
        Launch();
        // A stored intro time of 600 makes the launch pick offer 1, the quad offer.
        Assert.Equal(1, Store.offer);
        UnityPurchasing.SwitchToPay(true);
        Buy("Store/Offer_Quad");
        Assert.Equal(4, SaveData.multi);
        Assert.Equal(3, Store.offer);
        Assert.Equal(300, PlayerPrefs.GetInt("QUAD_TIME"));
    }

    [Fact]
    public void UnlocksAndSkipsWhenPaid()
    {
        Launch();
        UnityPurchasing.SwitchToPay(true);
        Play(SaveData.max);
        Tap("Wall.tex[7]");
        Host.Wait(1);
        // The asserts agree with max being 60 plus 60 per MAX step: MAX 1 gives 120, and MAX 6
        // gives 420, as tested on the next unlock.
        Assert.Equal(120, SaveData.max);
        Assert.Equal("Effects", Application.loadedLevelName);
        Home();
        Play(SaveData.max);
        Tap("Wall.tex[8]");
        Host.Wait(1);
        Assert.Equal(420, SaveData.max);
        Assert.True(SaveData.unlocked300);
        Assert.Equal(6, PlayerPrefs.GetInt("MAX"));
        // Emptying the skips makes the fifth tap open the More popup instead of skipping.
        SaveData.skips = 0;
        for (int i = 0; i < 5; i++)
            Tap("Effects.tex[1]");
        Host.Wait(1);
        Assert.True(Shows("Popup/More"));
        Tap("YES");
        Host.Wait(3);
        Assert.Equal(3, SaveData.skips);
        Assert.Contains(Host.drawn, d => d.name.StartsWith("Skip/Skip_0"));
    }

    [Fact]
    public void EveryEffectRevealsResumesAndFinishes()
    {
        Launch();
        // Left unset, a rate prompt between the wins would cover the buttons the loop taps.
        SaveData.rated = true; // no rate prompt between the wins
        for (int fx = FX.FISHEYE; fx <= FX.TWIRL; fx++)
        {
            // The level index is the first challenge that uses the effect, so each effect needs at
            // least one entry in the list.
            int level = System.Array.FindIndex(Challenge.list, c => c.fx == fx);
            Play(level);
            Tap("Effects.tex[1]");
            Host.Wait(0.5f);
            Tap("Effects.tex[1]");
            Home();
            Tap("Title.style[0].normal");
            Host.Wait(1);
            // Revealing twice and then resuming from the title must bring the puzzle back at step
            // 2.
            Assert.Equal(2, SaveData.current.step);
            Win();
            Assert.Equal(level + 1, SaveData.current.level);
            Application.LoadLevel("Title");
            Host.Wait(1);
        }
        Assert.False(Logged("has no receiver"));
    }

    [Fact]
    public void PackDataKeepsALevelsStateUntilTheLevelChanges()
    {
        PackData pack = new PackData("T");
        pack.level = 7;
        pack.SetBank("ABCDEFGHIJKLMN", new List<int> { 1, 4 });
        pack.AddHint(2, 0);
        pack.AddHint(5, 3);
        // Every field is set, and a second PackData with the same prefix must read them all back
        // from preferences.
        pack.Trashed();
        pack.step = 3;
        PackData loaded = new PackData("T");
        Assert.Equal(7, loaded.level);
        Assert.Equal("ABCDEFGHIJKLMN", loaded.bank);
        Assert.Equal(new[] { 1, 4 }, loaded.filler);
        Assert.Equal(new[] { 2, 5 }, loaded.hints);
        Assert.Equal(new[] { 0, 3 }, loaded.hiIds);
        Assert.True(loaded.trashed);
        Assert.Equal(3, loaded.step);
        // Changing the level clears the per-level state at once, even on the instance already in
        // memory.
        loaded.level = 8;
        Assert.Empty(loaded.filler);
        PackData wiped = new PackData("T");
        Assert.Equal(8, wiped.level);
        Assert.Equal(string.Empty, wiped.bank);
        Assert.Empty(wiped.filler);
        Assert.Empty(wiped.hints);
        Assert.False(wiped.trashed);
        Assert.Equal(0, wiped.step);
        // The cleared state also removes its preference keys, not just their values.
        Assert.False(PlayerPrefs.HasKey("TF1") || PlayerPrefs.HasKey("TH1") || PlayerPrefs.HasKey("TT"));
    }

    [Fact]
    public void SaveDataFirstRunVersionAndMax()
    {
        Launch();
        Assert.Equal(250, SaveData.coins);
        Assert.Equal(250, PlayerPrefs.GetInt("C"));
        Assert.Equal(1.3f, PlayerPrefs.GetFloat("V"));
        Assert.Equal(60, SaveData.max);
        Assert.Equal(4, SaveData.skips);
        Assert.Equal(1, SaveData.multi);
        PlayerPrefs.SetInt("C", 90);
        PlayerPrefs.SetInt("MAX", 2);
        PlayerPrefs.SetInt("TRIPLE_COINS", 1);
        SaveData.Load();
        Assert.Equal(90, SaveData.coins);
        // A stored MAX of 2 gives 60 + 2 × 60 = 180.
        Assert.Equal(180, SaveData.max);
        Assert.Equal(3, SaveData.multi);
        Assert.NotEqual("X", PlayerPrefs.GetString("STREAM"));
    }

    [Fact]
    public void ExtHelpers()
    {
        int[] items = Enumerable.Range(0, 50).ToArray();
        Assert.Equal(items, items.Shuffle().OrderBy(i => i));
        // Index returns the first match, so the duplicate 7 gives 2. An empty array or a missing
        // value gives -1.
        Assert.Equal(2, new[] { 5, 6, 7, 7 }.Index(7));
        Assert.Equal(-1, new int[0].Index(7));
        Assert.Equal(1, new[] { "a", "b" }.Index("b"));
        Assert.Equal(-1, new[] { "a", "b" }.Index("c"));
        Assert.True('b'.In("abc"));
        Assert.False('d'.In("abc"));
    }

    [Fact]
    public void EncryptionIsMd5()
    {
        // The expected value is a fixed 32-character lowercase hex digest.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Encryption.Calculate("abc"));
    }

    [Fact]
    public void AdjustRectKeepsTheCentre()
    {
        Fonts.ratio = new Vector2(2f, 4f);
        Rect r = new Rect(10f, 20f, 100f, 80f);
        Rect adjusted = Fonts.AdjustRect(ref r);
        // The width is divided by ratio.x and the height by ratio.y, giving 100/2=50 and 80/4=20.
        // The result is re-centred: x = 10 + (100−50)/2 = 35 and y = 20 + (80−20)/2 = 50.
        Assert.Equal(new Rect(35f, 50f, 50f, 20f), adjusted);
        Assert.Equal(Fonts.GetMidpoint(ref r), Fonts.GetMidpoint(ref adjusted));
    }

    [Fact]
    public void DetailedNames()
    {
        Assert.Equal("Neil Patrick Harris", new Challenge("Harris").AddFirstName("Neil Patrick").detailed);
        Assert.Equal("Sydney, Australia", new Challenge("Sydney").AddCountry("Australia").detailed);
        Assert.Equal("Mona Lisa\nBy Leonardo da Vinci", new Challenge("Mona Lisa").AddArtist("Leonardo da Vinci").detailed);
        Assert.Equal("Statue of Liberty", new Challenge("Liberty").Prepend("Statue of ").detailed);
        Assert.Equal("Great Wall of China", new Challenge("Great Wall").Append(" of China").detailed);
        // A name containing + yields an empty detailed string.
        Assert.Equal(string.Empty, new Challenge("Twain+").detailed);
    }
}
