/*
 * The local player's slot; a character that is the player's own, and not a bot, fills
 * SelfPlayer.Character when it wakes.
 */
namespace Battle_Royale
{
    public class NetPlayer
    {
        public Character Character;
    }

    public class NetGame
    {
        public NetPlayer SelfPlayer { get; } = new NetPlayer();
    }
}
