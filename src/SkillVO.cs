/// <summary>
/// One row of the hero_skill_upgrade table: the cost and effect of a job's skill level.
/// </summary>
public class SkillVO
{
    public int JobId;
    public int SkillLevel;
    public int Cost;
    public float Effect;
}
