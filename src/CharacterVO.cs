/// <summary>
/// One row of the character table: a hero (Type "hero") or a follower (Type "follower").
/// </summary>
public class CharacterVO
{
    public int Id;
    public string Type;
    public string Name;
    public string SkillName;
    public int AreaId;

    /// <summary>
    /// The job row that names this character, as hero or as follower; null when none does.
    /// </summary>
    public JobVO JobVO
    {
        get
        {
            JobVO vo = GameConfig.GetJobByHero(Id);
            if (vo == null)
            {
                vo = GameConfig.GetJobByFollower(Id);
            }
            return vo;
        }
    }

    /// <summary>The job number (JobVO.Id), 0 when no job names this character.</summary>
    public int Job
    {
        get
        {
            JobVO vo = JobVO;
            return vo != null ? vo.Id : 0;
        }
    }
}
