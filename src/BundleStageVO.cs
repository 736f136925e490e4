using System.Collections.Generic;

/// <summary>
/// One row of the bundle_stage table: the bundles a stage needs, by use.
/// </summary>
public class BundleStageVO
{
    public int StageId;
    public int[] BundleBattle;
    public int[] BundleBattleBoss;
    public int[] BundleIntro;
    public int[] BundleMonster;
    public int[] BundleAnimation;

    /// <summary>The five lists joined in that order; an id in two lists appears twice.</summary>
    public int[] AllBundles
    {
        get
        {
            List<int> all = new List<int>();
            int[][] lists = { BundleBattle, BundleBattleBoss, BundleIntro, BundleMonster, BundleAnimation };
            for (int i = 0; i < lists.Length; i++)
            {
                if (lists[i] != null)
                {
                    all.AddRange(lists[i]);
                }
            }
            return all.ToArray();
        }
    }
}
