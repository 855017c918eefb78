/*
 * Empty ICameraConfig implementation that Boot stores as CameraCarConfig.
 */
namespace Battle_Royale
{
    public class CameraConfig : ICameraConfig
    {
    }
}
