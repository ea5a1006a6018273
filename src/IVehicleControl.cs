/// <summary>
/// A driven machine on the map (the bots' TankDuelist, the map's Vehicle); the game calls none of its members.
/// </summary>
public interface IVehicleControl
{
}
