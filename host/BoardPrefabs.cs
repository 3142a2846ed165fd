/*
 * Builds the board's prefab templates in code and registers each builder with Driver under a
 * resource-style path, so later lookups by that path get these objects. The region and continent
 * builders pair a model component with its view and hand the view its markers and sprite children
 * through Ui.Set. The scene loader canvas starts invisible. Child and Sprite are the shared
 * helpers: every marker, glow and selection is an empty child placed in its parent's local space.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The board's prefab assets (continents, regions), the scene loader and the results' rows.</summary>
    public static class BoardPrefabs
    {
        public static void Register()
        {
            Driver.RegisterPrefab("Board/Region", Region);
            Driver.RegisterPrefab("Board/Continent", Continent);
            Driver.RegisterPrefab("Main Menu Prefabs/Scene Loader Canvas", SceneLoaderCanvas);
            // The results rows' prefabs are registered here too, so one call to Register covers
            // both the board and the results.
            GameResultsBuilder.Register();
        }

        // A region as the editor's RegionView.OnValidate wires it: five piece markers, the token markers, glow and selection.
        private static GameObject Region()
        {
            var go = new GameObject("Region");
            Region region = go.AddComponent<Region>();
            RegionView view = go.AddComponent<RegionView>();
            var markers = new List<GameObject>();
            // The five markers zigzag: x steps by 0.8 from -1.6 and odd indices rise to y 0.8,
            // giving (-1.6,0), (-0.8,0.8), (0,0), (0.8,0.8) and (1.6,0).
            for (int i = 0; i < 5; i++)
            {
                markers.Add(Child(go, "PositionMarker " + i, -1.6f + 0.8f * i, 0.8f * (i % 2)));
            }
            Ui.Set(view, "markerPositionObjects", markers);
            Ui.Set(view, "goodTokenPositionMarker", Child(go, "Good Token PositionMarker", -1.2f, -1.5f));
            Ui.Set(view, "mountainTokenPositionMarker", Child(go, "Mountain Token PositionMarker", 0f, 1.8f));
            Ui.Set(view, "coinTokenPositionMarker", Child(go, "Coin Token PositionMarker", 1.2f, -1.5f));
            Ui.Set(view, "regionModel", region);
            Ui.Set(view, "glow", Sprite(go, "Glow", "region_glow"));
            SpriteRenderer selection = Sprite(go, "Selection", "region_selection");
            // The mask takes the selection's own sprite and starts disabled, so it masks nothing
            // until the view turns it on.
            SpriteMask mask = selection.gameObject.AddComponent<SpriteMask>();
            mask.sprite = selection.sprite;
            mask.enabled = false;
            Ui.Set(view, "selection", selection);
            Ui.Set(view, "selectionMask", mask);
            return go;
        }

        private static GameObject Continent()
        {
            var go = new GameObject("Continent");
            ContinentView view = go.AddComponent<ContinentView>();
            Ui.Set(view, "continentModel", go.AddComponent<Continent>());
            Ui.Set(view, "glow", Sprite(go, "Glow", "continent_glow"));
            return go;
        }

        // The loading screen over everything, hidden until a scene load fades it in.
        private static GameObject SceneLoaderCanvas()
        {
            GameObject canvas = Ui.Canvas("Scene Loader Canvas", 100);
            CanvasGroup group = canvas.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.blocksRaycasts = false;
            // The background is sized from Screen.width and Screen.height as they are when the
            // prefab is built.
            Ui.Image(canvas, "Background", Screen.width, Screen.height, 0f, 0f, "loading_background");
            Localize label = Ui.Text(canvas, "Loading Label", "", 400f, 60f).gameObject.AddComponent<Localize>();
            SceneLoader loader = canvas.AddComponent<SceneLoader>();
            Ui.Set(loader, "loaderCanvasGroup", group);
            Ui.Set(loader, "loadingLabelLocalization", label);
            return canvas;
        }

        private static GameObject Child(GameObject parent, string name, float x, float y)
        {
            var go = new GameObject(name);
            // Passing false keeps the child's local values rather than its world position, so the
            // x and y set next are offsets from the parent.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        private static SpriteRenderer Sprite(GameObject parent, string name, string sprite)
        {
            SpriteRenderer renderer = Child(parent, name, 0f, 0f).AddComponent<SpriteRenderer>();
            renderer.sprite = Ui.Placeholder(sprite);
            // The clear tint hides the sprite until something gives it a visible colour.
            renderer.color = Color.clear;
            return renderer;
        }
    }
}
