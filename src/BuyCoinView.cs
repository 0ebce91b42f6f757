/*
 * Builds the coin shop from the first six entries of the recharge list. Each entry supplies the
 * amount label of one box and binds that box's purchase button to the IAP product whose id the
 * entry names. The title shows a text label for Chinese and an image for other languages. The
 * close button pops the view off the context stack.
 */
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

public class BuyCoinContext : BaseContext
{
    public BuyCoinContext() : base(new UIType("View/HomeScene/Shop"))
    {
    }
}

public class BuyCoinView : BaseView
{
    /// <summary>
    /// 内购按钮
    /// </summary>
    private ButtonIap buttonIap;
    /// <summary>
    /// buttonIap through buttonIap5 pair by position with goldCount1 through goldCount6 and with
    /// recharge entries 0 to 5.
    /// </summary>
    private ButtonIap buttonIap1;
    private ButtonIap buttonIap2;
    private ButtonIap buttonIap3;
    private ButtonIap buttonIap4;
    private ButtonIap buttonIap5;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button close;

    /// <summary>
    /// 内购金币数量文字
    /// </summary>
    private Text goldCount1;
    private Text goldCount2;
    private Text goldCount3;
    private Text goldCount4;
    private Text goldCount5;
    private Text goldCount6;

    /// <summary>
    /// 标题文字
    /// </summary>
    private Text title;

    /// <summary>
    /// 文字图片
    /// </summary>
    private GameObject titleImg;

    public BuyCoinView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        this.gameObject.SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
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

    public override void InitOnce(BaseContext context)
    {
        base.InitOnce(context);

        // The list must hold at least six entries. Indexes 0 to 5 are read directly, so a shorter
        // list throws before any button is bound.
        var rechargeMsg = GameData.Instance.rechargeDataList;
        goldCount1 = transform.Find("box1/Text").GetComponent<Text>();
        goldCount2 = transform.Find("box1 (1)/Text").GetComponent<Text>();
        goldCount3 = transform.Find("box1 (2)/Text").GetComponent<Text>();
        // Boxes are not in name order: entries 3, 4 and 5 go to "box1 (5)", "box1 (4)" and "box1
        // (3)". Renaming or reordering these prefab children changes which amount appears where.
        goldCount4 = transform.Find("box1 (5)/Text").GetComponent<Text>();
        goldCount5 = transform.Find("box1 (4)/Text").GetComponent<Text>();
        goldCount6 = transform.Find("box1 (3)/Text").GetComponent<Text>();

        // Each label shows the entry's diamondCount prefixed with "x", so 500 becomes "x500".
        goldCount1.text = "x" + rechargeMsg[0].diamondCount.ToString();
        goldCount2.text = "x" + rechargeMsg[1].diamondCount.ToString();
        goldCount3.text = "x" + rechargeMsg[2].diamondCount.ToString();
        goldCount4.text = "x" + rechargeMsg[3].diamondCount.ToString();
        goldCount5.text = "x" + rechargeMsg[4].diamondCount.ToString();
        goldCount6.text = "x" + rechargeMsg[5].diamondCount.ToString();

        //初始化变量
        buttonIap = transform.Find("box1/Button").GetComponent<ButtonIap>();
        buttonIap1 = transform.Find("box1 (1)/Button").GetComponent<ButtonIap>();
        buttonIap2 = transform.Find("box1 (2)/Button").GetComponent<ButtonIap>();
        // Buttons use the same reversed mapping as the labels, so each button sits in the box
        // whose label shows its own entry's amount.
        buttonIap3 = transform.Find("box1 (5)/Button").GetComponent<ButtonIap>();
        buttonIap4 = transform.Find("box1 (4)/Button").GetComponent<ButtonIap>();
        buttonIap5 = transform.Find("box1 (3)/Button").GetComponent<ButtonIap>();

        // Each rechargeId must be a key in iapProductDictionary. A missing id throws
        // KeyNotFoundException and ends InitOnce, leaving the later buttons and the close listener
        // unset.
        buttonIap.Init(GameData.Instance.iapProductDictionary[rechargeMsg[0].rechargeId]);
        buttonIap1.Init(GameData.Instance.iapProductDictionary[rechargeMsg[1].rechargeId]);
        buttonIap2.Init(GameData.Instance.iapProductDictionary[rechargeMsg[2].rechargeId]);
        buttonIap3.Init(GameData.Instance.iapProductDictionary[rechargeMsg[3].rechargeId]);
        buttonIap4.Init(GameData.Instance.iapProductDictionary[rechargeMsg[4].rechargeId]);
        buttonIap5.Init(GameData.Instance.iapProductDictionary[rechargeMsg[5].rechargeId]);

        close = transform.Find("Shop/Button_close").GetComponent<Button>();
        titleImg = transform.Find("Shop/box_title/Image").gameObject;
        title = transform.Find("Shop/box_title/Text").GetComponent<Text>();

        // Chinese shows the localized text title and hides the image; every other language shows
        // the image and hides the text.
        switch (LTLocalization.LanguageType)
        {
            case LanguageType.CN:
                titleImg.SetActive(false);
                title.gameObject.SetActive(true);
                break;
            default:
                titleImg.SetActive(true);
                title.gameObject.SetActive(false);
                break;
        }

        // The text is assigned in both cases, but for non-Chinese languages it stays hidden.
        title.text = LTLocalization.GetText("7");

        close.onClick.AddListener(
            () =>
            {
                AudioManager.Instance.PlayTone("UI_Click");
                Singleton<ContextManager>.Instance.Pop();
            });
    }


}
