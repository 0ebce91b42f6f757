/*
 * Sets up list items and buttons. A stage item writes its id into its Text child. The ads and
 * purchase buttons add click listeners that play the UI_Click tone and hand a callback to
 * PluginManager. For a purchase, the callback adds the product's coinCount to the first profile's
 * Gold, and it runs only if the store reports the payment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;

/// <summary>
/// 关卡列表项
/// </summary>
public class StageItemManager : MonoBehaviour
{
    public void Init(string stageId)
    {
        transform.Find("Text").GetComponent<Text>().text = stageId;
    }
}

/// <summary>
/// 看奖励广告按钮，广告看完后调用 callback
/// </summary>
public class ButtonWatchAds : MonoBehaviour
{
    public void Init(string key, Action callback)
    {
        transform.Find("Text").GetComponent<Text>().text = LTLocalization.GetText(key);
        // Each Init call adds one more listener, so a button initialised twice plays the tone and
        // asks for the ad twice per click.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            PluginManager.Instance.ShowRewardAds(callback);
        });
    }
}

/// <summary>
/// 内购按钮，支付成功后把商品的金币加到第一个存档
/// </summary>
public class ButtonIap : MonoBehaviour
{
    public void Init(IapProduct product)
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayTone("UI_Click");
            PluginManager.Instance.Purchase(product.productId, () => GameData.Instance.profileList[0].Gold += product.coinCount);
        });
    }
}
