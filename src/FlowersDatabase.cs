/*
 * Asset that holds the list of FlowerSO flower definitions.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FlowersDatabase : ScriptableObject {

    public List<FlowerSO> flowersDatabase;
}
