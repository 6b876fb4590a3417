using System;
using UnityEngine;

/// <summary>
/// 敵人狀態
/// </summary>
public enum States
{
    /// <summary>
    /// Spawning is first, so a default-initialized States field reads as Spawning.
    /// </summary>
    Spawning,
    Idle,
    Chasing,
    Attacking,
    Stunned,
    Charging,
    Fleeing,
    Dead
}

/// <summary>
/// 傷害類型
/// </summary>
public enum DamageType
{
    Physical,
    Earth,
    Water,
    Fire
}

/// <summary>
/// 角色代號
/// ⚠️ 注意：枚舉順序必須固定
/// </summary>
public enum Warrior
{
    /// <summary>
    /// Values are implicit, running 0 to 11 in declaration order, so inserting, removing or
    /// reordering members shifts every later number that is stored or compared as an int.
    /// </summary>
    Karate,      // 0 - 未來道館：足球錘子
    Ninja,       // 1 - 未來道館：直立小恐龍
    Brute,       // 2 - 未來道館：綠色恐龍
    Sorceress,   // 3 - 魔法牆：火法
    Knight,      // 4 - 魔法牆：飄浮小法師
    Mage,        // 5 - 魔法牆：火人法師
    Archer,      // 6 - 遠古花瓶：弓箭
    TwoHanded,   // 7 - 遠古花瓶：大劍牛
    Swordsman,   // 8 - 遠古花瓶：劍女
    Spearman,    // 9 - 遠古花瓶：槍手
    Hammer,      // 10 - 遠古花瓶：魔法鎚
    Crossbow     // 11 - 遠古花瓶：十字弩
}

/// <summary>
/// 傷害介面
/// </summary>
public interface IDamageable
{
    /// <summary>
    /// Returns a float, unlike the void AnyDamage; callers that omit the type get Physical.
    /// </summary>
    float ApplyDamage(float Damage, GameObject Source, DamageType DType = DamageType.Physical);
    void AnyDamage(float Damage, GameObject Source, DamageType Type);
    void Kill();
}

/// <summary>
/// 互動介面
/// </summary>
public interface IUsable
{
    void Use(GameObject Source, int UseIndex);
    bool IsUsed();
}

/// <summary>
/// 道具類型
/// </summary>
internal enum Powerup
{
    /// <summary>
    /// Explicit ids; a changed or added value here must be matched by the same number on the effect
    /// side.
    /// </summary>
    Health = 0,
    Shield = 1,
    Speed = 2
}

/// <summary>
/// 難度
/// </summary>
public enum Difficulty
{
    Easy,
    Normal,
    Hard
}
