public enum RewardConditionType
{
    TutorialStarted,
    OpenedRewardMenu,
}
