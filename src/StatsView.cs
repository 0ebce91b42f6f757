/*
 * Shows the end-of-run summary for endless play: the gold collected from drop packs and this run's
 * score. It keeps a best score in PlayerPrefs and reports each new best through the plugin layer.
 * Entering pauses game time and exiting resumes it. The confirm button also resumes time itself
 * before loading the home scene.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class StatsContext : BaseContext
{
    public StatsContext() : base(new UIType("View/FightScene/StatsView"))
    {
    }
}

public class StatsView : BaseView
{
    /// <summary>
    /// 标题文字
    /// </summary>
    private Text txt_title;

    /// <summary>
    /// 得分标题文字
    /// </summary>
    private Text txt_scoreTitle;

    /// <summary>
    /// 得分文字
    /// </summary>
    private Text txt_score;

    /// <summary>
    /// 标题图片
    /// </summary>
    private GameObject Img_title;

    private Text txt_thisReward;

    /// <summary>
    /// 金币奖励文字
    /// </summary>
    private Text txt_coinReward;

    /// <summary>
    /// 按钮上字
    /// </summary>
    private Text txt_makesure;

    /// <summary>
    /// 返回按钮
    /// </summary>
    private Button btn_makeSure;

    public StatsView()
    {

    }

    /// <summary>
    /// Order matters here, because Refresh and AddListener use the controls that GetElements looks
    /// up.
    /// </summary>
    public override void InitOnce(BaseContext context)
    {
        base.InitOnce(context);

        GetElements();

        AddListener();

        Refresh();
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        // This pause is undone in OnExit and in OnClickMakeSure.
        TimeManager.Instance.Pause(true);
        this.gameObject.SetActive(true);

    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        TimeManager.Instance.UnPause(true);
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

    //初始化UI控件
    private void GetElements()
    {
        Img_title = transform.Find("bg/img_title/Image").gameObject;
        txt_title = transform.Find("bg/img_title/txt_title").GetComponent<Text>();
        txt_score = transform.Find("bg/txt_scoretitle/txt_score").GetComponent<Text>();
        txt_coinReward = transform.Find("bg/img_reward/img_coin/Text").GetComponent<Text>();
        txt_makesure = transform.Find("bg/btn_makesure/Text").GetComponent<Text>();
        btn_makeSure = transform.Find("bg/btn_makesure").GetComponent<Button>();

        txt_makesure.text = LTLocalization.GetText("1018");

        // Chinese shows the text title and other languages show the title image. The win screen
        // does the reverse, showing the image only for English.
        switch (LTLocalization.LanguageType)
        {
            case LanguageType.CN:
                Img_title.SetActive(false);
                txt_title.gameObject.SetActive(true);
                break;
            default:
                Img_title.SetActive(true);
                txt_title.gameObject.SetActive(false);
                break;
        }

        txt_title.text = LTLocalization.GetText("63");

    }

    //添加监听事件
    private void AddListener()
    {
        btn_makeSure.onClick.AddListener(OnClickMakeSure);
    }

    //按下确认按钮事件
    private void OnClickMakeSure()
    {
        AudioManager.Instance.PlayTone("UI_Click");
        // Time is resumed here, in addition to OnExit, before the home scene is loaded.
        TimeManager.Instance.UnPause(true);
        Singleton<SMSceneManager>.Instance.LoadScreen("HomeScene");
    }

   

   
    //显示金币奖励和当前得分，并更新最高得分
    private void Refresh()
    {
        // The gold shown is the drop pack total for the run; this view does not add it to the
        // profile.
        txt_coinReward.text = DropPackManager.Instance.GetTotalGold().ToString();

        // Seeding the key with 0 makes the first run with any positive score count as a new best.
        if (!PlayerPrefs.HasKey("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", 0);
        }

        int highScore = 0;
        // Only a strictly greater score is stored and submitted. With 120 stored, a score of 150
        // replaces it and is submitted, while 120 or 100 leave it untouched.
        if (GunBloodGameData.Instance.EndlessTotalScore > PlayerPrefs.GetInt("HighScore"))
        {
            highScore = GunBloodGameData.Instance.EndlessTotalScore;
            PlayerPrefs.SetInt("HighScore", highScore);
            PluginManager.Instance.SubmitScore(highScore);
        }
        else
        {
            highScore = PlayerPrefs.GetInt("HighScore");
        }

        // The label shows this run's score, not the stored best.
        txt_score.text = GunBloodGameData.Instance.EndlessTotalScore.ToString();
    }
}
