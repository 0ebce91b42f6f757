/*
 * Drives real screens the way a player would. Each test pushes contexts onto the shared
 * ContextManager, reads texts and presses buttons by child path, and then checks the profile, run
 * state, PlayerPrefs, scene and time scale. All of this state lives in singletons and static
 * classes that outlive a test, so every test starts with Reset. Parallel runs are disabled because
 * tests also swap Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZendaRa;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScreenTests
{
    /// <summary>
    /// The first profile is the same object as profileDictionary["0"], so the screens' gold and
    /// progress changes show here.
    /// </summary>
    private static ProfileData Profile => GameData.Instance.profileList[0];

    /// <summary>
    /// Loading a scene destroys every root, so views left by an earlier test are gone. The
    /// ContextManager stack is not cleared, but its cache treats destroyed views as missing and
    /// rebuilds them on the next push.
    /// </summary>
    private static void Reset()
    {
        SceneManager.LoadScene("FightScene");
        PlayerPrefs.DeleteAll();
        (Profile.Gold, Profile.AdsCount, Profile.MainMissionProgress) = (0, 0, "1001");
        GunBloodGameData.Instance.currentStageId = "1001";
        LTLocalization.LanguageType = LanguageType.EN;
        PluginManager.Instance.paid = false;
    }

    private static Transform Open(BaseContext context)
    {
        Singleton<ContextManager>.Instance.Push(context);
        // The view is found by the last segment of its prefab path, e.g. "View/Probe" gives
        // "Probe". Last picks the newest root when several share that name.
        return SceneManager.GetActiveScene().GetRootGameObjects().Last(root => root.name == context.ViewType.Path.Split('/').Last()).transform;
    }

    /// <summary>
    /// Presses go through Button.Press, so a disabled button or hidden object makes the press do
    /// nothing instead of failing.
    /// </summary>
    private static void Press(Transform view, string path) => view.Find(path).GetComponent<Button>().Press();

    private static string TextAt(Transform view, string path) => view.Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Console.Out is swapped so log lines from the plugins, such as "[store]" or "[leaderboard]",
    /// can be checked as text.
    /// </summary>
    private static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void VictoryCreditsAwardDoublesItAndContinues()
    {
        Reset();
        var view = Open(new WinContext());
        // Opening the win screen already credits the stage award: 0 gold becomes 50, shown as
        // "+50", and time is stopped.
        Assert.Equal(("+50", 50, 0f), (TextAt(view, "WinViewBG/img_reward/img_coin/Text"), Profile.Gold, Time.timeScale));
        Press(view, "WinViewBG/ButtonWatchADs");
        // The second press must add nothing: gold goes 50 → 100 once, and the ad button shows the
        // grey sprite.
        Press(view, "WinViewBG/ButtonWatchADs");
        Assert.Equal(("+100", 100), (TextAt(view, "WinViewBG/img_reward/img_coin/Text"), Profile.Gold));
        Assert.Equal("btn_gray", view.Find("WinViewBG/ButtonWatchADs").GetComponent<Image>().sprite.name);
        Press(view, "WinViewBG/ButtonSkipLevel");
        // Continuing advances progress from 1001 to 1002, loads HomeScene and restarts time.
        Assert.Equal(("1002", "HomeScene", 1f), (Profile.MainMissionProgress, SceneManager.GetActiveScene().name, Time.timeScale));
    }

    [Fact]
    public void VictoryReturnPopsWithoutProgress()
    {
        Reset();
        var view = Open(new WinContext());
        Press(view, "WinViewBG/return");
        // The == here is UnityEngine.Object equality, so a destroyed view compares equal to null.
        Assert.True(view == null);
        Assert.Equal(("1001", "1001", "FightScene", 1f), (Profile.MainMissionProgress, GunBloodGameData.Instance.currentStageId, SceneManager.GetActiveScene().name, Time.timeScale));
    }

    [Fact]
    public void ResultShowsRunAndKeepsHighScore()
    {
        Reset();
        // A stored best of 120 is beaten by the run's 150, so the score is submitted and saved.
        PlayerPrefs.SetInt("HighScore", 120);
        (GunBloodGameData.Instance.EndlessTotalScore, DropPackManager.Instance.totalGold) = (150, 37);
        Transform view = null;
        Assert.Contains("[leaderboard] score 150", Printed(() => view = Open(new StatsContext())));
        Assert.Equal(("37", "150", 150), (TextAt(view, "bg/img_reward/img_coin/Text"), TextAt(view, "bg/txt_scoretitle/txt_score"), PlayerPrefs.GetInt("HighScore")));
        Press(view, "bg/btn_makesure");
        Assert.Equal(("HomeScene", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
    }

    [Fact]
    public void ShopShowsPacksAndStoreAnswersUnpaid()
    {
        Reset();
        var view = Open(new BuyCoinContext());
        // The boxes are listed in the order of rechargeDataList, not by name, so each box's
        // "x"+diamondCount must match that table row.
        var boxes = new[] { "box1", "box1 (1)", "box1 (2)", "box1 (5)", "box1 (4)", "box1 (3)" };
        Assert.Equal(GameData.Instance.rechargeDataList.Select(pack => "x" + pack.diamondCount), boxes.Select(box => TextAt(view, box + "/Text")));
        // The store answers unpaid, so the purchase callback never runs and gold stays 0.
        Assert.Contains("[store] coin_100: unpaid", Printed(() => Press(view, "box1/Button")));
        Assert.Equal(0, Profile.Gold);
        Press(view, "Shop/Button_close");
        Assert.True(view == null);
    }

    [Fact]
    public void PaidPurchaseAddsTheCoinsShownOnItsBox()
    {
        Reset();
        var view = Open(new BuyCoinContext());
        PluginManager.Instance.paid = true;
        // Each box with a Button is bought in turn. The gold gained must equal the count its Text
        // shows, e.g. "x100" requires exactly +100.
        foreach (Transform box in view)
        {
            if (box.Find("Button") != null)
            {
                var gold = Profile.Gold;
                Press(box, "Button");
                Assert.Equal(TextAt(box, "Text"), "x" + (Profile.Gold - gold));
            }
        }
    }

    [Fact]
    public void StageSelectListsStagesAndStarts()
    {
        Reset();
        // Starting from stage 1003, the list must hold 6 items and the view's SpriteList 3
        // sprites.
        GunBloodGameData.Instance.currentStageId = "1003";
        var view = Open(new ChooseStageContext());
        Assert.Equal(6, view.Find("stageScrollView/mask/content").Cast<Transform>().Count());
        Assert.Equal(3, ChooseStageView.Instance.SpriteList.Count);
        Press(view, "return");
        // Return hides the view instead of destroying it and clears ChooseStageView.Instance.
        Assert.False(view.gameObject.activeSelf);
        Assert.Null(ChooseStageView.Instance);
        // The hidden view is still live, so this push reuses it and the old view variable still
        // points at it.
        Open(new ChooseStageContext());
        Press(view, "equip");
        Assert.Contains(SceneManager.GetActiveScene().GetRootGameObjects(), root => root.name == "HomeSceneMainMenuView");
        // An out-of-range mode proves that start itself sets MainMission before loading
        // FightScene.
        GunBloodGameData.Instance.currentGameMode = (GameMode)(-1);
        Press(view, "start");
        Assert.Equal((GameMode.MainMission, "FightScene"), (GunBloodGameData.Instance.currentGameMode, SceneManager.GetActiveScene().name));
    }

    [Fact]
    public void RewardAdCreditsWholeCoinsAndCloses()
    {
        Reset();
        var view = Open(new AdsRewardContext());
        Press(view, "bg/Button_confirm");
        // Confirming credits 25 whole coins and one ad watch, and stores the watch time under
        // "stampKey" within the last 5 seconds.
        Assert.Equal((25, 1), (Profile.Gold, Profile.AdsCount));
        Assert.InRange(PlayerPrefs.GetInt("stampKey"), TimeManager.Instance.TimeStamp - 5, TimeManager.Instance.TimeStamp);
        Assert.True(view == null);
        view = Open(new AdsRewardContext());
        Press(view, "bg/Button_cancel");
        // Cancel closes the screen without crediting anything.
        Assert.Equal((25, 1), (Profile.Gold, Profile.AdsCount));
        Assert.True(view == null);
    }

    /// <summary>
    /// Sets the stage being played and the saved progress, opens the win screen and presses
    /// continue. It returns what was logged so leaderboard submissions can be checked.
    /// </summary>
    private static string Continue(string stage, string progress)
    {
        (GunBloodGameData.Instance.currentStageId, Profile.MainMissionProgress) = (stage, progress);
        var view = Open(new WinContext());
        return Printed(() => Press(view, "WinViewBG/ButtonSkipLevel"));
    }

    [Fact]
    public void ContinueMovesProgressOnlyForward()
    {
        Reset();
        Continue("3020", "3020");
        // Continuing from 3020 with progress 3020 stays on stage 3020 and loads FightScene.
        Assert.Equal(("3020", "FightScene"), (GunBloodGameData.Instance.currentStageId, SceneManager.GetActiveScene().name));
        Reset();
        Assert.DoesNotContain("[leaderboard]", Continue("1001", "1003"));
        // Playing 1001 with progress 1003 moves the stage to 1002, keeps progress at 1003 and
        // submits nothing.
        Assert.Equal(("1002", "1003"), (GunBloodGameData.Instance.currentStageId, Profile.MainMissionProgress));
        Continue("1003", "1003");
        // From 1003 the next stage must be 1097, and progress stays 1003.
        Assert.Equal(("1097", "1003"), (GunBloodGameData.Instance.currentStageId, Profile.MainMissionProgress));
        Continue("1004", "3020");
        // Playing 1004 with saved progress 3020 must leave progress at 1004.
        Assert.Equal("1004", Profile.MainMissionProgress);
        PlayerPrefs.SetInt("HighScore", 120);
        // With a stored best of 120, continuing submits that 120.
        Assert.Contains("[leaderboard] score 120", Continue("1001", "1001"));
    }

    [Fact]
    public void TitleTextShowsInChineseAndImageOtherwise()
    {
        // Each language runs its own Reset, so every screen is built fresh with that language
        // already set.
        foreach (var language in new[] { LanguageType.CN, LanguageType.EN })
        {
            Reset();
            LTLocalization.LanguageType = language;
            foreach (var (context, title, text) in new (BaseContext, string, string)[]
            {
                (new WinContext(), "WinViewBG/img_title/", "txt_title"),
                (new StatsContext(), "bg/img_title/", "txt_title"),
                (new BuyCoinContext(), "Shop/box_title/", "Text")
            })
            {
                var view = Open(context);
                // Chinese shows the text title and hides the image; English does the reverse.
                Assert.Equal(language == LanguageType.CN, view.Find(title + text).gameObject.activeSelf);
                Assert.Equal(language == LanguageType.EN, view.Find(title + "Image").gameObject.activeSelf);
            }
        }
    }

    [Fact]
    public void ResultWritesNothingUnlessScoreBeatsHighScore()
    {
        Reset();
        GunBloodGameData.Instance.EndlessTotalScore = 0;
        Assert.DoesNotContain("[leaderboard]", Printed(() => Open(new StatsContext())));
        // A score of 0 submits nothing but still writes the HighScore key.
        Assert.True(PlayerPrefs.HasKey("HighScore"));
        Reset();
        PlayerPrefs.SetInt("HighScore", 120);
        GunBloodGameData.Instance.EndlessTotalScore = 120;
        // A score equal to the stored best, 120 against 120, is neither submitted nor changes the
        // key.
        Assert.DoesNotContain("[leaderboard]", Printed(() => Open(new StatsContext())));
        Assert.Equal(120, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void StageContentFitsStageCountAndGrid()
    {
        Reset();
        var context = new ChooseStageContext();
        var content = Open(context).Find("stageScrollView/mask/content");
        var rect = content.GetComponent<RectTransform>();
        // With the prefab's default grid, the content is 200 high and anchored at -100.
        Assert.Equal((200f, -100f), (rect.sizeDelta.y, rect.anchoredPosition.y));
        var grid = content.GetComponent<GridLayoutGroup>();
        (grid.spacing, grid.padding.top) = (new Vector2(0, 20), 10);
        // InitOnce is called directly to lay the list out again with 20 spacing and 10 top
        // padding; the test then expects 224 and -122.
        ChooseStageView.Instance.InitOnce(context);
        Assert.Equal((224f, -122f), (rect.sizeDelta.y, rect.anchoredPosition.y));
    }

    public class ProbeView : BaseView
    {
        public string calls = "";

        public override void OnPause(BaseContext context) => calls += "pause ";

        public override void OnResume(BaseContext context) => calls += "resume ";
    }

    [Fact]
    public void StackRebuildsDestroyedScreensAndReachesTheOneBelow()
    {
        Reset();
        // The prefab line ":ProbeView" has an empty path, so Parse puts ProbeView on the root
        // object itself.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources/View/Probe.prefab"), ":ProbeView");
        var probe = Open(new BaseContext(new UIType("View/Probe"))).GetComponent<ProbeView>();
        var ads = Open(new AdsRewardContext());
        Press(ads, "bg/Button_cancel");
        // Pushing the ad screen pauses the probe below it, and cancelling that screen resumes the
        // probe.
        Assert.Equal("pause resume ", probe.calls);
        // The cancelled ad view was destroyed, and a new push builds a fresh one.
        Assert.True(ads == null && Open(new AdsRewardContext()) != null);
        var stages = Open(new ChooseStageContext());
        Press(stages, "return");
        // Return only hid the stage view, so the cache gives back the same object. InitOnce does
        // not run again, so the list still holds 6 items, not 12.
        Assert.Same(stages, Open(new ChooseStageContext()));
        Assert.Equal(6, stages.Find("stageScrollView/mask/content").Cast<Transform>().Count());
    }
}
