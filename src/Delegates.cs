/// <summary>
/// Shared callback signatures for plain notices, balance changes, nullable balance results and
/// friend-invite rewards.
/// </summary>
public delegate void Callback();

public delegate void OnBalanceChange(int balance);

public delegate void OnBalanceReceived(long? balance);

public delegate void OnBalanceUpdate(bool success, long? amount, string error);

public delegate void InviteRewardCompleteCallback(FriendInviteReward reward);
