/*
 * Adds the objects a level shows, chosen by prop name, under the level's LEVEL transform, and sets
 * the fields their scripts read. Scene.Build calls Add once for each comma-separated prop name in
 * a levels.txt line; a name with no case adds nothing. Edge gives an object a flat two-point
 * collider. The eyes prop appends Pupil components to the shared list that Scene later hands to
 * TextFallGen as subscribers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The props a level shows under its LEVEL child, each with the script its name says. Art is a
/// blank placeholder.
/// </summary>
public static class Props
{
    /// <summary>
    /// Makes a horizontal segment centred on the object, 2 × halfWidth long: the floor's 8 spans x
    /// from -8 to 8, the whale's 1 from -1 to 1.
    /// </summary>
    static EdgeCollider2D Edge(GameObject go, float halfWidth)
    {
        var edge = go.AddComponent<EdgeCollider2D>();
        edge.points = new[] { new Vector2(-halfWidth, 0), new Vector2(halfWidth, 0) };
        return edge;
    }

    public static void Add(string prop, Transform level, List<Pupil> pupils)
    {
        switch (prop)
        {
            case "floor":
                var floor = Scene.Make("Floor", level, new Vector3(0, -4, 0));
                Edge(floor, 8);
                // The particle prefab is a fresh, empty object registered as a prefab through
                // Engine.Prefab.
                floor.AddComponent<ColliderParticles>().particleSystemPrefab = Engine.Prefab(new GameObject("Particles"));
                break;
            case "clock":
                var clock = Scene.Make("Clock", level, new Vector3(4, 2, 0)).AddComponent<LvlClock>();
                // Both hands are children placed at the clock's own origin, so they turn about the
                // clock's centre.
                clock.hoursTrans = Scene.Make("HourHand", clock.transform, Vector3.zero).transform;
                clock.minutesTrans = Scene.Make("MinuteHand", clock.transform, Vector3.zero).transform;
                break;
            case "seesaw":
                var seesaw = Scene.Make("Seesaw", level, new Vector3(0, -2.5f, 0), typeof(SeeSawer));
                Edge(seesaw, 3);
                // The shadow is a sibling of the seesaw, not a child, offset slightly right and
                // down, and follows the seesaw through the transform reference given to
                // MatchAngle.
                Scene.Make("SeesawShadow", level, new Vector3(0.1f, -2.6f, 0)).AddComponent<MatchAngle>().gameObectRef = seesaw.transform;
                break;
            case "whale":
                var whale = Scene.Make("Whale", level, new Vector3(-4, -3, 0));
                Edge(whale, 1);
                var spout = Scene.Make("Spout", whale.transform, new Vector3(0, 1, 0), typeof(BoxCollider2D), typeof(AreaEffector2D));
                // The spout's box is a trigger, so it does not block what passes through while its
                // area effector acts on it.
                spout.GetComponent<BoxCollider2D>().isTrigger = true;
                spout.AddComponent<WhaleSpoutAnim>();
                break;
            case "portal":
                var portal = Scene.Make("Portal", level, new Vector3(0, -2, 0), typeof(BoxCollider2D), typeof(Portal));
                // A flat box, 2 wide and 0.3 tall, centred two units below the level origin.
                portal.GetComponent<BoxCollider2D>().size = new Vector2(2, 0.3f);
                break;
            case "wave":
                var grid = Scene.Make("WaveGrid", level, Vector3.zero).AddComponent<Gen1>();
                grid.itemPrefab = Engine.Prefab(new GameObject("WaveItem", typeof(MeshRenderer)));
                grid.genWave = Scene.Make("Wave", grid.transform, Vector3.zero);
                break;
            case "spheres":
                var network = Scene.Make("SphereNetwork", level, Vector3.zero).AddComponent<SphereGen>();
                network.FlashCirclePrefab = Engine.Prefab(new GameObject("FlashCircle", typeof(SpriteRenderer)));
                network.lineColorA = new Color(0.3f, 0.3f, 0.3f, 0.5f);
                network.lineColorB = new Color(0.9f, 0.9f, 1f);
                network.lineColorC = new Color(0.5f, 0.5f, 0.5f);
                break;
            case "eyes":
                // i takes only -1 and 1, giving two eyes at x = -1 and x = 1, both at y = 3.2.
                for (int i = -1; i <= 1; i += 2)
                {
                    var eye = Scene.Make("Eye", level, new Vector3(i, 3.2f, 0));
                    // Each pupil is a child of its eye at the eye's centre; Pupil measures its
                    // offset from its parent, so this parenting is what makes it look from the
                    // eye.
                    pupils.Add(Scene.Make("Pupil", eye.transform, Vector3.zero).AddComponent<Pupil>());
                }
                break;
        }
    }
}
