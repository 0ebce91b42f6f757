// Does the engine's part: pushes contexts as the game's menus and fight would, sets what a fight
// leaves, presses buttons as a player's click would, and prints the screens on show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZendaRa;

// Each argument is one step. A context type name pushes that screen, "field=value" sets run state,
// and anything else presses the button at that child path. After each step every screen on show
// and the first profile are printed.
foreach (var step in args)
{
    Console.WriteLine("> " + step);
    // The type is matched by its simple name among BaseContext types in GameData's assembly.
    // Activator needs a public parameterless constructor, as HomeSceneMainMenuContext has.
    var context = typeof(GameData).Assembly.GetTypes().FirstOrDefault(type => type.Name == step && typeof(BaseContext).IsAssignableFrom(type));
    if (context != null)
    {
        Singleton<ContextManager>.Instance.Push((BaseContext)Activator.CreateInstance(context));
    }
    else if (step.Contains('='))
    {
        // With "totalGold=37" name is "totalGold" and value is "37". Only the first two
        // '='-separated pieces are used.
        var (name, value) = (step.Split('=')[0], step.Split('=')[1]);
        // The same name is tried on both state objects. GetField gives null where there is no such
        // public field, so that object is skipped.
        foreach (var state in new object[] { GunBloodGameData.Instance, DropPackManager.Instance })
        {
            var field = state.GetType().GetField(name);
            // Convert.ChangeType turns the text into the field's type, e.g. "37" into int 37 for
            // totalGold.
            field?.SetValue(state, Convert.ChangeType(value, field.FieldType));
        }
    }
    else
    {
        // Every visible screen is searched for that path. LastOrDefault takes the match from the
        // last root in scene order when several screens have it.
        var button = Screens().Select(screen => screen.transform.Find(step)?.GetComponent<Button>()).LastOrDefault(found => found != null);
        if (button == null)
        {
            Console.WriteLine("no button " + step);
        }
        // Press only fires for an enabled button on an active object, so a greyed or hidden button
        // does nothing silently.
        button?.Press();
    }

    foreach (var screen in Screens())
    {
        Console.WriteLine("[" + screen.name + "]");
        Print(screen.transform, "");
    }
    var profile = GameData.Instance.profileList[0];
    Console.WriteLine($"Gold={profile.Gold} AdsCount={profile.AdsCount} MainMissionProgress={profile.MainMissionProgress} currentStageId={GunBloodGameData.Instance.currentStageId} scene={SceneManager.GetActiveScene().name} timeScale={Time.timeScale} HighScore={PlayerPrefs.GetInt("HighScore")}");
}

// Only active roots that carry a BaseView count as screens, so hidden or destroyed views are not
// printed.
static GameObject[] Screens() => SceneManager.GetActiveScene().GetRootGameObjects().Where(root => root.activeInHierarchy && root.GetComponent<BaseView>() != null).ToArray();

// Walks the tree depth first and builds slash-joined paths such as "bg/btn_makesure", the same
// form Transform.Find and the button step accept.
static void Print(Transform parent, string path)
{
    foreach (Transform child in parent)
    {
        var childPath = path + child.gameObject.name;
        // Text is printed only for active objects. Disabled buttons and sprites are printed
        // whether their object is active or not.
        if (child.GetComponent<Text>() is Text text && child.gameObject.activeInHierarchy)
        {
            Console.WriteLine("  " + childPath + ": " + text.text);
        }
        if (child.GetComponent<Button>() is Button button && !button.enabled)
        {
            Console.WriteLine("  " + childPath + " (disabled)");
        }
        if (child.GetComponent<Image>()?.sprite is Sprite sprite)
        {
            Console.WriteLine("  " + childPath + " sprite " + sprite.name);
        }
        Print(child, childPath + "/");
    }
}
