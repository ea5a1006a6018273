/*
 * Serializable player profile stored as JSON: ToString writes it with JsonUtility, and the string
 * constructor reads it back on top of the parameterless defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



[Serializable]
public class PlayerParams
{
    public string Name;
    public int Level;
    public string Region;
    public List<int> EquipedCards;
    public int TankID;
    public int League;

    public PlayerParams()
    {
        Name = string.Empty;
        Region = string.Empty;
        Level = 1;
        TankID = 0;
        EquipedCards = new List<int>() { 0, 1 };
        League = 0;
    }

    public PlayerParams(string data) : this()
    {
        var oldData = JsonUtility.FromJson<PlayerParams>(data);
        Name = oldData.Name;
        Level = oldData.Level;
        Region = oldData.Region;
        TankID = oldData.TankID;
        League = oldData.League;
        // Keeps the default cards {0, 1} unless the saved list has at least two entries; levels
        // below 1 are then raised to 1.
        if(oldData.EquipedCards != null && oldData.EquipedCards.Count >= 2)
        {
            EquipedCards = oldData.EquipedCards;
        }
        if(Level < 1)
        {
            Level = 1;
        }
    }
    


    public string ToString()
    {
        return JsonUtility.ToJson(this);
    }

}
