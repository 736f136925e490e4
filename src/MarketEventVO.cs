/*
 * Fields-only class with no behavior; every event value is a public field.
 */
using System;

using UnityEngine;

public class MarketEventVO
{
    public Int32 event_id;
    public String note;
    public String calculate;
    public Single offset;
    public Int32 time_limit;
    public Single recordTime;
}
