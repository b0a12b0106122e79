/// <summary>
/// Kind of match a reward was earned in. Sent to the backend as its int value ("matchType" of
/// CC_CollectLuckyBox): SinglePlayer 0, MultiPlayer 1.
/// </summary>
public enum MatchType
{
    SinglePlayer = 0,
    MultiPlayer = 1
}
