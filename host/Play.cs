// What playing a character loads: its remaining parts and skins, the HUD's heart game, the buffs by name, the special moves, the perk triggers (no art).
using System;
using System.Linq;
using UnityEngine;
using WELVEREN;

namespace Host
{
    public static class Play
    {
        /// <summary>The special moves a spec id picks, in the order of the list on the characters.</summary>
        public static readonly Type[] SpecialMoves = { typeof(DanceMove), typeof(Pushups) };

        /// <summary>Registers the buffs and special moves src loads from Resources by name.</summary>
        public static void Register()
        {
            var buffs = typeof(Buff).Assembly.GetTypes().Where(t => typeof(Buff).IsAssignableFrom(t) && !t.IsAbstract).ToDictionary(t => t, t => EngineLoop.Asset(() => Buff(t)));
            foreach (Buff buff in buffs.Values)
            {
                foreach (var f in buff.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                {
                    if (buffs.TryGetValue(f.FieldType, out Buff other) && f.GetValue(buff) as Buff == null)
                    {
                        f.SetValue(buff, other);
                    }
                }
                Resources.Register("Buffs/" + buff.GetType().Name, buff);
            }
            Resources.Register("Perks/Daddy/DaddySensesTrigger", EngineLoop.Asset(() =>
            {
                var go = new GameObject("DaddySensesTrigger");
                go.AddComponent<SphereCollider>().isTrigger = true;
                go.AddComponent<DaddySensesTrigger>();
                return go;
            }));
            foreach (Type move in SpecialMoves)
            {
                Resources.Register("SpecialMoves/" + move.Name, EngineLoop.Asset(() =>
                {
                    var m = (SpecialMove)new GameObject(move.Name).AddComponent(move);
                    m.AnimationName = move.Name;
                    return m;
                }));
            }
        }

        /// <summary>The player's HUD parts play reads: the daddy's heart restart game, closed until he passes out, and the first on-screen control prompt.</summary>
        public static void Hud(CharacterUI hud)
        {
            var game = Scenes.Child<HeartRestartGame>(hud.gameObject, "HeartRestartGame");
            game.gameObject.SetActive(false);
            game.gameObject.AddComponent<FIMSpace.Jiggling.FJiggling_Simple>();
            game.targetAreaImage = Scenes.Child<UnityEngine.UI.Image>(game.gameObject, "TargetArea");
            game.targetAreaTransform = game.targetAreaImage.gameObject.AddComponent<RectTransform>();
            game.targetAreaTransform.anchorMin = new Vector2(0, 0.45f);
            game.targetAreaTransform.anchorMax = new Vector2(1, 0.55f);
            game.lightningEffect = new ParticleSystemArray(new[] { Scenes.Child<ParticleSystem>(game.gameObject, "Lightning") });
            Prefabs.Slots(game.gameObject, game);
            hud.heartRestartGame = game;
            var control = Scenes.Child<OnScreenControl>(hud.onScreenControls.gameObject, "Control");
            Prefabs.Slots(control.gameObject, control, "sprite");
            hud.onScreenControls.onScreenControls.Add(control);
        }

        /// <summary>A buff as its prefab holds it: the icon with its countdown label, and the parts its code reads.</summary>
        static Buff Buff(Type type)
        {
            var go = new GameObject(type.Name);
            go.SetActive(false);
            var buff = (Buff)go.AddComponent(type);
            buff.buffName = type.Name;
            buff.myRect = go.AddComponent<RectTransform>();
            buff.icon = go.AddComponent<UnityEngine.UI.Image>();
            buff.text = Scenes.Child<TMPro.TextMeshProUGUI>(go, "Text");
            Prefabs.Slots(go, buff);
            return buff;
        }

        /// <summary>The parts of a character its play reads: the outline camera, the vitals over a detected baby,
        /// the buffs its code applies, the special moves, and the skins with their scripts (the original and a tree skin).</summary>
        public static void Character(Character c)
        {
            var outline = Scenes.Child<Camera>(c.gameObject, "OutlineCamera").gameObject.AddComponent<WELVERENOutlineCamera>();
            Scenes.Set(outline, "character", c);
            Scenes.Set(c.cameras, "outlineCam", outline);
            Scenes.Set(c.detection, "detectionLayer", (LayerMask)~0);
            c.transform.Find("Colliders").tag = StaticStrings.CHARACTERTAG;
            c.babyWorldUIPrfab = new GameObject("BabyWorldUI").AddComponent<BabyWorldUI>();
            c.babyWorldUIPrfab.rect = c.babyWorldUIPrfab.gameObject.AddComponent<RectTransform>();
            c.babyWorldUIPrfab.uiStats = new[] { Stat(c.babyWorldUIPrfab.transform, BabyLiquidUIStat.StatType.Health), Stat(c.babyWorldUIPrfab.transform, BabyLiquidUIStat.StatType.Sickness), Stat(c.babyWorldUIPrfab.transform, BabyLiquidUIStat.StatType.Energy) };
            c.fireBuff = Resources.Load<FireBuff>("Buffs/FireBuff");
            c.ragdoll.trippedBuff = Resources.Load<Buff>("Buffs/TrippedDebuff");
            c.specialMovesList = ScriptableObject.CreateInstance<Perk_List>();
            c.specialMovesList.perks = Array.ConvertAll(SpecialMoves, m =>
            {
                var perk = ScriptableObject.CreateInstance<Perk_Data>();
                perk.PerkName = m.Name;
                return perk;
            });
            bool baby = c.characterType == CharacterType.Baby;
            var og = c.modelSwapper.skinList.skins[0];
            og.SkinPrefab.AddComponent(baby ? typeof(OGBaby) : typeof(OgDaddy));
            var tree = Data.Skins(baby ? "Tree Baby" : "Tree Daddy", Prefabs.Skin()).skins[0];
            tree.SkinPrefab.AddComponent(baby ? typeof(TreeSkins) : typeof(TreeDaddy));
            Prefabs.Slots(tree.SkinPrefab, tree.SkinPrefab.GetComponent<SkinScript>());
            c.modelSwapper.skinList.skins = new[] { og, tree };
            if (c is Daddy daddy)
            {
                daddy.passedOutDebuffPrefab = Resources.Load<PassedOutDebuff>("Buffs/PassedOutDebuff");
                Scenes.Set(tree.SkinPrefab.GetComponent<TreeDaddy>(), "treeFormBuff", Resources.Load<Buff>("Buffs/TreeBuff"));
            }
        }

        /// <summary>A liquid gauge for one stat: its image with the material it copies, its label.</summary>
        public static BabyLiquidUIStat Stat(Transform parent, BabyLiquidUIStat.StatType type)
        {
            var image = Scenes.Child<UnityEngine.UI.Image>(parent.gameObject, type.ToString());
            image.material = new Material((Shader)null);
            var stat = image.gameObject.AddComponent<BabyLiquidUIStat>();
            stat.statType = type;
            stat.IsWorldUI = true;
            stat.textmp = Scenes.Child<TMPro.TextMeshProUGUI>(image.gameObject, "Text");
            stat.healthAndTemperatureGradient = new Gradient();
            Scenes.Set(stat, "messagePosition", image.gameObject.AddComponent<RectTransform>());
            return stat;
        }
    }
}
