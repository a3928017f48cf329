// BattleScene's part for the bonus stages: the clay targets (normal and bonus) the flying-target
// shooters launch in trap shooting, each a FlyingTargetController falling under gravity with a
// collider on its root for the hero's shots.
using UnityEngine;

public static partial class Scenes
{
    static void BattleBonus(BattleSceneController b)
    {
        foreach ((string field, Global.FlyingTargetTypes type) in new[] { ("normalFlyingTargetPrefab", Global.FlyingTargetTypes.Normal),
            ("bonusFlyingTargetPrefab", Global.FlyingTargetTypes.Bonus) })
            SetPrefab(b, field, BattleMade(type + "FlyingTarget", go =>
            {
                FlyingTargetController clay = go.AddComponent<FlyingTargetController>();
                clay.flyingTargetType = type;
                clay.useGravity = true;
                BattleBox(go, Vector3.zero, new Vector3(1.5f, 0.5f, 1.5f));
            }));
    }
}
