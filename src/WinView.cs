/*
 * Runs the stage-clear screen for the main mission. On initialization it awards the stage's gold
 * to the first profile and shows the amount, and a watch-ads button can add the same amount once
 * more. The skip button advances the current stage id and saved progress, submits the stored high
 * score and loads the home scene. The return button only pops this view. Entering pauses game time
 * and requests an interstitial, while OnExit only destroys the object, so each exit path resumes
 * time on its own.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class WinContext : BaseContext
{
    public WinContext() : base(new UIType("View/FightScene/WinView"))
    {
    }
}

/// <summary>
/// 胜利界面
/// </summary>
public class WinView : BaseView
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    private Button returnBtn;

    /// <summary>
    /// 双倍奖励按钮
    /// </summary>
    private ButtonWatchAds doubleRewardBtn;

    /// <summary>
    /// 跳过按钮
    /// </summary>
    private Button confirmBtn;

    /// <summary>
    /// 标题文字
    /// </summary>
    private Text titleText;

    /// <summary>
    /// 金币树数量文字
    /// </summary>
    private Text coinNumberText;

    /// <summary>
    /// 双倍奖励按钮文字
    /// </summary>
    private Text doubleRewardText;

    /// <summary>
    /// 跳过按钮文字
    /// </summary>
    private Text confirmText;

    /// <summary>
    /// 标题 图片
    /// </summary>
    private GameObject titleImg;

    /// <summary>
    /// 当前小关卡ID
    /// </summary>
    private string currentStageId;

    public WinView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        TimeManager.Instance.Pause(true);
        PluginManager.Instance.RequestInterstitial(AdsPosition.GameMiddle);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        GameObject.Destroy(this.gameObject);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    public override void InitOnce(BaseContext context)
    {
        base.InitOnce(context);

        //初始化变量
        returnBtn = transform.Find("WinViewBG/return").GetComponent<Button>();
        doubleRewardBtn = transform.Find("WinViewBG/ButtonWatchADs").GetComponent<ButtonWatchAds>();
        confirmBtn = transform.Find("WinViewBG/ButtonSkipLevel").GetComponent<Button>();
        titleText = transform.Find("WinViewBG/img_title/txt_title").GetComponent<Text>();
        coinNumberText = transform.Find("WinViewBG/img_reward/img_coin/Text").GetComponent<Text>();
        doubleRewardText = transform.Find("WinViewBG/ButtonWatchADs/Text").GetComponent<Text>();
        confirmText = transform.Find("WinViewBG/ButtonSkipLevel/Text").GetComponent<Text>();

        titleImg = transform.Find("WinViewBG/img_title/Image").gameObject;

        // Only English shows the title image; every other language shows the localized text.
        switch (LTLocalization.LanguageType)
        {
            case LanguageType.EN:
                titleImg.SetActive(true);
                titleText.gameObject.SetActive(false);
                break;
            default:
                titleImg.SetActive(false);
                titleText.gameObject.SetActive(true);
                break;
        }

        titleText.text = LTLocalization.GetText("63");
        confirmText.text = LTLocalization.GetText("119");
        
        // The watch-ads button receives GetDoubleReward as its callback, along with the "93"
        // argument.
        doubleRewardBtn.Init("93", GetDoubleReward);
        confirmBtn.onClick.AddListener(OnClickQuit);
        returnBtn.onClick.AddListener(OnReturnClick);

        currentStageId = GunBloodGameData.Instance.currentStageId;

        // The reward is granted here at initialization, not on any button press. For example, a
        // goldAward of 50 shows "+50" and adds 50 to the first profile.
        coinNumberText.text = "+" + GameData.Instance.stageDataDictionary[currentStageId].goldAward;

        GameData.Instance.profileList[0].Gold += GameData.Instance.stageDataDictionary[currentStageId].goldAward;

        #region 如果测试已经更新到最后一关，则无法继续游戏，按钮失效

        // For stage "3020" the skip button is turned off by disabling its Button component and
        // showing the gray sprite, which leaves only the return button.
        if (currentStageId == "3020")
        {
            confirmBtn.enabled = false;
            confirmBtn.GetComponent<Image>().sprite = ZendaRaData.Instance.spriteCollectionConfig.uiSpriteCollectionDictionary["btnSpriteArray"]["btn_gray"];
        }
        #endregion
    }

    #region 奖励加倍方法
    /// <summary>
    /// Adds goldAward a second time rather than doubling the balance. With a goldAward of 50 the
    /// label becomes "+100" and gold rises by another 50, for 100 in total. Disabling and graying
    /// the button keeps this from running twice.
    /// </summary>
    private void GetDoubleReward()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        coinNumberText.text = "+" + GameData.Instance.stageDataDictionary[currentStageId].goldAward * 2;
        GameData.Instance.profileList[0].Gold += GameData.Instance.stageDataDictionary[currentStageId].goldAward;
        doubleRewardBtn.GetComponent<Button>().enabled = false;
        doubleRewardBtn.GetComponent<Image>().sprite = ZendaRaData.Instance.spriteCollectionConfig.uiSpriteCollectionDictionary["btnSpriteArray"]["btn_gray"];
    }
    #endregion

    #region 退出方法
    //退出方法
    private void OnClickQuit()
    {
        AudioManager.Instance.PlayTone("UI_Click");

        // A nextStageId of "-1" means there is no following stage. In that case currentStageId
        // stays the same and progress is set to it directly.
        if (!GameData.Instance.stageDataDictionary[GunBloodGameData.Instance.currentStageId].nextStageId.Equals("-1"))
        {
            GunBloodGameData.Instance.currentStageId = GameData.Instance.stageDataDictionary[GunBloodGameData.Instance.currentStageId].nextStageId;

            //更新进度
            //如果当前新开启的关卡 > 当前存档记录，则更新存档中的进度
            if (int.Parse(GunBloodGameData.Instance.currentStageId) > int.Parse(GameData.Instance.profileDictionary["0"].MainMissionProgress)
                && !GunBloodGameData.Instance.currentStageId.Equals("1097")
                && !GunBloodGameData.Instance.currentStageId.Equals("1098")
                && !GunBloodGameData.Instance.currentStageId.Equals("1099"))
            {
                GameData.Instance.profileDictionary["0"].MainMissionProgress = GunBloodGameData.Instance.currentStageId;
            }
        }
        else
        {
            GameData.Instance.profileDictionary["0"].MainMissionProgress = GunBloodGameData.Instance.currentStageId;
        }

        // The default of 0 skips submission when no high score was ever stored.
        int highScore = PlayerPrefs.GetInt("HighScore", 0);
        if (highScore > 0)
        {
            PluginManager.Instance.SubmitScore(highScore);
        }

        Singleton<SMSceneManager>.Instance.LoadScreen("HomeScene");

        TimeManager.Instance.UnPause(true);
    }

    #endregion

    #region 返回方法
    //返回方法
    private void OnReturnClick()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Time is resumed before popping because OnExit does not unpause.
        TimeManager.Instance.UnPause(true);
        Singleton<ContextManager>.Instance.Pop();
    }
    #endregion

}
