/*
 * Enums for maps, levels, rewards, boosters, characters and gold. LevelStates is the only bit-flag
 * set; the others are plain sequential values starting at 0.
 */
using System;
using Data;

namespace Types
{
    public enum OrderLevelType
    {
        None,
        Low,
        Medium,
        High
    }

    /// <summary>
    /// Each state is a distinct power of two, so states combine with |; for example New | Available
    /// is 1 + 2 = 3, and HasFlag(Available) is true for it. HasFlag(None) returns true for any
    /// value, so test for None with ==.
    /// </summary>
    [Flags]
    public enum LevelStates
    {
        None = 0,
        New = 1 << 0,
        Available = 1 << 1,
        Completed = 1 << 2,
        Locked = 1 << 3,
    }

    public enum LevelTargetType
    {
        Likes,
        Characters,
        Stars,
        OrderUsed,
    }

    public enum LevelConditionType
    {
        Characters,
        Time,
        OrderUsed,
    }
    
    public enum LevelLoseConditionType
    {
        OrderFailed,
        ProductDropped,
    }

    public enum RewardTypes
    {
        Booster,
        Gold,
        Production,
        Energy,
        Pass,
    }

    public enum ProductionTypes
    {
        None,
        Simple,
        Select,
        SharedSelect,
        Draft
    }

    /// <summary>
    /// BoosterOfferTypes and BoosterScreenId each have three members numbered 0 to 2, but they are
    /// separate types.
    /// </summary>
    public enum BoosterOfferTypes
    {
        BeforeLevel,
        OnLevel,
        OnFail,
    }

    public enum BoosterScreenId
    {
        StartLevel,
        Pause,
        GameOver,
    }

    public enum CharacterEquipMode
    {
        None,
        Side,
        Front,
    }

    public enum CharacterInteractState
    {
        None,
        Makeup,
    }

    public enum CharacterState
    {
        Idle,
        MoveToTarget,
        DelayOrder,
        WaitOrder,
        CompleteOrder,
        CompleteFeedback,
        MoveToGoal,
        Complete,
    }

    public enum Emotion
    {
        Happy,
        Good,
        Bad,
        Angry,
    }

    /// <summary>
    /// The reason argument taken by ICommonDataProvider.GoldAccrual.
    /// </summary>
    public enum GoldAccrualType
    {
        Purchase,
        Reward,
        Tutorial
    }
}
