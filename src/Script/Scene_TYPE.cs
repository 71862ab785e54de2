/// <summary>
/// 场景类型：太空大战、捕鱼
/// </summary>
public enum Scene_TYPE
{
    /// <summary>
    /// space runs three kill-goal levels; fish runs one level with a time limit.
    /// </summary>
    space,
    fish
}
