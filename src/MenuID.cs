/// <summary>
/// The menu windows, so a window can return to the one that opened it.
/// </summary>
public enum MenuID
{
    MainScreen,
    StartScreen,
    Leaderboards,
    Challenges,
    IAPStore,
    Pets
}
