using UnityEngine;

/// <summary>
/// 解锁条件
/// </summary>
public enum UnlockCondition
{
    /// <summary>
    /// Free is 0, the default value; inserting members shifts later values.
    /// </summary>
    Free,
    //连续登录
    ConsecutiveLoginDay,
    //击杀所有boss
    KillKing,
    //生存时间
    SurvivalTime,
    //覆盖地图
    CoverMap,
    //击杀总数
    KillNum,
    //复活总次数
    ReviveNum,
    //涂地图，不被杀
    CoverMapZeroKill
}
