using UnityEngine;

/// <summary>
/// Moves one friend's picture to the target during the big spin's friend bonus. StartNext tells
/// when the following picture may start; Complete when this one is done.
/// </summary>
public interface IFacebookFriendMotionController
{
	void Initialize();
	void StartMotionToTarget(Vector3 targetAnchor);
	bool StartNext();
	bool Complete();
}
