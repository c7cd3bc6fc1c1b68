// RecvUserDataContent.limitHeroStatus.
public enum BuyHeroActivitiesStatus
{
    Close = -1,
    Expired = 0,
    Open = 1,
    /// <summary>
    /// No member has the value 2, so a cast from 2 gives an unnamed value.
    /// </summary>
    Bought = 3,
}
