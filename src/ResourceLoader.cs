/*
 * Builds the game's shared static data once per run and then either starts a fresh game or
 * restores a saved one. Init runs InitCommonData, InitFlowersData and InitSprites first, so flower
 * templates, shop prices and sprites are in memory before any flower is rebuilt. It then branches
 * on a first-launch flag kept in PlayerPrefs. A new game resets the grid and opens a 3x3 starter
 * area; a saved game restores cells, flowers, warehouse counts and tutorial step. Either way it
 * saves through ProgressController, and other code reads the public dictionaries and lists
 * afterwards.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Ресурсный загрузчик
/// </summary>
public static class ResourceLoader
{

    #region Properties

    /// <summary>
    /// Static and public with a default of 1; nothing in this class reads or writes it.
    /// </summary>
    public static float TimeStep = 1f;
    #endregion
    #region Fields

    /// <summary>
    /// Per flower type stock count, keyed by the same type strings as the other dictionaries. It is
    /// zeroed for every type on a new game and filled only from warehouse entries when a save is
    /// loaded.
    /// </summary>
    public static Dictionary<string, int> SupplyCounts = new Dictionary<string, int>();
    public static readonly List<Sprite> Customer = new List<Sprite>();
    public static readonly List<Sprite> OpenTiles = new List<Sprite>();
    public static readonly List<Sprite> PotsTles = new List<Sprite>();
    /// <summary>
    /// Each flower type maps to every sprite found under that type's own subfolder of the flower
    /// sprite folder. The lists are created empty first and then filled in InitSprites.
    /// </summary>
    public static readonly Dictionary<string, List<Sprite>> ObjectsSprites = new Dictionary<string, List<Sprite>>();
    /// <summary>
    /// Shop price per flower type, filled once by InitFlowersData.
    /// </summary>
    public static readonly Dictionary<string, int> FlowerShopCost = new Dictionary<string, int>();
    /// <summary>
    /// One falling-leaf sprite per flower type. Resources.Load returns null when the asset is
    /// missing, so a value here can be null.
    /// </summary>
    public static readonly Dictionary<string, Sprite> FlyingLeafes = new Dictionary<string, Sprite>();
    public static readonly Dictionary<string, Sprite> WarehouseIcons = new Dictionary<string, Sprite>();
    /// <summary>
    /// Every FlowerSO asset under the "ScriptableObjects" resources path. CreateFlower copies
    /// template values from these entries.
    /// </summary>
    public static readonly List<FlowerSO> FlowersDB = new List<FlowerSO>();
    #endregion
    #region Fields

    public static player Player;
    /// <summary>
    /// Флаг первого запуска игры
    /// </summary>
    public static int FirstLaunch;
    public static bool IsInited;
    /// <summary>
    /// All three are static ints, so each starts at zero with or without an initializer.
    /// SummaryCutted is the only one loaded here, from PlayerPrefs in InitCommonData.
    /// </summary>
    public static int SessionCount, SummaryCutted, OrdersInSessonComplete = 0;

    #endregion

    #region Public methods

    /// <summary>
    /// Инициализация ресусрных данных
    /// </summary>
    public static void Init(Cell[] cells)
    {
        // Read on every call, even when IsInited is already true. PlayerPrefs falls back to 1 when
        // the key is missing, so a device with no stored value is treated as a first launch.
        FirstLaunch = PlayerPrefs.GetInt(_define.FirstLaunch, 1);
        // Guards against a second run, which matters because Dictionary.Add throws
        // ArgumentException on a key that already exists. Without the guard, the second pass
        // through the shop, sprite and supply tables would fail, and FlowersDB and the sprite
        // lists would gain duplicate entries.
        if (!IsInited)
        {
            // The data loads must come before either game branch, because LoadGameProgress calls
            // CreateFlower, which looks up templates in FlowersDB.
            InitCommonData();
            InitFlowersData();
            InitSprites();
            if (FirstLaunch == 1)
            {
                // The flag is set to 0 and written to disk only after the default data is in
                // place, so a crash inside LoadDefaultNewGameData leaves the next launch still on
                // the new-game path.
                LoadDefaultNewGameData(cells);
                PlayerPrefs.SetInt(_define.FirstLaunch, 0);
                PlayerPrefs.Save();
            }
            else
            {
                // Saved data is used whenever the flag is anything other than 1, and that includes
                // values other than 0.
                LoadGameProgress();
            }
            // Runs on both paths, so a new game gets a save file straight away and a loaded game
            // is written back after being rebuilt.
            ProgressController.Instance.SaveGame();
            // Set only after the save succeeds. If an exception is thrown earlier, a later call
            // re-enters the block while the collections are already partly filled.
            IsInited = true;
        }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Инициалищация общих данных
    /// </summary>
    private static void InitCommonData()
    {
        // Defaults to 0 when nothing has been stored yet.
        SummaryCutted = PlayerPrefs.GetInt(_define.SuccesfulCut, 0);
    }

    /// <summary>
    /// Инициализация данных цветов и связаных с ними объектов
    /// </summary>
    private static void InitFlowersData()
    {
        // LoadAll returns every FlowerSO under that resources path, in no order the code depends
        // on. Lookups by Type use the first match.
        FlowersDB.AddRange(Resources.LoadAll<FlowerSO>("ScriptableObjects").ToList());
        // Thirty fixed prices, one per type key. Each key must be unique, or Add throws. For
        // example, the Buttercups key maps to 5 and the Blueirises key to 235.
        FlowerShopCost.Add(_define.Buttercups, 5);
        FlowerShopCost.Add(_define.Yellowlilies, 8);
        FlowerShopCost.Add(_define.Bluepoppies, 12);
        FlowerShopCost.Add(_define.Bellflowers, 22);
        FlowerShopCost.Add(_define.Pinkroses, 26);
        FlowerShopCost.Add(_define.Maylilies, 33);
        FlowerShopCost.Add(_define.Redtulips, 40);
        FlowerShopCost.Add(_define.Pinkorchids, 44);
        FlowerShopCost.Add(_define.Blueorchids, 48);
        FlowerShopCost.Add(_define.Redroses, 55);
        FlowerShopCost.Add(_define.Pinktulips, 65);
        FlowerShopCost.Add(_define.Freesias, 78);
        FlowerShopCost.Add(_define.Chamomiles, 98);
        FlowerShopCost.Add(_define.Yellowtulips, 93);
        FlowerShopCost.Add(_define.Pinkdahlias, 104);
        FlowerShopCost.Add(_define.Primroses, 114);
        FlowerShopCost.Add(_define.Daffodils, 119);
        FlowerShopCost.Add(_define.Bluehyacinths, 128);
        FlowerShopCost.Add(_define.Purpleasters, 138);
        FlowerShopCost.Add(_define.Blueprimroses, 145);
        FlowerShopCost.Add(_define.Purplehyacinths, 151);
        FlowerShopCost.Add(_define.Blackorchids, 167);
        FlowerShopCost.Add(_define.Redasters, 173);
        FlowerShopCost.Add(_define.Peonies, 180);
        FlowerShopCost.Add(_define.Violetirises, 192);
        FlowerShopCost.Add(_define.Blackcallas, 203);
        FlowerShopCost.Add(_define.Pinkfuchsias, 208);
        FlowerShopCost.Add(_define.Redcarnations, 212);
        FlowerShopCost.Add(_define.Redcallas, 223);
        FlowerShopCost.Add(_define.Blueirises, 235);

    }

    /// <summary>
    /// Инициализация спрайтов
    /// </summary>
    private static void InitSprites()
    {
        // Loads every sprite under the open-tile folder into a flat list, with no per-type keys.
        OpenTiles.AddRange(Resources.LoadAll<Sprite>(_define.OpenTileSpritesFolder).ToList());

        //Идешники
        ObjectsSprites.Add(_define.Buttercups, new List<Sprite>());
        // These 30 keys match the FlowerShopCost keys, so the same type string can index the price
        // and sprite tables.
        ObjectsSprites.Add(_define.Yellowlilies, new List<Sprite>());
        ObjectsSprites.Add(_define.Bluepoppies, new List<Sprite>());
        ObjectsSprites.Add(_define.Bellflowers, new List<Sprite>());
        ObjectsSprites.Add(_define.Pinkroses, new List<Sprite>());
        ObjectsSprites.Add(_define.Maylilies, new List<Sprite>());
        ObjectsSprites.Add(_define.Redtulips, new List<Sprite>());
        ObjectsSprites.Add(_define.Pinkorchids, new List<Sprite>());
        ObjectsSprites.Add(_define.Blueorchids, new List<Sprite>());
        ObjectsSprites.Add(_define.Redroses, new List<Sprite>());
        ObjectsSprites.Add(_define.Pinktulips, new List<Sprite>());
        ObjectsSprites.Add(_define.Freesias, new List<Sprite>());
        ObjectsSprites.Add(_define.Chamomiles, new List<Sprite>());
        ObjectsSprites.Add(_define.Yellowtulips, new List<Sprite>());
        ObjectsSprites.Add(_define.Pinkdahlias, new List<Sprite>());
        ObjectsSprites.Add(_define.Primroses, new List<Sprite>());
        ObjectsSprites.Add(_define.Daffodils, new List<Sprite>());
        ObjectsSprites.Add(_define.Bluehyacinths, new List<Sprite>());
        ObjectsSprites.Add(_define.Purpleasters, new List<Sprite>());
        ObjectsSprites.Add(_define.Blueprimroses, new List<Sprite>());
        ObjectsSprites.Add(_define.Purplehyacinths, new List<Sprite>());
        ObjectsSprites.Add(_define.Blackorchids, new List<Sprite>());
        ObjectsSprites.Add(_define.Redasters, new List<Sprite>());
        ObjectsSprites.Add(_define.Peonies, new List<Sprite>());
        ObjectsSprites.Add(_define.Violetirises, new List<Sprite>());
        ObjectsSprites.Add(_define.Blackcallas, new List<Sprite>());
        ObjectsSprites.Add(_define.Pinkfuchsias, new List<Sprite>());
        ObjectsSprites.Add(_define.Redcarnations, new List<Sprite>());
        ObjectsSprites.Add(_define.Redcallas, new List<Sprite>());
        ObjectsSprites.Add(_define.Blueirises, new List<Sprite>());
        // Changes only the lists that are values, never the dictionary's keys, so it is allowed
        // while enumerating. Each list gets the sprites under FlowerSpritesFolder + "/" + key; a
        // type whose folder is missing is left with an empty list.
        foreach (var item in ObjectsSprites)
        {
            item.Value.AddRange(Resources.LoadAll<Sprite>(_define.FlowerSpritesFolder + "/" + item.Key).ToList());
        }


        // LoadAll returns an array, which AddRange accepts directly.
        var customerSprites = Resources.LoadAll<Sprite>(_define.CustomerSpritesFolder);
        Customer.AddRange(customerSprites);

        // Uses the same flat-list pattern as OpenTiles, this time for the pot sprites folder.
        PotsTles.AddRange(Resources.LoadAll<Sprite>(_define.PotsSpritesFolder).ToList());

        //Падающие
        FlyingLeafes.Add(_define.Buttercups, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Buttercups + "/" + _define.FlyingLeavesSpriteName));
        // Each path is FlowerSpritesFolder/type/FlyingLeavesSpriteName, so every type's subfolder
        // has to hold a sprite of that shared name. Otherwise the stored value is null rather than
        // an exception being thrown.
        FlyingLeafes.Add(_define.Yellowlilies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Yellowlilies + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Bluepoppies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Bluepoppies + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Bellflowers, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Bellflowers + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Pinkroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkroses + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Maylilies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Maylilies + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Redtulips, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redtulips + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Pinkorchids, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkorchids + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Blueorchids, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blueorchids + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Redroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redroses + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Pinktulips, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinktulips + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Freesias, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Freesias + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Chamomiles, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Chamomiles + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Yellowtulips, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Yellowtulips + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Pinkdahlias, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkdahlias + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Primroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Primroses + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Daffodils, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Daffodils + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Bluehyacinths, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Bluehyacinths + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Purpleasters, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Purpleasters + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Blueprimroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blueprimroses + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Purplehyacinths, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Purplehyacinths + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Blackorchids, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blackorchids + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Redasters, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redasters + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Peonies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Peonies + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Violetirises, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Violetirises + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Blackcallas, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blackcallas + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Pinkfuchsias, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkfuchsias + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Redcarnations, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redcarnations + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Redcallas, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redcallas + "/" + _define.FlyingLeavesSpriteName));
        FlyingLeafes.Add(_define.Blueirises, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blueirises + "/" + _define.FlyingLeavesSpriteName));


        //Иконки на складе
        WarehouseIcons.Add(_define.Buttercups, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Buttercups + "/" + _define.WarehouseFlowerIconSpriteName));
        // Uses the same path layout as the falling-leaf sprites, but with the warehouse icon name.
        // A missing asset is stored as null.
        WarehouseIcons.Add(_define.Yellowlilies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Yellowlilies + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Bluepoppies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Bluepoppies + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Bellflowers, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Bellflowers + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Pinkroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkroses + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Maylilies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Maylilies + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Redtulips, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redtulips + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Pinkorchids, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkorchids + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Blueorchids, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blueorchids + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Redroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redroses + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Pinktulips, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinktulips + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Freesias, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Freesias + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Chamomiles, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Chamomiles + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Yellowtulips, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Yellowtulips + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Pinkdahlias, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkdahlias + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Primroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Primroses + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Daffodils, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Daffodils + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Bluehyacinths, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Bluehyacinths + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Purpleasters, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Purpleasters + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Blueprimroses, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blueprimroses + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Purplehyacinths, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Purplehyacinths + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Blackorchids, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blackorchids + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Redasters, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redasters + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Peonies, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Peonies + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Violetirises, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Violetirises + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Blackcallas, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blackcallas + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Pinkfuchsias, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Pinkfuchsias + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Redcarnations, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redcarnations + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Redcallas, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Redcallas + "/" + _define.WarehouseFlowerIconSpriteName));
        WarehouseIcons.Add(_define.Blueirises, Resources.Load<Sprite>(_define.FlowerSpritesFolder + "/" + _define.Blueirises + "/" + _define.WarehouseFlowerIconSpriteName));

    }

    /// <summary>
    /// Загружает дефолтные данные для новой игры
    /// </summary>
    private static void LoadDefaultNewGameData(Cell[] cells)
    {

        // Every type starts at zero stock. These Add calls would throw if SupplyCounts already
        // held a key, which only the IsInited guard in Init prevents.
        SupplyCounts.Add(_define.Buttercups, 0);
        SupplyCounts.Add(_define.Yellowlilies, 0);
        SupplyCounts.Add(_define.Bluepoppies, 0);
        SupplyCounts.Add(_define.Bellflowers, 0);
        SupplyCounts.Add(_define.Pinkroses, 0);
        SupplyCounts.Add(_define.Maylilies, 0);
        SupplyCounts.Add(_define.Redtulips, 0);
        SupplyCounts.Add(_define.Pinkorchids, 0);
        SupplyCounts.Add(_define.Blueorchids, 0);
        SupplyCounts.Add(_define.Redroses, 0);
        SupplyCounts.Add(_define.Pinktulips, 0);
        SupplyCounts.Add(_define.Freesias, 0);
        SupplyCounts.Add(_define.Chamomiles, 0);
        SupplyCounts.Add(_define.Yellowtulips, 0);
        SupplyCounts.Add(_define.Pinkdahlias, 0);
        SupplyCounts.Add(_define.Primroses, 0);
        SupplyCounts.Add(_define.Daffodils, 0);
        SupplyCounts.Add(_define.Bluehyacinths, 0);
        SupplyCounts.Add(_define.Purpleasters, 0);
        SupplyCounts.Add(_define.Blueprimroses, 0);
        SupplyCounts.Add(_define.Purplehyacinths, 0);
        SupplyCounts.Add(_define.Blackorchids, 0);
        SupplyCounts.Add(_define.Redasters, 0);
        SupplyCounts.Add(_define.Peonies, 0);
        SupplyCounts.Add(_define.Violetirises, 0);
        SupplyCounts.Add(_define.Blackcallas, 0);
        SupplyCounts.Add(_define.Pinkfuchsias, 0);
        SupplyCounts.Add(_define.Redcarnations, 0);
        SupplyCounts.Add(_define.Redcallas, 0);
        SupplyCounts.Add(_define.Blueirises, 0);



        // Every passed cell is first closed and emptied, so the starter layout below starts from a
        // known blank grid.
        for (int i = 0; i < cells.Length; i++)
        {
            // Closing comes before clearing the object; each cell ends up closed with no object.
            cells[i].SetState(CellState.closed);
            cells[i].SetObject(null);
        }

        // Starting values for a fresh game: 9 coins, level 1, no experience.
        Player = new player { Coins = 9, Level = 1, Exp = 0 };

        // A new game always starts the tutorial at its first step.
        TutorialController.Instance.SetTutorProgressState(TutorialProgressState.tutorialStep1_1);

        // First throws InvalidOperationException if no cell sits at (9,2). The FirstOrDefault
        // lookups below return null instead, so a missing coordinate fails on the following method
        // call. The grid must therefore contain every coordinate used here.
        Cell c = cells.Where(x => x.GetX() == 9 && x.GetY() == 2).First();
        // The open block covers x 9 to 11 and y 2 to 4, which gives 3 x 3 = 9 open, empty cells.
        SetDefaultCellState(c);
        c = cells.Where(x => x.GetX() == 10 && x.GetY() == 2).FirstOrDefault();
        SetDefaultCellState(c);
        c = cells.Where(x => x.GetX() == 11 && x.GetY() == 2).FirstOrDefault();
        SetDefaultCellState(c);

        c = cells.Where(x => x.GetX() == 9 && x.GetY() == 3).FirstOrDefault();
        SetDefaultCellState(c);
        c = cells.Where(x => x.GetX() == 10 && x.GetY() == 3).FirstOrDefault();
        SetDefaultCellState(c);
        c = cells.Where(x => x.GetX() == 11 && x.GetY() == 3).FirstOrDefault();
        SetDefaultCellState(c);

        c = cells.Where(x => x.GetX() == 9 && x.GetY() == 4).FirstOrDefault();
        SetDefaultCellState(c);
        c = cells.Where(x => x.GetX() == 10 && x.GetY() == 4).FirstOrDefault();
        SetDefaultCellState(c);
        c = cells.Where(x => x.GetX() == 11 && x.GetY() == 4).FirstOrDefault();
        SetDefaultCellState(c);
        // The purchasable ring borders the open block on all four sides: x = 12 and x = 8 for y 2
        // to 4, then y = 1 and y = 5 for x 9 to 11. That is 12 cells in total, and the corners
        // such as (8,1) stay closed.
        c = cells.Where(x => x.GetX() == 12 && x.GetY() == 4).FirstOrDefault();
        // These ring cells only have their state changed. Their object was already cleared by the
        // reset loop above.
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 12 && x.GetY() == 3).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 12 && x.GetY() == 2).FirstOrDefault();
        c.SetState(CellState.readytobuy);

        c = cells.Where(x => x.GetX() == 8 && x.GetY() == 4).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 8 && x.GetY() == 3).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 8 && x.GetY() == 2).FirstOrDefault();
        c.SetState(CellState.readytobuy);

        c = cells.Where(x => x.GetX() == 9 && x.GetY() == 1).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 10 && x.GetY() == 1).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 11 && x.GetY() == 1).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 9 && x.GetY() == 5).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 10 && x.GetY() == 5).FirstOrDefault();
        c.SetState(CellState.readytobuy);
        c = cells.Where(x => x.GetX() == 11 && x.GetY() == 5).FirstOrDefault();
        c.SetState(CellState.readytobuy);

    }

    /// <summary>
    /// Создает цветок на основе модели
    /// </summary>
    public static FlowerSO CreateFlower(string type, int level)
    {
        // First throws if FlowersDB has no template with this type string, so every type used in
        // saves must have a matching asset.
        var flowerTemplate = FlowersDB.Where(x => x.Type == type).First();
        // A new instance is built for the given type and level, and then the template's tuning
        // values are copied onto it. Because of that copy, the per-type stats come from the asset
        // no matter which level is asked for.
        var flower = FlowerSO.CreateInstance(type, level);
        // Only these four fields are copied. Anything else on the template stays as CreateInstance
        // left it.
        flower.MaxMergeLevel = flowerTemplate.MaxMergeLevel;
        flower.MaximumIncome = flowerTemplate.MaximumIncome;
        flower.OpenLevel = flowerTemplate.OpenLevel;
        flower.IncomeTime = flowerTemplate.IncomeTime;
        return flower;
    }

    /// <summary>
    /// Устанавливает состояние клетки по умолчанию
    /// </summary>
    /// <param name="cell"></param>
    private static void SetDefaultCellState(Cell cell)
    {
        // Opens the cell and removes any object on it. No other state is touched.
        cell.SetState(CellState.open);
        cell.SetObject(null);
    }

    /// <summary>
    /// Загружает сохраненный прогресс игры
    /// </summary>
    private static void LoadGameProgress()
    {
        // The save holds parallel arrays indexed by cell position: CellState, Type, FlowerLevel,
        // RemainingTime and isCellFullOfFlowers. They must line up with the order returned by
        // GetCellsToSave below.
        var save = ProgressController.Instance.LoadGame();
        Player.Coins = save.Coins;
        Player.Level = save.Level;
        // A stored experience of zero is treated as unset and replaced by the table entry for the
        // current level. For example, level 1 reads ExpOnLevel[0]. A saved level of 0 would index
        // -1 and throw.
        if (save.Exp != 0)
            Player.Exp = save.Exp;
        else
            Player.Exp = _define.ExpOnLevel[Player.Level - 1];

        // Cells come from GridController here, not from the array passed to Init, so the save
        // indexes refer to that controller's order.
        var cells = GridController.Instance.GetCellsToSave();

        for (int i = 0; i < cells.Length; i++)
        {
            // The stored integer is cast straight back to CellState, so the enum's numeric values
            // have to stay stable across saves.
            cells[i].SetState((CellState)save.CellState[i]);
            // Cells whose saved type is empty get only their state restored and no flower.
            if (save.Type[i] != string.Empty)
            {
                FlowerSO flowerSO = null;
                Flower flower = null;

                // A save without timing data rebuilds each flower as not finished with zero time
                // left. A save with timing data compares the time since SaveTime against each
                // cell's remaining time.
                if (save.RemainingTime != null)
                {

                    var now = DateTime.Now;
                    // SaveTime is passed to the DateTime(long) constructor, so it is read as
                    // ticks. It is compared with the local DateTime.Now, which means it must have
                    // been stored as local time as well.
                    var savedTime = new DateTime(save.SaveTime);
                    // Example: a flower saved with 100 seconds left and reloaded 120 seconds later
                    // has 120 >= 100, so it counts as finished.
                    var flowerIsFinished = (now - savedTime).TotalSeconds >= save.RemainingTime[i];
                    // A cell marked full, or a flower whose time has run out, is rebuilt with zero
                    // remaining time and the ready flag set to true.
                    if (save.isCellFullOfFlowers[i] || flowerIsFinished)
                    {
                        flowerSO = CreateFlower(save.Type[i], save.FlowerLevel[i]);
                        flower = new Flower(flowerSO, 0, 0, true);
                    }
                    else if (!save.isCellFullOfFlowers[i] && !flowerIsFinished)
                    {
                        // Only the time still left is carried forward. Example: 100 seconds
                        // remaining at save and 40 seconds elapsed gives 60 seconds.
                        var actualRemainingTime = save.RemainingTime[i] - (now - savedTime).TotalSeconds;
                        flowerSO = CreateFlower(save.Type[i], save.FlowerLevel[i]);
                        flower = new Flower(flowerSO, actualRemainingTime, 0, false);
                    }
                }
                else
                {
                    flowerSO = CreateFlower(save.Type[i], save.FlowerLevel[i]);
                    flower = new Flower(flowerSO, 0, 0, false);
                }

                // The flower is tied to its one cell before it is spawned, so the spawn call
                // already sees its position.
                flower.StandedCells = new Cell[] { cells[i] };
                GridController.Instance.SpawnObjectAtCell(cells[i], flower);
            }
        }


        // Warehouse entries overwrite or add counts. A type missing from the save keeps no entry
        // at all on this path, because LoadDefaultNewGameData did not run.
        for (int i = 0; i < save.WarehouseTypes.Count; i++)
        {
            var type = save.WarehouseTypes[i];
            // IndexOf returns the first position of the type. With unique types this equals i, and
            // if a type appears twice, both passes read the amount at its first position.
            var index = save.WarehouseTypes.IndexOf(type);

            // Handles a key that already exists as well as a new one, so the order of entries does
            // not matter for a single type.
            if (!SupplyCounts.ContainsKey(type))
                SupplyCounts.Add(type, save.WarehouseAmount[index]);
            else
                SupplyCounts[type] = save.WarehouseAmount[index];

        }

        // The saved step is nullable, and the tutorial is restored only when a value was stored;
        // otherwise the controller's current state is left as it is.
        if (save.tutorCurrStep != null)
            TutorialController.Instance.SetTutorProgressState((TutorialProgressState)save.tutorCurrStep);

    }

    #endregion
}
