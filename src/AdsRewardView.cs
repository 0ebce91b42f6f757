/*
 * Shows a prompt offering a rewarded ad. The confirm button asks the plugin layer to play the ad,
 * and only the completion callback grants gold and closes the view by popping the context stack.
 * The cancel button pops the view without any reward.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class AdsRewardContext : BaseContext
{
    /// <summary>
    /// The context only carries the resource path of the prefab that AdsRewardView drives.
    /// </summary>
    public AdsRewardContext() : base(new UIType("View/HomeScene/AdsRewardView"))
    {
    }
}

/// <summary>
/// 奖励广告观看
/// </summary>
public class AdsRewardView : BaseView
{
    /// <summary>
    /// 看广告按钮
    /// </summary>
    Button yes;

    /// <summary>
    /// 取消按钮
    /// </summary>
    Button no;

    Button tickCheck;

    public AdsRewardView()
    {
    }

    public override void InitOnce(BaseContext context)
    {
        base.InitOnce(context);

        yes = transform.Find("bg/Button_confirm").GetComponent<Button>();
        no = transform.Find("bg/Button_cancel").GetComponent<Button>();

        yes.onClick.AddListener(
            () =>
            {
                AudioManager.Instance.PlayTone("UI_Click");
                // Coins are granted only in adsFinished, which is passed as the completion
                // callback, not on the button press.
                PluginManager.Instance.ShowRewardAds(adsFinished);
            });

        no.onClick.AddListener(
            () =>
            {
                AudioManager.Instance.PlayTone("UI_Click");
                Singleton<ContextManager>.Instance.Pop();
            });
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        this.gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        // Exiting destroys the GameObject rather than hiding it.
        Destroy(this.gameObject);
    }

    public override void OnPause(BaseContext context)
    {
        base.OnPause(context);
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
    }

    /// <summary>
    /// Runs as the ad completion callback. It stores the current timestamp under "stampKey", counts
    /// the ad on the first profile, and adds the gold amount held in global data entry "17", cast
    /// to int. It then pops this view.
    /// </summary>
    void adsFinished()
    {
        PlayerPrefs.SetInt("stampKey", TimeManager.Instance.TimeStamp);
        GameData.Instance.profileList[0].AdsCount++;
        GameData.Instance.profileList[0].Gold += (int)GameData.Instance.globalDataDictionary["17"].value;
        Singleton<ContextManager>.Instance.Pop();
    }
}
