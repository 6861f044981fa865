public class StaticVar
{
    public static float bulletDownVelocity = 20;
    public static float bulletVy = 3;
    public static int costTicket = 50;
    /// <summary>
    /// PlayerPrefs keys: 0 diamonds, 1 experience, 11 spin tickets, 12 / 14 / 15 / 16 timed
    /// boosters (seconds), 18 / 19 fire and ice skills, 23 the player's level.
    /// </summary>
    public static string[] keySaveGame = { "Diamond", "Exp", "Key2", "Key3", "Key4", "Key5", "Key6", "Key7", "Key8", "Key9", "Key10",
        "Ticket", "Booster12", "Key13", "Booster14", "Booster15", "Booster16", "Key17", "SkillFire", "SkillIce", "Key20", "Key21", "Key22", "PlayerLevel" };
}
