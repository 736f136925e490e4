/// <summary>
/// Boat-stage constants.
/// </summary>
public static class HeroBoatConstant
{
    public static class boatState
    {
        /// <summary>
        /// Same value as BoatStageVO.BoatStatus.Reach, reached through
        /// HeroBoatConstant.boatState.reach.
        /// </summary>
        public const BoatStageVO.BoatStatus reach = BoatStageVO.BoatStatus.Reach;
    }
}
