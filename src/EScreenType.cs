public enum EScreenType
{
    CompleteLevelScreen,
    FailLevelScreen,
    PlayerSkinsScreen
}
