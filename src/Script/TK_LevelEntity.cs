/*
 * Per-level settings: the NPC cap and the kill count that ends the level.
 */
using UnityEngine;

public class TK_LevelEntity
{
    public int MaxNPCCount;
    public int GoalKillCount;
}
