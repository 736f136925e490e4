/*
 * Subclass of APIVO holding one public integer field, RankId, with no behavior.
 */
using System;

public class APIStageNewVO : APIVO
{
    public Int32 RankId;
}
