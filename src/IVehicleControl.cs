public interface IVehicleControl
{
}
