/*
 * UIMiniMap variant with no members of its own; Boot.Get can find it by this type.
 */
namespace Battle_Royale
{
    public class UIMiniMapPripyat : UIMiniMap
    {
    }
}
