// The host's DemoTest scene, played on its own when the start command names it, and its prefabs.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Both prefabs here are keyed without the "Prefabs/" folder, so this "Label_Tips" is a
    /// separate asset from the "Prefabs/Label_Tips" that RegisterMainPrefabs registers.
    /// </summary>
    static void RegisterDemoPrefabs()
    {
        GameObject monster = Prefab("MonsterAnimation", "MonsterAnimation");
        DemoMonster demo = monster.AddComponent<DemoMonster>();
        // Box also moves the prefab back to its local origin, since its x and y default to zero.
        Box(monster, 80, 80);
        demo.Label_ID = Label("Label_ID", monster.transform);
        demo.mAnimation = Add<EasyMotion2D.SpriteAnimation>("Animation", monster.transform);
        Prefab("Label_Tips", "Label_Tips").AddComponent<UILabel>();
    }

    public static GameObject DemoTestScene()
    {
        GameObject root = Obj("UI Root (DemoTest)", null);
        root.AddComponent<Camera>();
        DemoTest demo = Add<DemoTest>("DemoTest", root.transform);
        Transform t = demo.transform;
        demo.Label_Time = Label("Label_Time", t);
        demo.Label_CanPopMonster = Label("Label_CanPopMonster", t);
        demo.Label_TotalMonster = Label("Label_TotalMonster", t);
        demo.Label_Theme = Label("Label_Theme", t);
        demo.Panel_Parent = Obj("Panel_Parent", t).transform;
        // Four walls around Panel_Parent: 40 by 760 posts at x = -290 and 290, and 620 by 40 bars
        // at y = 360 and -360.
        Box(Obj("Collider", demo.Panel_Parent), 40, 760, -290, 0);
        Box(Obj("Collider", demo.Panel_Parent), 40, 760, 290, 0);
        Box(Obj("Collider", demo.Panel_Parent), 620, 40, 0, 360);
        Box(Obj("Collider", demo.Panel_Parent), 620, 40, 0, -360);
        string[] handlers = { "AddNormalRandom", "OnAdd15", "OnClearMonster", "AddTime", "SubTime", "AddTheme" };
        // Each handler name is both the button's suffix and the message sent to DemoTest; six
        // buttons step 100 apart, from x = -250 to 250 at y = -430.
        for (int i = 0; i < handlers.Length; i++) Button("IBtn_" + handlers[i], t, demo.gameObject, handlers[i], -250 + i * 100, -430);
        // Box returns the collider, so .gameObject reaches the object placed at (0, 430).
        Box(Obj("Crazy3Test", t), 100, 60, 0, 430).gameObject.AddComponent<Crazy3Test>();
        return root;
    }
}
