/*
 * Registers with Driver a builder for each piece and HUD prefab path, and each builder makes a new
 * object tree in code. Every builder adds the view component to the root and wires its serialized
 * fields by name through Ui.Set, which throws ArgumentException if the field is missing. Board
 * pieces are SpriteRenderer objects placed in world units through Sprite, Particles, Piece and
 * Element. The bid column and the action view are RectTransform nodes sized in pixels. A renamed
 * view field must be renamed in its Ui.Set string here too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The prefab assets of the pieces on the board (troops, ships, arrows, cities, coins, good tokens) and the HUD's prefab fields.</summary>
    public static class PiecePrefabs
    {
        /// <summary>
        /// Public so that other code can load the same prefab by this exact key.
        /// </summary>
        public const string BidColumnPath = "HUD/Player Bid Result Column";
        public const string ActionViewPath = "HUD/Action View";

        public static void Register()
        {
            // Each entry pairs a path with a function that returns a new root object, not with a
            // shared instance.
            Driver.RegisterPrefab("Troops/Troops", BuildTroops);
            Driver.RegisterPrefab("Troops/Ship", () => Piece<ShipView>("Ship", "shipSprite", "ship"));
            Driver.RegisterPrefab("Troops/Move Arrow", () => Piece<MoveArrow>("Move Arrow", "arrowSprite", "arrow"));
            Driver.RegisterPrefab("Cities/City", () => BuildCity("City", "city"));
            Driver.RegisterPrefab("Cities/StartCity", () => BuildCity("StartCity", "start_city"));
            Driver.RegisterPrefab("Animation Prefabs/Coins Chest", () => Piece<CoinsChest>("Coins Chest", "chestSpriteRenderer", "coins_chest", "coinsParticleSystems"));
            // With a null parent the sprite object is itself the root, and a good token gets no
            // view component.
            Driver.RegisterPrefab("Goods/GoodToken", () => Sprite(null, "GoodToken", "good_token").gameObject);
            Driver.RegisterPrefab(BidColumnPath, BuildBidColumn);
            Driver.RegisterPrefab(ActionViewPath, BuildActionView);
        }

        /// <summary>A board object (not UI) with a sprite at a local position.</summary>
        public static SpriteRenderer Sprite(GameObject parent, string name, string sprite, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name);
            // worldPositionStays is false, so the local position set next is measured from the
            // parent. A null parent leaves the object at the scene root.
            go.transform.SetParent(parent == null ? null : parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            // Ui.Placeholder creates a new sprite on each call, so two pieces never share a sprite
            // object.
            renderer.sprite = Ui.Placeholder(sprite);
            return renderer;
        }

        /// <summary>
        /// Unlike Sprite, this needs a non-null parent, because parent.transform is read directly.
        /// </summary>
        private static ParticleSystem Particles(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<ParticleSystem>();
        }

        // A root with the component T, its sprite child wired to spriteField, and a particle system if named.
        private static GameObject Piece<T>(string name, string spriteField, string sprite, string particlesField = null) where T : Component
        {
            GameObject go = new GameObject(name);
            T piece = go.AddComponent<T>();
            // The renderer lives on a child named "Sprite", so the component's field points below
            // the root.
            Ui.Set(piece, spriteField, Sprite(go, "Sprite", sprite));
            // Of the registered pieces, only the coins chest passes a particles field.
            if (particlesField != null)
            {
                Ui.Set(piece, particlesField, Particles(go, "Particles"));
            }
            return go;
        }

        // The sprite, the amount on its coloured background, as PlayerElementOnBoardView has them.
        private static void Element(PlayerElementOnBoardView view, string sprite, float scale)
        {
            SpriteRenderer body = Sprite(view.gameObject, "Body", sprite);
            // The amount badge sits 0.25 right and 0.25 below the body's centre.
            SpriteRenderer background = Sprite(view.gameObject, "Amount Background", "amount_background", 0.25f, -0.25f);
            // The chained assignment gives both sprites one scale. Cities pass 0 here, so body and
            // badge start collapsed.
            body.transform.localScale = background.transform.localScale = Vector3.one * scale;
            Ui.Set(view, "elementMainSprite", body);
            Ui.Set(view, "amountTextBackgroundSprite", background);
            // The label is a child of the background, so it follows the badge's position and
            // scale, including a zero scale.
            Ui.Set(view, "amountLabel", Ui.Text(background.gameObject, "Amount", string.Empty, 0.3f, 0.3f));
        }

        private static GameObject BuildTroops()
        {
            var go = new GameObject("Troops");
            TroopsView view = go.AddComponent<TroopsView>();
            Element(view, "troops", 1f);
            // Placed at the opposite corner from the amount badge, and hidden until the view
            // enables it.
            SpriteRenderer lockIcon = Sprite(go, "Lock Icon", "ic_lock", -0.25f, 0.25f);
            lockIcon.enabled = false;
            Ui.Set(view, "unitLockedIcon", lockIcon);
            Ui.Set(view, "destroyParticleSystem", Particles(go, "Destroy Particles"));
            return go;
        }

        // A city's parts start scaled to nothing: SetAsVsible shows them, the build animation scales them up.
        private static GameObject BuildCity(string name, string sprite)
        {
            var go = new GameObject(name);
            CityView view = go.AddComponent<CityView>();
            // A scale of 0 keeps the city body and amount badge invisible until something scales
            // them up.
            Element(view, sprite, 0f);
            SpriteRenderer flag = Sprite(go, "Flag", "flag", 0f, 0.4f);
            // The flag also starts at zero scale, like the body.
            flag.transform.localScale = Vector3.zero;
            flag.gameObject.AddComponent<Animator>();
            Ui.Set(view, "flag", flag.gameObject.AddComponent<CityFlag>());
            SpriteRenderer mountainIcon = Sprite(go, "Mountain City Icon", "ic_mountain_city", -0.3f, 0.3f);
            mountainIcon.enabled = false;
            Ui.Set(view, "mountainCityIcon", mountainIcon);
            Ui.Set(view, "cityBuildParticleSystems", new System.Collections.Generic.List<ParticleSystem>
            {
                Particles(go, "Build Dust"),
                Particles(go, "Build Sparks")
            });
            GameObject levelFlags = new GameObject("Level Flags");
            levelFlags.transform.SetParent(go.transform, false);
            var flags = new System.Collections.Generic.List<SpriteRenderer>();
            // The three level flags get x = 0.2 * (i - 1), which is -0.2, 0 and 0.2, in a row
            // centred 0.5 above the city.
            for (int i = 0; i < 3; i++)
            {
                flags.Add(Sprite(levelFlags, "Flag " + (i + 1), "level_flag", 0.2f * (i - 1), 0.5f));
                // All start hidden, so a new city shows no level flags.
                flags[i].enabled = false;
            }
            // CityFlags sits on the "Level Flags" child, not on the root, and only it holds the
            // list.
            Ui.Set(levelFlags.AddComponent<CityFlags>(), "flags", flags);
            return go;
        }

        private static GameObject BuildBidColumn()
        {
            // A root UI node with no canvas above it, 200 by 300 pixels, centred on its own
            // origin.
            GameObject go = Ui.Node(null, "Player Bid Result Column", 200f, 300f);
            PlayerBidResultColumnView view = go.AddComponent<PlayerBidResultColumnView>();
            // The labels stack from top to bottom at y = 120, 50, -20, -70 and -120, all inside
            // the column's ±150 height.
            Ui.Set(view, "placeLabel", Ui.Text(go, "Place", string.Empty, 180f, 40f, 0f, 120f));
            Ui.Set(view, "crestIcon", Ui.Image(go, "Crest", 80f, 80f, 0f, 50f));
            Ui.Set(view, "nameLabel", Ui.Text(go, "Name", string.Empty, 180f, 40f, 0f, -20f));
            Ui.Set(view, "bidLabel", Ui.Text(go, "Bid", string.Empty, 180f, 40f, 0f, -70f));
            Ui.Set(view, "costLabel", Ui.Text(go, "Cost", string.Empty, 180f, 40f, 0f, -120f));
            return go;
        }

        private static GameObject BuildActionView()
        {
            GameObject go = Ui.Node(null, "Action View", 120f, 160f);
            ActionView view = go.AddComponent<ActionView>();
            Ui.Set(view, "cardImage", Ui.Image(go, "Card", 120f, 160f));
            Ui.Set(view, "amountLabel", Ui.Text(go, "Amount", string.Empty, 40f, 40f, 0f, -50f));
            // 10 pixels wider and taller than the card and centred on it, so it shows as a border
            // round the card.
            Image glow = Ui.Image(go, "Unaffordable Glow", 130f, 170f, 0f, 0f, "card_red_glow");
            glow.enabled = false;
            // Without this the glow, lying on top of the card, would catch the clicks meant for
            // the card.
            glow.raycastTarget = false;
            Ui.Set(view, "unaffordableGlow", glow);
            return go;
        }
    }
}
