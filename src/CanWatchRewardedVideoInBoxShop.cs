/// <summary>
/// Parameterless handler signature, so subscribers receive no data when it is raised.
/// </summary>
public delegate void CanWatchRewardedVideoInBoxShop();
