using System.Collections.Generic;
using UnityEngine;

public class WorldController : MonoBehaviour
{
    public static FightUI.FightUi FightUi;
    public static MapActiveObject PlayerMachine;
    public static List<MapActiveObject> PlayerTargets = new List<MapActiveObject>();
    public static List<MapActiveObject> EnemyTargets = new List<MapActiveObject>();
    public static List<TankDuelist> TankDuelistList = new List<TankDuelist>();
    public static List<MapActiveObject> TankDuelistMapActiveList = new List<MapActiveObject>();
    public static List<Tree> TreeList = new List<Tree>();
    public static List<MapActiveObject> VehiclesList = new List<MapActiveObject>();
    public static List<MapActiveObject> BuildingsPartsList = new List<MapActiveObject>();
    public static bool IsGroundCollider(Collider collider) { return false; }
    public void StartLevel() { }
}
