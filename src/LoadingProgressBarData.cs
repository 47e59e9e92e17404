/// <summary>
/// Static loading-progress store. Both setters only raise their value and cap it at 1, so progress
/// never moves backward. GetProgress returns scene progress alone while LoadingSpin is true, and
/// otherwise the average of the two. For example, scene progress 1 and bundle progress 0.4 give
/// 0.7.
/// </summary>
public class LoadingProgressBarData
{
	private static bool _bLoadingSpin = true;

	private static float _fLoadingSceneProgress;

	private static float _fLobbyBundleProgress;

	public static bool LoadingSpin
	{
		get
		{
			return _bLoadingSpin;
		}
		set
		{
			_bLoadingSpin = value;
		}
	}

	public static float GetProgress()
	{
		if (LoadingSpin)
		{
			return _fLoadingSceneProgress;
		}
		return (_fLoadingSceneProgress + _fLobbyBundleProgress) / 2f;
	}

	public static float LoadingSceneProgress
	{
		get
		{
			return _fLoadingSceneProgress;
		}
		set
		{
			if (value > _fLoadingSceneProgress)
			{
				_fLoadingSceneProgress = value;
			}
			if (_fLoadingSceneProgress > 1f)
			{
				_fLoadingSceneProgress = 1f;
			}
		}
	}

	public static float LobbyBundleProgress
	{
		get
		{
			return _fLobbyBundleProgress;
		}
		set
		{
			if (value > _fLobbyBundleProgress)
			{
				_fLobbyBundleProgress = value;
			}
			if (_fLobbyBundleProgress > 1f)
			{
				_fLobbyBundleProgress = 1f;
			}
		}
	}
}
