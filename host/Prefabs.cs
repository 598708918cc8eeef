// Host program: the prefabs Unity would hold as assets (cell, customer, warehouse row, flying leaf,
// splash particles), built before any scene is loaded.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Holds one template object per kind, each built with no parent. Create fills every field
    /// once, and the cell template keeps a reference to the flying leaf template.
    /// </summary>
    internal sealed class Prefabs
    {
        public GameObject Cell;
        public GameObject Customer;
        public GameObject SupplyRow;
        public GameObject FlyingLeaf;
        public GameObject Splash;
        public GameObject CustomerSplash;

        public static Prefabs Create()
        {
            // FlyingLeaf is built before the cell, because CellPrefab stores that same object in
            // the cell's "flyingLeaf" field.
            Prefabs p = new Prefabs();
            p.FlyingLeaf = Build.SpriteObj("FlyingLeaf", null, "leaf").gameObject;
            p.Splash = Particles("Splash");
            p.CustomerSplash = Particles("CustomerSplash");
            p.SupplyRow = SupplyRowPrefab();
            p.Cell = CellPrefab(p.FlyingLeaf);
            p.Customer = CustomerPrefab();
            return p;
        }

        /// <summary>
        /// Splash and CustomerSplash come from this one builder, so they differ only by name; each
        /// carries a ParticleSystemDestroyer beside its particle system and renderer.
        /// </summary>
        private static GameObject Particles(string name)
        {
            GameObject go = Build.Obj(name, null);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleSystemRenderer>();
            go.AddComponent<ParticleSystemDestroyer>();
            return go;
        }

        private static GameObject SupplyRowPrefab()
        {
            // A warehouse row is an Image with a "Count" text child that starts at "0".
            GameObject row = Build.Obj("SupplyRow", null);
            row.AddComponent<Image>();
            Build.Text("Count", row.transform, "0");
            return row;
        }

        private static GameObject CellPrefab(GameObject flyingLeaf)
        {
            GameObject go = Build.Obj("Cell", null);
            // The 2.2 by 2.2 collider covers the tile sprites that are stacked as children below.
            go.AddComponent<BoxCollider2D>().size = new Vector2(2.2f, 2.2f);
            Cell cell = go.AddComponent<Cell>();
            // Of the four tile children, only the closed tile is left active, so a new cell shows
            // as closed until the Cell script switches tiles.
            SpriteRenderer opened = Build.SpriteObj("OpenedTile", go.transform);
            GameObject closed = Build.SpriteObj("ClosedTile", go.transform, "tile_closed").gameObject;
            GameObject forSale = Build.Inactive(Build.SpriteObj("ReadyToBuyTile", go.transform, "tile_for_sale").gameObject);
            GameObject marked = Build.Inactive(Build.SpriteObj("TappedToBuyTile", go.transform, "tile_marked").gameObject);
            Build.Inactive(opened.gameObject);
            GameObject content = Build.Obj("Content", go.transform);
            // Each price TextMesh is a child of its tile, so it shows only while that tile is
            // active. Each Build.Set names a Cell field and the value to put in it, so these
            // strings must match Cell's field names.
            Build.Set(cell, "readyToBuyText", PriceText(forSale.transform));
            Build.Set(cell, "tappedToBuyText", PriceText(marked.transform));
            Build.Set(cell, "flyingLeaf", flyingLeaf);
            Build.Set(cell, "openedTile", opened.gameObject);
            // The opened tile is passed twice: its GameObject to switch on and off, and its
            // SpriteRenderer to change the sprite.
            Build.Set(cell, "openTileSprite", opened);
            Build.Set(cell, "closedTile", closed);
            Build.Set(cell, "readyToBuyTile", forSale);
            Build.Set(cell, "tappedToBuyTile", marked);
            Build.Set(cell, "content", content);
            Build.Set(cell, "drawer", Build.Drawer(content));
            return go;
        }

        /// <summary>
        /// A TextMesh is drawn by a MeshRenderer on the same object, so both are added.
        /// </summary>
        private static TextMesh PriceText(Transform parent)
        {
            GameObject go = Build.Obj("Price", parent);
            go.AddComponent<MeshRenderer>();
            return go.AddComponent<TextMesh>();
        }

        private static GameObject CustomerPrefab()
        {
            GameObject go = Build.Obj("Customer", null);
            go.AddComponent<Image>().sprite = Build.Sprite("panel");
            Button button = go.AddComponent<Button>();
            CustomerView view = go.AddComponent<CustomerView>();
            Image face = Build.Image("CustomerImage", go.transform, null);
            // The reward layout below gets the same 0 and 1.2f arguments, so it takes the place of
            // the order background.
            Image background = Build.Image("OrderBackground", go.transform, "order_common", 0, 1.2f);
            List<OrderLayout> layouts = new List<OrderLayout>();
            // One layout for each order size from 1 to 3, so the layout for n items sits at index
            // n - 1.
            for (int count = 1; count <= 3; count++)
            {
                layouts.Add(OrderLayoutObj(background.transform, count));
            }
            GameObject reward = Build.Inactive(Build.Obj("RewardLayout", go.transform, 0, 1.2f));
            Build.Image("Coin", reward.transform, "coin");
            Text amount = Build.Text("Reward", reward.transform);
            Build.Set(view, "rewardLayout", reward);
            Build.Set(view, "rewardAmount", amount);
            Build.Set(view, "orderBackground", background);
            // Both background sprites are handed over so the view can swap the order background
            // between them.
            Build.Set(view, "readyBackground", Build.Sprite("order_ready"));
            Build.Set(view, "commonBackground", Build.Sprite("order_common"));
            Build.Set(view, "customerImage", face);
            Build.Set(view, "orderLayouts", layouts);
            Build.Set(view, "stateButton", button);
            return go;
        }

        /// <summary>
        /// Builds an inactive layout with count elements, each with a flower icon, an amount text
        /// and a hidden check mark.
        /// </summary>
        private static OrderLayout OrderLayoutObj(Transform parent, int count)
        {
            GameObject go = Build.Inactive(Build.Obj("Order" + count, parent));
            OrderLayout layout = go.AddComponent<OrderLayout>();
            OrderElement[] elements = new OrderElement[count];
            for (int i = 0; i < count; i++)
            {
                // Centres the elements on the layout, 0.8 apart: for count 3 the x offsets are
                // -0.8, 0 and 0.8; for count 2 they are -0.4 and 0.4; for count 1 it is 0.
                GameObject element = Build.Obj("Element" + (i + 1), go.transform, (i - (count - 1) / 2f) * 0.8f, 0);
                elements[i] = element.AddComponent<OrderElement>();
                Build.Set(elements[i], "flowerIcon", Build.Image("FlowerIcon", element.transform, null).gameObject);
                Build.Set(elements[i], "necessaryAmount", Build.Text("Amount", element.transform).gameObject);
                Build.Set(elements[i], "readyState", Build.Inactive(Build.Image("Ready", element.transform, "check").gameObject));
            }
            Build.Set(layout, "orderElements", elements);
            return layout;
        }
    }
}
