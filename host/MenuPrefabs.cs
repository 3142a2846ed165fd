using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The main menu's prefab assets.</summary>
    public static class MenuPrefabs
    {
        public const string MapListElementPath = "Main Menu Prefabs/Map List Element";

        public static void Register()
        {
            Driver.RegisterPrefab(MapListElementPath, BuildMapListElement);
        }

        // A map card: the map (a button), its name, a lock and a buy button with the price; the info button swaps the
        // card for the map's description.
        private static GameObject BuildMapListElement()
        {
            GameObject go = Ui.Node(null, "Map List Element", 300f, 400f);
            MapListElement element = go.AddComponent<MapListElement>();
            // Behind the card, seen when the card fades out.
            Ui.Set(element, "mapDescriptionLabel", Ui.Text(go, "Description", string.Empty, 280f, 280f, 0f, 40f));
            GameObject content = Ui.Node(go, "Content", 300f, 400f);
            Button map = Ui.Button(content, "Map Button", null, 280f, 280f, 0f, 40f);
            Image priceTicket = Ui.Image(content, "Price Ticket", 100f, 50f, 100f, -175f, "price_ticket");
            Ui.Set(element, "mainContentCanvasGroup", content.AddComponent<CanvasGroup>());
            Ui.Set(element, "mapButton", map);
            Ui.Set(element, "mapIcon", map.GetComponent<Image>());
            Ui.Set(element, "mapNameLabel", Ui.Text(content, "Name", string.Empty, 280f, 40f, 0f, -130f));
            Ui.Set(element, "lockButton", Ui.Button(content, "Lock Button", null, 60f, 60f, 110f, 150f));
            Ui.Set(element, "buyMapButton", Ui.Button(content, "Buy Button", "Buy", 160f, 50f, -50f, -175f));
            Ui.Set(element, "priceTicket", priceTicket);
            Ui.Set(element, "priceLabel", Ui.Text(priceTicket.gameObject, "Price", string.Empty, 100f, 50f));
            Ui.Set(element, "infoButton", Ui.Button(content, "Info Button", "i", 50f, 50f, -115f, 155f));
            Ui.Set(element, "closeInfoButton", Ui.Button(go, "Close Info Button", "x", 50f, 50f, 115f, 155f));
            return go;
        }
    }
}
