// Stand-in for the poll SDK and its server: how the thank-you and reward message is shown.
public enum PJRewardThankyouMessageStyle
{
    PJRewardThankyouMessageStyleInline,
    PJRewardThankyouMessageStylePopup
}
