/*
 * Loads the game's config tables from JSON text assets under Resources/Config the first time
 * GameData.Instance is read. The field initializers deserialize each table with Json.NET, and they
 * run before the constructor body. The constructor can therefore build the lookup dictionaries
 * from lists that are already filled. ProfileData objects are shared between profileList and
 * profileDictionary, so changing Gold through either one shows in the other.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using ZendaRa;

/// <summary>
/// 游戏数据表，首次使用时从 Resources/Config 读取
/// </summary>
public class GameData : Singleton<GameData>
{
    public List<StageData> stageDataList = Load<List<StageData>>("stageData");
    public Dictionary<string, StageData> stageDataDictionary;
    public List<ProfileData> profileList = Load<List<ProfileData>>("profile");
    /// <summary>
    /// "0" 为第一个存档，与 profileList 是同一批对象
    /// </summary>
    public Dictionary<string, ProfileData> profileDictionary;
    public List<RechargeData> rechargeDataList = Load<List<RechargeData>>("rechargeData");
    /// <summary>
    /// rechargeId → 商店商品
    /// </summary>
    public Dictionary<string, IapProduct> iapProductDictionary = Load<Dictionary<string, IapProduct>>("iapProduct");
    public Dictionary<string, GlobalData> globalDataDictionary = Load<Dictionary<string, GlobalData>>("globalData");

    public GameData()
    {
        // ToDictionary throws ArgumentException if two stages share an Id, so stage ids must be
        // unique in the table.
        stageDataDictionary = stageDataList.ToDictionary(stage => stage.Id);
        // Keys are list positions as strings: with three profiles they are "0", "1" and "2".
        profileDictionary = profileList.Select((profile, index) => (profile, index)).ToDictionary(pair => pair.index.ToString(), pair => pair.profile);
    }

    /// <summary>
    /// If the table file is absent, Resources.Load gives null and reading .text throws, so GameData
    /// cannot be built.
    /// </summary>
    private static T Load<T>(string table) => JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>("Config/" + table).text);
}

public class StageData
{
    public string Id;
    public int goldAward;
    public string nextStageId;
}

public class ProfileData
{
    public int Gold;
    public int AdsCount;
    public string MainMissionProgress;
}

public class RechargeData
{
    public string rechargeId;
    public int diamondCount;
}

public class IapProduct
{
    public string productId;
    /// <summary>
    /// 支付成功后获得的金币
    /// </summary>
    public int coinCount;
}

public class GlobalData
{
    public float value;
}
