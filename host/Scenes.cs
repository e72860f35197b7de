/*
 * Builds the main scene or the test scene in code, the way loading a scene file would. Everything
 * is made under inactive roots, so no Awake or OnEnable runs yet. BuildMain creates each object
 * the project code needs and stores it in the same-named serialized field by reflection. Fill then
 * makes a child for every reference field still empty, recursing through all it reaches; only then
 * is the root activated, so components wake with their fields set. Child names follow field names,
 * which gives Commands its paths, e.g. Canvas/ArcadePanel/CollectButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the scenes as a scene file would: objects under an inactive root, serialized fields
    /// set, then the root activated.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// DeclaredOnly, because without it GetField never returns a base class's private fields;
        /// Find and Fill walk the base types themselves.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
            | BindingFlags.DeclaredOnly;
        /// <summary>
        /// The project's own assembly: Fill descends only into components and base types defined
        /// there, leaving Unity's components as they are.
        /// </summary>
        static readonly Assembly Game = typeof(UIManager).Assembly;
        /// <summary>
        /// Components already filled in the current build. It stops the recursion on cycles, such
        /// as a ShelfPanel whose GoodsDialog points back to it through Panel.
        /// </summary>
        static HashSet<Component> filled;
        /// <summary>
        /// Holder of the prefab templates; BuildMain never activates this root, so the templates
        /// never wake.
        /// </summary>
        static Transform prefabs;

        public static GameObject BuildMain()
        {
            filled = new HashSet<Component>();
            // The camera's root stays active and carries the MainCamera tag, so Camera.main finds
            // it.
            MainCamera();
            var canvas = Root("Canvas");
            prefabs = Root("Prefabs").transform;
            var ui = canvas.AddComponent<UIManager>();
            // UIManager.Awake reads TopBar's anchoredPosition, so TopBar must be set before the
            // canvas is activated.
            Field<Text>(ui, "MoneyLabel");
            Field<Text>(ui, "PopularityLabel");
            Field<RectTransform>(ui, "TopBar");
            foreach (var name in new[] { "SettingButton", "PublicityButton", "LotteryButton", "RecordButton",
                "TaskButton", "SausageButton", "ArcadeButton", "ProtocolButton" })
            {
                Field<EButton>(ui, name);
            }
            var shelfButtons = new List<EButton>();
            for (int i = 0; i < 5; i++)
            {
                // All five are named ShelfButton, so their paths are ShelfButton and
                // ShelfButton[2] to ShelfButton[5]; UIManager pairs them with ShelfPanels by list
                // order.
                shelfButtons.Add(Add<EButton>(canvas.transform, "ShelfButton"));
            }
            Set(ui, "ShelfButtons", shelfButtons);

            // The one FloatObjectParent: six shelf positions (2001-2005, then the grill), its prefabs.
            var floats = Field<FloatObjectParent>(ui, "FloatObjectParent");
            var points = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                points[i] = Child(floats.transform, "FloatParent").transform;
                // x steps by 150 and y alternates: index 0 is at (150, 700), 1 at (300, 800) and 5
                // at (900, 800).
                points[i].position = new Vector3(150 + 150 * i, 700 + 100 * (i % 2), 0);
            }
            Set(floats, "FloatParents", points);
            Set(floats, "FloatObjPrefab", Prefab("FloatObject", typeof(FloatObject)));
            Set(floats, "FloatIconPrefab", Prefab("FloatIcon", typeof(Image), typeof(FloatIcon)));
            Set(floats, "FloatMoneyPrefab", Prefab("FloatMoney", typeof(Image)));
            var floatText = Prefab("FloatText", typeof(FloatText));
            Set(floatText.GetComponent<FloatText>(), "TransColor", new Color(1, 1, 1, 0));
            Set(floats, "FloatTextPrefab", floatText);

            var buffs = Field<BuffManager>(ui, "BuffManager");
            var buff = Prefab("BuffItem", typeof(BuffItem));
            Set(buff.GetComponent<BuffItem>(), "IconSprites", new[] { Icon(64, 64), Icon(48, 48) });
            Set(buffs, "ItemPrefab", buff);

            Panel<MessagePanel>(ui, "MessagePanel");
            var setting = Panel<SettingPanel>(ui, "SettingPanel");
            // Sliders made by Field keep Unity's default range of 0 to 1, so the notch slider's
            // top is raised to 100 here.
            Field<Slider>(setting, "NotchSlider").maxValue = 100;
            Field<Slider>(setting, "VolumeSlider").maxValue = 1;
            Panel<PublicityPanel>(ui, "PublicityPanel");

            var lottery = Panel<LotteryPanel>(ui, "LotteryPanel");
            Set(lottery, "LotteryPrice", 1000);
            // The dialog starts hidden; its icon, text and button are placed under it so they show
            // and hide with it.
            var reward = Child(lottery.transform, "RewardDialog");
            reward.SetActive(false);
            Set(lottery, "RewardDialog", reward);
            Field<Image>(lottery, "RewardIcon", reward.transform);
            Field<Text>(lottery, "ItemDes", reward.transform);
            Field<EButton>(lottery, "DialogButton", reward.transform);

            var record = Panel<RecordPanel>(ui, "RecordPanel");
            Set(record, "ItemPrefab", Prefab("RecordItem", typeof(RecordItem)));

            var task = Panel<TaskPanel>(ui, "TaskPanel");
            Set(task, "FloatParent", floats);
            Set(task, "TaskItemPrefab", Prefab("TaskItem", typeof(TaskItem)));
            Set(task, "AchievenmentPrefab", Prefab("AchievementItem", typeof(AchievementItem)));
            Field<Image>(task, "TipImg").gameObject.SetActive(false);

            var sausage = Panel<SausagePanel>(ui, "SausagePanel");
            Set(sausage, "FloatParent", floats);
            Panel<ArcadePanel>(ui, "ArcadePanel");
            Panel<ProtocolPanel>(ui, "ProtocolPanel");

            // Five shelves, each with a put-goods dialog and 12 grids whose icons take drops.
            var stock = Prefab("StockItem", typeof(StockItem));
            Set(stock.GetComponent<StockItem>(), "DragPrefab", Prefab("DragImage", typeof(Image)));
            // Index i is the shelf with FacilityID 2001 + i: two Toy shelves, two Snacks shelves,
            // then one Icecreame shelf.
            var types = new[] { ShelfType.Toy, ShelfType.Toy, ShelfType.Snacks, ShelfType.Snacks, ShelfType.Icecreame };
            var shelves = new List<ShelfPanel>();
            for (int i = 0; i < 5; i++)
            {
                // All five panels share the name ShelfPanel. UIManager has no field of that name,
                // so Panel stores none of them and the Grids and ShelfPanels lists keep them in
                // order.
                var shelf = Panel<ShelfPanel>(ui, "ShelfPanel");
                shelf.FacilityID = 2001 + i;
                shelf.mShelfType = types[i];
                Set(shelf, "FloatParent", floats);
                Set(shelf, "StockItemPrefab", stock);
                Set(Field<PutGoodsDialog>(shelf, "GoodsDialog"), "Panel", shelf);
                var gridParent = Child(shelf.transform, "Grids").transform;
                var grids = new List<ShelfGrid>();
                for (int g = 0; g < 12; g++)
                {
                    var grid = Add<ShelfGrid>(gridParent, "ShelfGrid");
                    // The tag sits on each grid's Icon; a drag command aimed at that Icon hands
                    // the tagged object to the drag handlers as the raycast hit.
                    Field<Image>(grid, "Icon").gameObject.tag = "ShelfGrid";
                    // The unlock button belongs to the lock, which is all that ShelfGrid shows and hides.
                    Field<EButton>(grid, "UnlockButton", Field<Image>(grid, "Lock").transform);
                    grids.Add(grid);
                }
                Set(shelf, "Grids", grids);
                shelves.Add(shelf);
            }
            Set(ui, "ShelfPanels", shelves);
            Panel<TipBar>(ui, "TipBar");

            // Runs after all the explicit sets, so it fills only what is still empty and never
            // replaces the objects made above.
            Fill(ui);
            // Wakes the canvas and everything active under it; panels stay asleep because Panel
            // turned each one off.
            canvas.SetActive(true);
            return canvas;
        }

        public static GameObject BuildTest()
        {
            filled = new HashSet<Component>();
            MainCamera();
            var root = Root("Test");
            var test = root.AddComponent<Test>();
            Add<BannerExample>(root.transform, "BannerExample");
            Fill(test);
            root.SetActive(true);
            return root;
        }

        static void MainCamera()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioSource>();
        }

        static GameObject Root(string name)
        {
            var go = new GameObject(name);
            // Turned off before any component is added, so components added under it don't wake
            // until the root is activated.
            go.SetActive(false);
            return go;
        }

        static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            // The child is inactive in the hierarchy whenever an ancestor is.
            go.transform.parent = parent;
            return go;
        }

        static Component Comp(GameObject go, Type type)
        {
            // An existing component of the type is reused, so repeated requests, or one already
            // added by RequireComponent, give the same instance rather than a second.
            var c = go.GetComponent(type);
            return c != null ? c : go.AddComponent(type);
        }

        static T Add<T>(Transform parent, string name) where T : Component
        {
            return (T)Comp(Child(parent, name), typeof(T));
        }

        // A child named after owner's field, carrying T, stored in that field.
        static T Field<T>(Component owner, string name, Transform parent = null) where T : Component
        {
            // The child's name equals the field name, so its path part matches the field; parent
            // places it elsewhere, as with the reward dialog's contents.
            var c = Add<T>(parent != null ? parent : owner.transform, name);
            Set(owner, name, c);
            return c;
        }

        // A panel under the canvas: starts inactive, its slide rect sized; stored in the UIManager
        // field of that name if there is one.
        static T Panel<T>(UIManager ui, string name) where T : Component
        {
            var go = Child(ui.transform, name);
            // Off by itself, so activating the canvas leaves the panel asleep until it is shown.
            go.SetActive(false);
            var panel = (T)Comp(go, typeof(T));
            // Only panel types declaring an AnimRect field, here or in a base class, get one,
            // sized 900 by 1200.
            if (Find(typeof(T), "AnimRect") != null)
            {
                Field<RectTransform>(panel, "AnimRect").sizeDelta = new Vector2(900, 1200);
            }
            // Panels with no same-named UIManager field, such as ShelfPanel, are kept only by the
            // caller.
            if (Find(typeof(UIManager), name) != null)
            {
                Set(ui, name, panel);
            }
            return panel;
        }

        // A prefab under the inactive Prefabs holder, with the given components on its root.
        static GameObject Prefab(string name, params Type[] types)
        {
            var go = Child(prefabs, name);
            foreach (var t in types)
            {
                Comp(go, t);
            }
            return go;
        }

        static Sprite Icon(int width, int height)
        {
            return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        }

        static FieldInfo Find(Type type, string name)
        {
            // Most derived type first, so a field that hides a base field of the same name is the
            // one found.
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        static void Set(object owner, string name, object value)
        {
            // A wrong name throws instead of being skipped, so a renamed field breaks the build at
            // once.
            var f = Find(owner.GetType(), name) ?? throw new MissingFieldException(owner.GetType().Name, name);
            f.SetValue(owner, value);
        }

        // Gives each empty serialized GameObject/Component field of a project component a child
        // named after the field carrying that component, and fills everything it reaches alike.
        static void Fill(Component c)
        {
            // Unity's == makes missing and destroyed components both stop here, along with Unity's
            // own components and ones already visited.
            if (c == null || c.GetType().Assembly != Game || !filled.Add(c))
            {
                return;
            }
            // A project button with no Text anywhere below it, inactive ones included, gets a
            // child named Text.
            if (c is Button && c.GetComponentInChildren<Text>(true) == null)
            {
                Add<Text>(c.transform, "Text");
            }
            // Stops at the first base type outside the project, so fields of MonoBehaviour and
            // Unity's classes are not touched.
            for (var t = c.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    // Follows Unity's serialization rule: public or [SerializeField], and neither
                    // readonly nor [NonSerialized].
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    var type = f.FieldType;
                    var value = f.GetValue(c);
                    // Abstract component types are left empty, since AddComponent cannot create
                    // them; lists are never created, only walked.
                    bool reference = type == typeof(GameObject)
                        || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
                    // The cast and Unity's == treat a destroyed object as null, so such a field is
                    // refilled too.
                    if (reference && value as UnityEngine.Object == null)
                    {
                        value = Make(c.transform, f.Name, type);
                        f.SetValue(c, value);
                    }
                    // Whether made or already set, each value is walked: every component of a
                    // GameObject, the component itself, or each item of a list or array. So
                    // UIManager.ShelfPanels leads to every shelf, and each shelf's Grids to every
                    // ShelfGrid.
                    if (value is GameObject go)
                    {
                        foreach (var m in go.GetComponents<Component>())
                        {
                            Fill(m);
                        }
                    }
                    else if (value is Component component)
                    {
                        Fill(component);
                    }
                    else if (value is IList list)
                    {
                        foreach (var item in list)
                        {
                            Fill(item as Component);
                        }
                    }
                }
            }
        }

        static object Make(Transform parent, string name, Type type)
        {
            var go = Child(parent, name);
            // A GameObject field gets the bare child, with no components.
            if (type == typeof(GameObject))
            {
                return go;
            }
            var c = Comp(go, type);
            if (c is Slider slider)
            {
                slider.minValue = 0;
                slider.maxValue = 1;
            }
            return c;
        }
    }
}
