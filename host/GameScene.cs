// Host program: builds the scene "game" as Unity would load it: camera, field, grid, scissors,
// controllers, the UI canvas with HUD, seed shop, customers, game screen, popups and tutorial
// overlays, with their serialized fields and button listeners.
using System.Collections.Generic;
using Dordevel.Purchasing;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the scene in dependency order. The controllers come first, then the canvas UI, which
    /// writes into orderQueue, grid, tutorial, gesture and fieldMovement. Last come the cross-links
    /// that need the UI objects it returns through fields. Instance fields carry references between
    /// these phases, so each instance supports one Create call.
    /// </summary>
    internal sealed class GameScene
    {
        /// <summary>
        /// Seed buttons are spaced 2.2 units apart, starting at x = -4.4.
        /// </summary>
        public const int ShopButtonCount = 30;
        /// <summary>
        /// The scissors and their background share this position on the canvas.
        /// </summary>
        public static readonly Vector3 ScissorsLocalPosition = new Vector3(-5f, -9f, 0f);

        private readonly Prefabs prefabs;
        private Transform canvas;
        private GameObject hud;
        private GameScreen gameScreen;
        private GameObject supply;
        private GameObject settings;
        private GameObject doubleBoost;
        private GameObject upgradeBoost;
        private GameObject scissors;
        private GameObject customers;
        private GameObject seedShop;
        /// <summary>
        /// Filled in creation order, so index 0 is the Seed1 button the tutorial points at.
        /// </summary>
        private readonly List<GameObject> shopButtons = new List<GameObject>();
        private GridController grid;
        private GestureController gesture;
        private FieldMovementController fieldMovement;
        private OrderQueue orderQueue;
        private TutorialController tutorial;

        public GameScene(Prefabs prefabs)
        {
            this.prefabs = prefabs;
        }

        /// <summary>
        /// CanvasObj must run after all controllers exist, since its builders set fields on them.
        /// The Set calls below must run after CanvasObj, because gameScreen, scissors and hud are
        /// only assigned there.
        /// </summary>
        public void Create()
        {
            Camera camera = CameraObj();
            MeshRenderer[] views = FieldObj();
            Transform gridParent = Build.Obj("Grid", null).transform;
            // The object at y 16.9 gets a FlowerDrawer and is handed to the gesture controller as
            // "pulled".
            GameObject pulled = Build.Obj("Pulled", null, 0, 16.9f);
            Build.Drawer(pulled);
            SoundController sound = SoundObj();

            // Each controller lives on its own root object named after its type.
            grid = Controller<GridController>();
            gesture = Controller<GestureController>();
            Controller<MixController>();
            Controller<BuyingCellController>();
            fieldMovement = Controller<FieldMovementController>();
            InterstitialAdsController ads = Controller<InterstitialAdsController>();
            Purchaser purchaser = Controller<Purchaser>();
            Controller<VideoAdsRewardManager>();
            Controller<ScreenController>();
            orderQueue = Controller<OrderQueue>();
            tutorial = Controller<TutorialController>();
            GameController game = Controller<GameController>();

            CanvasObj(camera);

            Build.Set(grid, "interstitialAdsController", ads);
            Build.Set(grid, "purchaser", purchaser);
            Build.Set(grid, "soundController", sound);
            Build.Set(grid, "orderqueue", orderQueue);
            Build.Set(grid, "grid", gridParent);
            Build.Set(grid, "ParticleSplashPrefab", prefabs.Splash);
            Build.Set(grid, "cellPrefab", prefabs.Cell);
            Build.Set(gesture, "pulled", pulled);
            Build.Set(gesture, "gameScreen", gameScreen);
            // FieldObj returns the back view first and the front view second.
            Build.Set(fieldMovement, "backView", views[0]);
            Build.Set(fieldMovement, "frontView", views[1]);
            // scissors is a GameObject; if the field is typed as a component, Resolve fetches that
            // component from the object. The same applies to hud below.
            Build.Set(fieldMovement, "scissorsController", scissors);
            Build.Set(fieldMovement, "gestureController", gesture);
            Build.Set(game, "shopController", hud);
            Build.Set(game, "orderQueue", orderQueue);
            Build.Set(game, "fieldMovementController", fieldMovement);
        }

        private static T Controller<T>() where T : Component
        {
            return Build.Obj(typeof(T).Name, null).AddComponent<T>();
        }

        private static Camera CameraObj()
        {
            // The "MainCamera" tag is what lets Camera.main find this camera, and
            // Commands.ToScreen depends on that. An orthographic size of 11.5 is half the view
            // height, so the view spans 23 world units vertically.
            GameObject go = Build.Obj("Main Camera", null, 0, 0, -10);
            go.tag = "MainCamera";
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 11.5f;
            return camera;
        }

        private static MeshRenderer[] FieldObj()
        {
            // The field sits at y -0.3, z 10, and is tagged with _define.FieldTag. Its 50 by 18
            // box collider is the hit area.
            GameObject field = Build.Obj("Field", null, 0, -0.3f, 10);
            field.tag = _define.FieldTag;
            field.AddComponent<BoxCollider2D>().size = new Vector2(50f, 18f);
            MeshRenderer back = Build.Child<MeshRenderer>("BackView", field.transform);
            back.material = Build.Material("field_back");
            MeshRenderer front = Build.Child<MeshRenderer>("FrontView", field.transform);
            front.material = Build.Material("field_front");
            return new[] { back, front };
        }

        /// <summary>
        /// Adds one AudioSource child per entry in _define.AllSounds, named after that entry.
        /// </summary>
        private static SoundController SoundObj()
        {
            SoundController sound = Controller<SoundController>();
            foreach (string name in _define.AllSounds)
            {
                Build.Child<AudioSource>(name, sound.transform);
            }
            return sound;
        }

        private void CanvasObj(Camera camera)
        {
            // The canvas is a child of the camera at local z 10, so it follows the camera.
            GameObject go = Build.Obj("Canvas", camera.transform, 0, 0, 10);
            Canvas uiCanvas = go.AddComponent<Canvas>();
            canvas = go.transform;
            CustomersObj();
            SeedShopObj();
            // HUD is created empty here so popups and the game screen can refer to it. HudObj
            // fills it last, because it reads doubleBoost, upgradeBoost, settings, supply and
            // gameScreen.
            hud = Build.Obj("HUD", canvas, 0, 10.8f);
            GameScreenObj();
            ScissorsObj();
            PopupsObj();
            HudObj();
            TutorialObj(uiCanvas);
        }

        private void CustomersObj()
        {
            // The customer strip sits at y 8.6 and scrolls horizontally. Its child View becomes
            // the parent the order queue uses.
            customers = Build.Obj("Customers", canvas, 0, 8.6f);
            customers.AddComponent<ScrollRect>().horizontal = true;
            RectTransform view = (RectTransform)Build.Obj("View", customers.transform).transform;
            Build.Set(orderQueue, "customerPrefab", prefabs.Customer);
            Build.Set(orderQueue, "flyingLeaf", prefabs.FlyingLeaf);
            Build.Set(orderQueue, "customerSplashParticles", prefabs.CustomerSplash);
            Build.Set(orderQueue, "leafs", Build.Material("leafs"));
            Build.Set(orderQueue, "splashParticles", new[] { Build.Material("splash1"), Build.Material("splash2"), Build.Material("splash3") });
            Build.Set(orderQueue, "view", view);
        }

        private void SeedShopObj()
        {
            // The seed shop sits at y -10.5. Example x positions: Seed1 at -4.4, Seed3 at 0.0,
            // Seed30 at 59.4.
            seedShop = Build.Obj("SeedShop", canvas, 0, -10.5f);
            seedShop.AddComponent<ScrollRect>().horizontal = true;
            for (int i = 1; i <= ShopButtonCount; i++)
            {
                GameObject go = null;
                // Each iteration declares its own go, which the lambda captures. go is assigned
                // right after Build.Button returns, so a click passes that button's own object to
                // BuySeed.
                Button button = Build.Button("Seed" + i, seedShop.transform, () => Shop().BuySeed(go), -4.4f + 2.2f * (i - 1), 0);
                go = button.gameObject;
                // The buttons start non-interactable, so ClickableButtons skips them until
                // something sets interactable to true.
                button.interactable = false;
                Build.Image("Lock", go.transform, "lock");
                Build.Image("Currency", go.transform, "star", 0, -0.6f);
                Build.Text("Price", go.transform, "", 0.4f, -0.6f);
                shopButtons.Add(go);
            }
        }

        /// <summary>
        /// Looked up at click time because ShopController is only added in HudObj, after the seed
        /// listeners were created.
        /// </summary>
        private ShopController Shop()
        {
            return hud.GetComponent<ShopController>();
        }

        private void HudObj()
        {
            UIViewController view = hud.AddComponent<UIViewController>();
            ShopController shop = hud.AddComponent<ShopController>();
            hud.AddComponent<ShopInAppController>();
            // GetChild(0) is the Highlighter object, because Booster adds it as each booster
            // button's first and only child.
            Build.Set(view, "doubleBosst", doubleBoost.transform.GetChild(0).gameObject);
            Build.Set(view, "upgradeBoost", upgradeBoost.transform.GetChild(0).gameObject);
            Build.Set(view, "shopController", hud);
            Build.Set(view, "settingsButton", settings);
            Build.Set(view, "boostDoubleButton", doubleBoost);
            Build.Set(view, "upgradedPotbutton", upgradeBoost);
            Build.Set(view, "gameScreen", gameScreen);
            Build.Set(view, "supplyButton", supply);
            // Coins and level labels sit on the HUD itself at x -3 and 3, with the level progress
            // image just below the level label.
            Build.Set(view, "coinsNum", Build.Text("Coins", hud.transform, "0", -3f, 0));
            Build.Set(view, "levelNum", Build.Text("Level", hud.transform, "", 3f, 0));
            Build.Set(view, "levelProgress", Build.Image("LevelProgress", hud.transform, "panel", 3f, -0.6f));
            Build.Set(shop, "coin", Build.Sprite("coin"));
            Build.Set(shop, "star", Build.Sprite("star"));
            Build.Set(shop, "uiviewcontroller", view);
            Build.Set(shop, "gridController", grid);
            // The list is stored as is; Resolve passes non-GameObject values through unchanged.
            Build.Set(shop, "shopButtonsGO", shopButtons);
            Build.Set(orderQueue, "uiviewcontroller", view);
        }

        private void GameScreenObj()
        {
            GameObject go = Build.Obj("GameScreen", canvas);
            gameScreen = go.AddComponent<GameScreen>();
            // These buttons call GameScreen methods directly. Plus uses a lambda instead, so it
            // reads the grid field at click time.
            supply = Build.Button("Supply", go.transform, gameScreen.ShowSupplyPopup, 5f, -8f).gameObject;
            settings = Build.Button("Settings", go.transform, gameScreen.ShowSettingsPopup, -5f, 10.8f).gameObject;
            doubleBoost = Booster(Build.Button("DoubleBoost", go.transform, gameScreen.ShowDoubleCropInfoPopup, 5f, 5f));
            upgradeBoost = Booster(Build.Button("UpgradeBoost", go.transform, gameScreen.ShowIncreaseStartLevelInfoPopup, 5f, 3f));
            Build.Button("Plus", go.transform, () => grid.PlusBonusMoney(), -1.5f, 10.8f);
        }

        /// <summary>
        /// Swaps the button's sprite for the booster-off sprite and adds a Highlighter child
        /// holding two highlight images. Its parentSpriteRenderer field receives the button's
        /// Image.
        /// </summary>
        private static GameObject Booster(Button button)
        {
            Image image = button.GetComponent<Image>();
            image.sprite = Build.Sprite(_define.BoosterOffButtonSpriteName);
            GameObject go = Build.Obj("Highlighter", button.transform);
            BoosterButtonHightlighter highlighter = go.AddComponent<BoosterButtonHightlighter>();
            Build.Set(highlighter, "parentSpriteRenderer", image);
            Build.Set(highlighter, "highlight1", Build.Image("Highlight1", go.transform, "highlight"));
            Build.Set(highlighter, "highlight2", Build.Image("Highlight2", go.transform, "highlight"));
            return button.gameObject;
        }

        private void ScissorsObj()
        {
            Vector3 at = ScissorsLocalPosition;
            // The background and the scissors overlap at ScissorsLocalPosition. The animation
            // image is placed at the canvas origin instead.
            GameObject background = Build.Image("ScissorsBackground", canvas, "scissors_background", at.x, at.y).gameObject;
            scissors = Build.Image("Scissors", canvas, "scissors", at.x, at.y).gameObject;
            scissors.tag = "scissors";
            // The tag plus the 2 by 2 collider give the scissors a hit area of their own.
            scissors.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
            GameObject anim = Build.Image("ScissorsAnim", canvas, "scissors").gameObject;
            ScissorsController controller = scissors.AddComponent<ScissorsController>();
            Build.Set(controller, "background", background);
            Build.Set(controller, "scissors", scissors);
            Build.Set(controller, "scissorsAnim", anim);
        }

        /// <summary>
        /// Creates an inactive root named after the screen type and returns its "Panel" Image
        /// child. The screen component comes back through the out parameter. Because popups start
        /// hidden, ClickableButtons ignores their buttons until a popup is shown.
        /// </summary>
        private static GameObject Popup<T>(Transform parent, out T popup) where T : AbstractScreen
        {
            GameObject go = Build.Inactive(Build.Obj(typeof(T).Name, parent));
            popup = go.AddComponent<T>();
            return Build.Image("Panel", go.transform).gameObject;
        }

        private void PopupsObj()
        {
            SettingsObj();
            SupplyObj();
            FlowerInfoObj();
            LevelUpObj();
            DoubleCropObj();
            UpgradePotObj();
        }

        private void SettingsObj()
        {
            SettingsPopup popup;
            Transform panel = Popup(canvas, out popup).transform;
            // The sound toggle sits at y 1.5 and the music toggle at y -0.5; both go into the
            // popup's "buttons" array.
            ToggleButton sound = Toggle<SoundButton>("Sound", panel, popup, "sound", 1.5f);
            ToggleButton music = Toggle<MusicButton>("Music", panel, popup, "music", -0.5f);
            Build.Set(popup, "buttons", new[] { sound, music });
            Build.Button("MoreGames", panel, popup.MoreGames, 0, -2.5f);
            Build.Button("SettingsClose", panel, popup.Close, 3f, 4f);
        }

        private static ToggleButton Toggle<T>(string name, Transform parent, SettingsPopup popup, string sprite, float y) where T : ToggleButton
        {
            // The button starts with the "_on" sprite. Its listener is added only after the
            // ToggleButton component exists, which is why null is passed here.
            Button button = Build.Button(name, parent, null, 0, y, sprite + "_on");
            T toggle = button.gameObject.AddComponent<T>();
            button.onClick.AddListener(toggle.Toggle);
            Build.Set(toggle, "settingsPopup", popup);
            Build.Set(toggle, "defaultState", 1);
            Build.Set(toggle, "button", button);
            Build.Set(toggle, "onState", Build.Sprite(sprite + "_on"));
            Build.Set(toggle, "offState", Build.Sprite(sprite + "_off"));
            Build.Set(toggle, "onText", Build.Text("On", button.transform, "On").gameObject);
            // The "On" label starts active and the "Off" label inactive, matching defaultState 1
            // and the "_on" starting sprite.
            Build.Set(toggle, "offText", Build.Inactive(Build.Text("Off", button.transform, "Off").gameObject));
            return toggle;
        }

        private void SupplyObj()
        {
            SupplyInfoPopup popup;
            Transform panel = Popup(canvas, out popup).transform;
            GameObject scroll = Build.Obj("Scroll", panel);
            scroll.AddComponent<ScrollRect>();
            // Supply rows are meant to be created under Content inside the scroll object.
            Build.Set(popup, "content", Build.Obj("Content", scroll.transform).transform);
            Build.Set(popup, "supplyPrefab", prefabs.SupplyRow);
            Build.Button("SupplyClose", panel, popup.Close, 3f, 4f);
        }

        private void FlowerInfoObj()
        {
            FlowerInfoPopup popup;
            GameObject panelObj = Popup(canvas, out popup);
            // Unlike the other popups, this one gets its own Canvas on the popup root.
            popup.gameObject.AddComponent<Canvas>();
            Transform panel = panelObj.transform;
            // The full-size back button is a child of the popup root, not of the panel. It
            // therefore still counts as inside the popup for ClickableButtons.
            Build.Set(popup, "backBlackButton", Build.Button("FlowerInfoBack", popup.transform, popup.Close, 0, 0, "background"));
            // Moving the panel after the back button makes it the later sibling, so the panel
            // draws over the backdrop.
            panelObj.transform.SetAsLastSibling();
            Build.Set(popup, "closeButton", Build.Button("FlowerInfoClose", panel, popup.Close, 3f, 4f));
            Build.Set(popup, "awardButton", Build.Button("AwardVideo", panel, popup.Video, -1.5f, -3f));
            Build.Set(popup, "harvestButton", Build.Button("Harvest", panel, popup.HarvestFromButton, 1.5f, -3f));
            Build.Set(popup, "titleText", Build.Text("Title", panel, "", 0, 3f));
            Build.Set(popup, "levelText", Build.Text("Level", panel, "", 0, 2.2f));
            Build.Set(popup, "currAmountText", Build.Text("CurrAmount", panel, "", 0, -1.2f));
            Build.Set(popup, "maxFlowerCountText", Build.Text("MaxCount", panel, "", -2f, -2f));
            Build.Set(popup, "oneFlowerTimeCountText", Build.Text("IncomeTime", panel, "", 0, -2f));
            Build.Set(popup, "harvestTimeCountText", Build.Text("HarvestTime", panel, "", 2f, -2f));
            // The drawer inside the panel gets the same three stages that Build.Drawer gives every
            // drawer.
            Build.Set(popup, "flowerDrawer", Build.Drawer(Build.Obj("Drawer", panel, 0, 0.5f)));
            Build.Set(popup, "templateContainer", Build.Obj("Template", panel));
        }

        private void LevelUpObj()
        {
            LevelUpPopup popup;
            Transform panel = Popup(canvas, out popup).transform;
            // Passing a null sprite leaves the icon image empty.
            Build.Set(popup, "newFlowerIcon", Build.Image("NewFlowerIcon", panel, null, 0, 1f));
            Build.Set(popup, "descText", Build.Text("Description", panel, "", 0, 2.5f));
            Build.Set(popup, "coinAwardAmount", Build.Text("CoinAward", panel, "", 0, -1f));
            Build.Set(popup, "upperLevelText", Build.Text("UpperLevel", panel, "", 0, 4f));
            Build.Button("LevelUpClose", panel, popup.Close, 0, -3f);
        }

        private void DoubleCropObj()
        {
            DoubleCropIncomePopup popup;
            Transform panel = Popup(canvas, out popup).transform;
            BoostOffer(popup, panel, "DoubleCrop", popup.Video, popup.Close);
        }

        private void UpgradePotObj()
        {
            IncreaseStartLevelPopup popup;
            Transform panel = Popup(canvas, out popup).transform;
            BoostOffer(popup, panel, "UpgradePot", popup.Video, popup.Close);
        }

        /// <summary>
        /// Both boost popups share this layout. The in-app button has no listener here and holds
        /// its price text as a child. Video and Close are wired to the callbacks passed in.
        /// </summary>
        private static void BoostOffer(AbstractScreen popup, Transform panel, string prefix, UnityEngine.Events.UnityAction video, UnityEngine.Events.UnityAction close)
        {
            Button inApp = Build.Button(prefix + "InApp", panel, null, 1.5f, -2f);
            Build.Set(popup, "inAppButton", inApp);
            Build.Set(popup, "inAppPrice", Build.Text("Price", inApp.transform));
            Build.Set(popup, "boost5MinText", Build.Text("Boost5Min", panel, "", 0, 2f));
            Build.Button(prefix + "Video", panel, video, -1.5f, -2f);
            Build.Button(prefix + "Close", panel, close, 3f, 4f);
        }

        /// <summary>
        /// Public tutorial fields are assigned directly, while private ones go through Build.Set.
        /// Steps whose finish callback is null get no Tutor button.
        /// </summary>
        private void TutorialObj(Canvas uiCanvas)
        {
            TutorialController t = tutorial;
            t.step_1_1 = Step("Step1_1", t.FinishStep_1_1);
            t.step_1_2 = Step("Step1_2", null);
            t.step_1_2_arrow = Build.Image("Arrow", t.step_1_2.transform, "arrow").gameObject;
            t.step_1_3 = Step("Step1_3", t.FinishStep_1_3);
            t.step_2_1 = Step("Step2_1", t.FinishStep_2_1);
            t.step_2_2 = Step("Step2_2", null);
            t.step_2_3 = Step("Step2_3", t.FinishStep_2_3);
            t.step_3_1 = Step("Step3_1", t.FinishStep_3_1);
            t.step_3_2 = Step("Step3_2", t.FinishStep_3_2);
            t.step_3_2_hand = Build.Image("Hand", t.step_3_2.transform, "hand_normal").gameObject;
            t.step_3_3 = Step("Step3_3", t.FinishStep_3_3);
            t.step_4_1 = Step("Step4_1", null);
            t.step_4_1_arrow = Build.Image("Arrow", t.step_4_1.transform, "arrow").gameObject;
            t.step_4_2 = Step("Step4_2", t.FinishStep_4_2);
            t.step_4_3 = Step("Step4_3", null);
            t.step_4_3_hand = Build.Image("Hand", t.step_4_3.transform, "hand_normal").gameObject;
            t.step_4_4 = Step("Step4_4", t.FinishStep_4_4);
            t.step_5_1 = Step("Step5_1", t.FinishStep_5_1);
            t.step_5_2 = Step("Step5_2", t.FinishStep_5_2);
            t.step_5_2_arrow = Build.Image("Arrow", t.step_5_2.transform, "arrow").gameObject;
            // This hand is parented to the canvas instead of to a step, and it starts inactive.
            t.step_2_2_hand = Build.Inactive(Build.Image("Step2_2Hand", canvas, "hand_normal").gameObject);
            t.customers = customers;
            t.seedShop = seedShop;
            t.scissors = scissors;
            // Steps 1_2 and 5_2 both point at the first seed button.
            t.step_1_2_shopButton = shopButtons[0];
            t.step_5_2_shopButton = shopButtons[0];
            t.UiCanvas = uiCanvas;
            Build.Set(t, "handNormal", Build.Sprite("hand_normal"));
            Build.Set(t, "handPressed", Build.Sprite("hand_pressed"));
            Build.Set(t, "gestureController", gesture);
            Build.Set(t, "fieldMovementController", fieldMovement);
        }

        /// <summary>
        /// Each step is an inactive "background" image covering the canvas. Substring(4) strips
        /// "Step", so "Step3_2" gets a finish button named "Tutor3_2" at y -4.
        /// </summary>
        private GameObject Step(string name, UnityEngine.Events.UnityAction finish)
        {
            GameObject go = Build.Inactive(Build.Image(name, canvas, "background").gameObject);
            if (finish != null)
            {
                Build.Button("Tutor" + name.Substring(4), go.transform, finish, 0, -4f);
            }
            return go;
        }
    }
}
