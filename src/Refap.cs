/*
 * Maps each prefab and sound clip the game uses to a path under Resources. Every property read
 * calls Prefab or Sound, which prepend the folder and call Resources.Load again; nothing is cached
 * here, so each read is a fresh lookup.
 */
using UnityEngine;

/// <summary>
/// The prefabs and sound clips the scripts use, loaded from Resources when read.
/// </summary>
public class Refap
{
    public static GameObject ConfirmDialog { get { return Prefab("ConfirmDialog"); } }
    public static GameObject ConfirmBonus { get { return Prefab("ConfirmBonus"); } }
    public static GameObject PanelWin { get { return Prefab("PanelWin"); } }
    public static GameObject PanelLose { get { return Prefab("PanelLose"); } }
    public static GameObject PanelPause { get { return Prefab("PanelPause"); } }
    public static GameObject PanelHelp { get { return Prefab("PanelHelp"); } }
    public static GameObject PanelIAPShop { get { return Prefab("PanelIAPShop"); } }
    public static GameObject PanelRanking { get { return Prefab("PanelRanking"); } }
    public static GameObject LineW { get { return Prefab("LineW"); } }
    public static GameObject LineH { get { return Prefab("LineH"); } }

    public static AudioClip SFX_CLICK { get { return Sound("Click"); } }
    public static AudioClip SFX_BUTTON_CLICK { get { return Sound("ButtonClick"); } }
    public static AudioClip SFX_GOOD { get { return Sound("Good"); } }
    public static AudioClip SFX_REFESH { get { return Sound("Refesh"); } }
    public static AudioClip SFX_HINT { get { return Sound("Hint"); } }
    public static AudioClip SFX_BOMB { get { return Sound("Bomb"); } }
    public static AudioClip SFX_TIME { get { return Sound("Time"); } }
    public static AudioClip SFX_LOSE { get { return Sound("Lose"); } }

    static GameObject Prefab(string name)
    {
        // For example, PanelWin loads "Refaps/Component/PanelWin". Resources.Load gives null when
        // no asset of that type is at the path, so a misnamed prefab comes back as null.
        return Resources.Load<GameObject>("Refaps/Component/" + name);
    }

    static AudioClip Sound(string name)
    {
        // For example, SFX_CLICK loads "Sounds/Click". A clip that is missing also comes back as
        // null.
        return Resources.Load<AudioClip>("Sounds/" + name);
    }
}
