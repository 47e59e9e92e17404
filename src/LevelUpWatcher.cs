/*
 * Decides when a level-up sequence may begin. While no level-up is waiting, it asks ExpManager
 * each frame to check for one. A LevelUpEvent sets a waiting flag. After that it polls the
 * registered blockers every frame and, once none objects, dispatches BeginLevelUpSequence for the
 * current level. Nothing runs while the loading or preloading scene is active.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LevelUpWatcher : GenericSingletonMonoBehaviour<LevelUpWatcher>
{
	private bool m_bWaitingToStartLevelUpSequence;

	/// <summary>
	/// Blockers registered through the static methods. The list is a plain List, so registering the
	/// same blocker twice adds it twice, and each Remove call takes out only one entry.
	/// </summary>
	private List<BaseLevelUpBlocker> m_lBlockers;

	private List<BaseLevelUpBlocker> Blockers
	{
		get
		{
			if (m_lBlockers == null)
			{
				m_lBlockers = new List<BaseLevelUpBlocker>();
			}
			return m_lBlockers;
		}
	}

	private void OnEnable()
	{
		MessageSystem.GameEventBus.RegisterEventListener(typeof(MessageSystem.LevelUpEvent), OnLevelUp, 100);
	}

	private void OnDisable()
	{
		MessageSystem.GameEventBus.RemoveEventListener(typeof(MessageSystem.LevelUpEvent), OnLevelUp);
	}

	public static void RegisterLevelUpBlocker(BaseLevelUpBlocker blocker)
	{
		Instance.Blockers.Add(blocker);
	}

	public static void RemoveLevelUpBlocker(BaseLevelUpBlocker blocker)
	{
		Instance.Blockers.Remove(blocker);
	}

	private void Update()
	{
		if (SceneManager.GetActiveScene().name == LoadingScene.SCENE_NAME || SceneManager.GetActiveScene().name == PreloadingScene.SCENE_NAME)
		{
			return;
		}
		if (m_bWaitingToStartLevelUpSequence)
		{
			if (ReadyForLevelUpSequence())
			{
				// The level is read when the sequence starts, not when the event arrived, and the
				// flag is cleared so the sequence is dispatched once per event.
				MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new MessageSystem.BeginLevelUpSequence(ExpManager.Level), 10000);
				m_bWaitingToStartLevelUpSequence = false;
			}
		}
		else
		{
			ExpManager.CheckForLevelUp();
		}
	}

	/// <summary>
	/// Returns true when the list is empty. Otherwise it returns false as soon as any blocker
	/// refuses.
	/// </summary>
	public static bool ReadyForLevelUpSequence()
	{
		foreach (BaseLevelUpBlocker blocker in Instance.Blockers)
		{
			if (!blocker.CanDisplayLevelUp())
			{
				return false;
			}
		}
		return true;
	}

	private void OnLevelUp(MessageSystem.BaseMessage m)
	{
		m_bWaitingToStartLevelUpSequence = true;
		if (m.Callback != null)
		{
			m.Callback(null);
		}
	}
}
