/// <summary>
/// Constant tag names for game objects: launcher, ground, platform, hero, monster, item, trap,
/// bound, weakpoint and area stage.
/// </summary>
public class GameTag
{
    public const string LAUNCHER = "launcher";
    public const string GROUND = "ground";
    public const string PLATFORM = "platform";
    public const string HERO = "hero";
    public const string MONSTER = "monster";
    public const string ITEM = "item";
    public const string TRAP = "trap";
    public const string BOUND = "bound";
    public const string WEAKPOINT = "weakpoint";
    public const string AREA_STAGE = "area_stage";

}
