/*
 * Enumerates six sound cues by lowercase name, with the values 0 through 5 in declaration order.
 */
namespace Megalopolis
{
    public enum Sounds
    {
        zero_population,
        highscore_broke,
        game_quit,
        game_canceled,
        monkey_intro,
        menu_track_1
    }
}
