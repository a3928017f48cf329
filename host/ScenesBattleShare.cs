// BattleScene's sharing: the Twitter plugin's event listener, which the scene file holds on an
// object of its own (it turns a login into the confirmation dialog and a post into the toast).
using UnityEngine;

public static partial class Scenes
{
    static void BattleShare(BattleSceneController b)
    {
        new GameObject("TwitterAndroidEventListener").AddComponent<TwitterAndroidEventListener>();
    }
}
