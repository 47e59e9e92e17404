using System.Collections.Generic;

/// <summary>
/// The flipper at the top of the big spin wheel, told of each frame's turn so it can react to the
/// pegs of the wedges it is attached to.
/// </summary>
public interface IWheelFlipperMediator
{
	void SetSpinInProgress(bool value);
	void CheckCollision(float curRotation, float motionThisFrame);
	void AttatchToWedges(List<SpinWheelWedgeMediator> wedges);
}
