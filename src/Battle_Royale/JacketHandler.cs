/*
 * Empty class that implements IJacketHandler and declares no members of its own.
 */
namespace Battle_Royale
{
    public class JacketHandler : IJacketHandler
    {
    }
}
