/// <summary>
/// Tutorial identifiers grouped by their Map_, Game_ and Shop_ prefixes. Apart from
/// Game_NewItemPrefix, each value equals its member name, so a key found in saved data or logs
/// leads straight to its constant.
/// </summary>
public static class Tutorials
{
    /// <summary>
    /// The map tutorial keys are listed first; none of them take arguments or suffixes.
    /// </summary>
    public const string Map_Beginning = "Map_Beginning";
    public const string Map_Boosters = "Map_Boosters";
    public const string Map_LostLife = "Map_LostLife";
    public const string Map_NoLives = "Map_NoLives";
    public const string Map_UpgradeItems = "Map_UpgradeItems";
    public const string Map_LevelTargets = "Map_LevelTargets";
    public const string Map_ShopPasses = "Map_ShopPasses";

    /// <summary>
    /// The only partial key. It ends in an underscore, so appending text forms a full key:
    /// appending Hat gives Game_NewItem_Hat.
    /// </summary>
    public const string Game_NewItemPrefix = "Game_NewItem_";
    /// <summary>
    /// The production keys share the Game_Production prefix and end in a different suffix each.
    /// </summary>
    public const string Game_ProductionBeginning = "Game_ProductionBeginning";
    public const string Game_ProductionShoes = "Game_ProductionShoes";
    public const string Game_ProductionBracelets = "Game_ProductionBracelets";
    public const string Game_ProductionDressStyle = "Game_ProductionDressStyle";
    public const string Game_ProductionDressAccessory = "Game_ProductionDressAccessory";
    public const string Game_ProductionMakeup = "Game_ProductionMakeup";
    public const string Game_ProductionSelect = "Game_ProductionSelect";
    public const string Game_ProductionDraft = "Game_ProductionDraft";
    public const string Game_ProductionSecondDress = "Game_ProductionSecondDress";
    public const string Game_BoostersGameOver = "Game_BoostersGameOver";
    public const string Game_RefillItems = "Game_RefillItems";
    public const string Game_DressDummyFull = "Game_DressDummyFull";
    public const string Game_MakeupBroken = "Game_MakeupBroken";
    public const string Game_SteamerBroken = "Game_SteamerBroken";
    public const string Game_DropItem = "Game_DropItem";
    public const string Game_BonusLikes = "Game_BonusLikes";
    /// <summary>
    /// The _Extra suffix keeps these two keys distinct from the similarly named
    /// Game_LoseCondition_OrderFailed below.
    /// </summary>
    public const string Game_ConditionFailed_OrderFailed_Extra = "Game_ConditionFailed_OrderFailed_Extra";
    public const string Game_ConditionFailed_ProductDropped_Extra = "Game_ConditionFailed_ProductDropped_Extra";
    /// <summary>
    /// The four target keys share the Game_Target prefix.
    /// </summary>
    public const string Game_TargetCharacters = "Game_TargetCharacters";
    public const string Game_TargetOrderUsed = "Game_TargetOrderUsed";
    public const string Game_TargetLikes = "Game_TargetLikes";
    public const string Game_TargetStars = "Game_TargetStars";
    public const string Game_LoseCondition_OrderFailed = "Game_LoseCondition_OrderFailed";

    public const string Shop_UpgradeItems = "Shop_UpgradeItems";
}
