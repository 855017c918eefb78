/*
 * Enumerates vehicle kinds, with only Car, and car drive layouts.
 */
namespace Battle_Royale
{
    public enum VehicleType
    {
        Car
    }

    public enum CarDriveType
    {
        FrontWheelDrive,
        RearWheelDrive,
        FourWheelDrive
    }
}
