/*
 * Holds the state of the current run: the stage, the mode and the endless score. It also holds the
 * gold picked up in this run. currentStageId starts from the first profile's MainMissionProgress,
 * so the first read of GunBloodGameData.Instance also loads GameData. The home menu context only
 * names its prefab path.
 */
using ZendaRa;

public enum GameMode
{
    MainMission
}

/// <summary>
/// 当前局的状态
/// </summary>
public class GunBloodGameData : Singleton<GunBloodGameData>
{
    public string currentStageId = GameData.Instance.profileDictionary["0"].MainMissionProgress;
    public GameMode currentGameMode;
    /// <summary>
    /// 无尽模式本局得分
    /// </summary>
    public int EndlessTotalScore;
}

/// <summary>
/// 本局拾取的掉落包
/// </summary>
public class DropPackManager : Singleton<DropPackManager>
{
    public int totalGold;

    public int GetTotalGold() => totalGold;
}

public class HomeSceneMainMenuContext : BaseContext
{
    public HomeSceneMainMenuContext() : base(new UIType("View/HomeScene/HomeSceneMainMenuView"))
    {
    }
}
