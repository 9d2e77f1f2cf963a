// Stand-in for the poll SDK and its server: the names of the poll window's controls, which PollSelectScript dispatches on.
public static class PelvenorConstants
{
    public const string POLL_CLOSE_BUTTON = "PollCloseButton";
    public const string POLL_MC_OPTION_PREFIX = "PollMCOption";
    public const string POLL_MC_LABEL_PREFIX = "PollMCLabel";
    public const string POLL_SUBMIT_BUTTON = "PollSubmitButton";
    public const string POLL_OPEN_RESPONSE = "PollOpenResponse";
    public const string POLL_EMPTY_MESSAGE = "Please type your answer";
    public const string POLL_COLLECT_REWARD_BUTTON = "PollCollectRewardButton";
    public const string POLL_IMAGEPOLL_MAIN_TEXTURE = "PollImageMainTexture";
    public const string POLL_IMAGEPOLL_CONFIRM_BUTTON = "PollImageConfirmButton";
    public const string POLL_IMAGEPOLL_TEXTURE = "PollImageTexture";
}
