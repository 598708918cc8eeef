/*
 * A lazily created plain singleton that stores game state with BinaryFormatter in gamesave.save
 * under Application.persistentDataPath. SaveGame builds a Save from the current grid, warehouse,
 * player and tutorial state and overwrites the file. LoadGame deserializes that file. If the file
 * is missing, it returns a Save built from the current live state instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class ProgressController
{
    private static ProgressController _instance;

    public static ProgressController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ProgressController();
            }

            return _instance;
        }
    }

    public void SaveGame()
    {
        Save save = CreateSaveGameObject();

        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, so each save fully replaces the previous one.
        FileStream file = File.Create(Application.persistentDataPath + "/gamesave.save");
        bf.Serialize(file, save);
        file.Close();
    }

    public Save LoadGame()
    {
        if (File.Exists(Application.persistentDataPath + "/gamesave.save"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Open(Application.persistentDataPath + "/gamesave.save", FileMode.Open);
            Save save = (Save)bf.Deserialize(file);
            file.Close();

            return save;
        }
        else
        {
            // Without a save file, the result is a snapshot of the current state rather than an
            // empty Save.
            return CreateSaveGameObject();
        }
    }

    Save CreateSaveGameObject()
    {
        Save save = new Save();

        // Every cell adds exactly one entry to each of five parallel lists in cell order, so index
        // i in every list describes cell i.
        Cell[] cells = GridController.Instance.GetCellsToSave();

        foreach (Cell item in cells)
        {   
            save.CellState.Add((int)item.GetState());
            
            // Closed and empty cells get placeholder entries: false, an empty type, level 0 and
            // time 0.
            if (item.GetState() == CellState.open)
            {
                if (item.GetObj() != null)
                {
                    // Any object on an open cell is assumed to be a Flower.
                    Flower flower = (Flower)item.GetObj();
                    save.isCellFullOfFlowers.Add(flower.GetFullState());
                    save.Type.Add(flower.GetSO().Type);
                    save.FlowerLevel.Add(flower.GetSO().Level);
                    save.RemainingTime.Add(flower.GetTimer().RemainingTime());
                }
                else
                {
                    save.isCellFullOfFlowers.Add(false);
                    save.Type.Add(String.Empty);
                    save.FlowerLevel.Add(0);
                    save.RemainingTime.Add(0);
                }

            }
            else
            {
                save.isCellFullOfFlowers.Add(false);
                save.Type.Add(String.Empty);
                save.FlowerLevel.Add(0);
                save.RemainingTime.Add(0);
            }
        }

        // Warehouse contents are stored as two parallel lists in the dictionary's enumeration
        // order.
        foreach (KeyValuePair<string, int> item in ResourceLoader.SupplyCounts)
        {
            save.WarehouseAmount.Add(item.Value);
            save.WarehouseTypes.Add(item.Key);
        }

        save.Coins = ResourceLoader.Player.Coins;
        save.Level = ResourceLoader.Player.Level;
        save.Exp = ResourceLoader.Player.Exp;
        // Local time is stored as ticks, in units of 100 nanoseconds.
        save.SaveTime = System.DateTime.Now.Ticks;

        // An unfinished tutorial saves its current step; otherwise the tutorial_complete state is
        // saved.
        if (!TutorialController.Instance.isTutorComplete())
        {
            save.tutorCurrStep = (int)TutorialController.Instance.GetTutorProgressEnum();
        }
        else
        {
            save.tutorCurrStep = (int)TutorialProgressState.tutorial_complete;

        }
        

        return save;
    }
}
