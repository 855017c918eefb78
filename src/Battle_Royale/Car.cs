/*
 * A vehicle type that adds nothing to BaseVehicle.
 */
namespace Battle_Royale
{
    public class Car : BaseVehicle
    {
    }
}
