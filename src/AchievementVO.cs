/*
 * Plain data record for one achievement: ids, type, unlock link, parameter, value, display text
 * and flags.
 */
using System;

public class AchievementVO
{
    public int Id;
    public string Name;
    public string Type;
    public int UnlockAId;
    public int Param;
    public int Value;
    //-- 成就相关信息
    public string AchievementName;
    public string AchievementDescription;
    public string Title;
    public int IsOpen;
    public int Icon;
}
