/*
 * Exercises the message buses from a scene object: when Active, it registers listeners at Start,
 * and on the first Update with StartTest set it sends one blocking and one async instance each of
 * a test command and a test event. Listeners count arrivals by each message's Blocking flag, so
 * the dispatched and received counters can be compared on a text mesh and in the log every frame.
 */
using System; 
using UnityEngine;
using UnityEngine.SceneManagement;

public class MessageSystemTesting : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh Text;

	[SerializeField]
	private bool Active;

	[SerializeField]
	private bool StartTest = true;
	private double AverageFrameLength;
	/// <summary>
	/// Weight of the running average: each frame moves it by 1/1001 of the gap to the new frame
	/// time.
	/// </summary>
	private uint OverFrameCount = 1000;
	private int BlockingTestCommandsDispatched = 0;
	private int BlockingTestCommandsReceived = 0;
	private int AsyncTestCommandsDispatched = 0;
	private int AsyncTestCommandsReceived = 0;
	private int BlockingTestEventsDispatched = 0;
	private int BlockingTestEventsReceived = 0;
	private int AsyncTestEventsDispatched = 0;
	private int AsyncTestEventsReceived = 0;

	void Start()
	{
		// Kept across scene loads so the counters keep running after scene changes.
		DontDestroyOnLoad(gameObject); 
		if (Active)
		{
			MessageSystem.LevelUpCommandBus.RegisterCommandListener(typeof(TestCommand), TestCommandListener, 1);
			MessageSystem.GameEventBus.RegisterEventListener(typeof(TestEvent), TestEventListener, 1);
			MessageSystem.GameEventBus.RegisterEventListener(typeof(MessageSystem.GameEventBusDestroyedEvent), BusDestroyedListener, 0);
		}
	}

	void Update()
	{
		if (Active)
		{
			AverageFrameLength = CalculateRollingFrameAverage(Time.deltaTime, AverageFrameLength, OverFrameCount);

			if (StartTest)
			{
				// Cleared first so the burst of four dispatches happens once; setting StartTest
				// again in the Inspector repeats it.
				StartTest = false;

				MessageSystem.LevelUpCommandBus.DispatchBlockingCommand(new TestCommand(true));
				BlockingTestCommandsDispatched++;


				MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new TestCommand(false), 0);
				AsyncTestCommandsDispatched++;


				MessageSystem.GameEventBus.DispatchBlockingEvent(new TestEvent(true));
				BlockingTestEventsDispatched++;


				MessageSystem.GameEventBus.DispatchAsyncEvent(new TestEvent(false));
				AsyncTestEventsDispatched++;
			}
		}

		UpdateTextDisplay();
	}

	void UpdateTextDisplay()
	{
		if (Text != null)
		{
			String displayString = "MessageSystemTesting:\n";
			displayString += String.Format("AverageFrameLength : {0}\n", AverageFrameLength);
			displayString += String.Format("BlockingTestCommandsDispatched : {0}\n", BlockingTestCommandsDispatched);
			displayString += String.Format("BlockingTestCommandsReceived : {0}\n", BlockingTestCommandsReceived);
			displayString += String.Format("AsyncTestCommandsDispatched : {0}\n", AsyncTestCommandsDispatched);
			displayString += String.Format("AsyncTestCommandsReceived : {0}\n", AsyncTestCommandsReceived);
			displayString += String.Format("BlockingTestEventsDispatched : {0}\n", BlockingTestEventsDispatched);
			displayString += String.Format("BlockingTestEventsReceived : {0}\n", BlockingTestEventsReceived);
			displayString += String.Format("AsyncTestEventsDispatched : {0}\n", AsyncTestEventsDispatched);
			displayString += String.Format("AsyncTestEventsReceived : {0}\n", AsyncTestEventsReceived);
			Text.text = displayString;
			Text.Commit();
			Debug.Log(displayString);
			// The text object is shown only while Active; the display and log still update
			// otherwise.
			Text.gameObject.SetActive(Active);
		}
	}

	double CalculateRollingFrameAverage(double frameTime, double average, uint frameCount)
	{
		// Example: average 0.016, frame 0.033 gives (16 + 0.033) / 1001, about 0.016017; from a
		// starting 0 it climbs slowly.
		double total = average * frameCount;
		total += frameTime;
		return total / (frameCount + 1);
	}

	void TestCommandListener(MessageSystem.BaseMessage c)
	{
		TestCommand realCommand = c as TestCommand;
		// The flag set by the sender, not the dispatch method, decides which counter grows.
		if (realCommand.Blocking)
		{
			BlockingTestCommandsReceived++;
		}
		else
		{
			AsyncTestCommandsReceived++;
		}
	}

    void TestEventListener(MessageSystem.BaseMessage e)
    {
        TestEvent realCommand = e as TestEvent;
        if (realCommand.Blocking)
        {
            BlockingTestEventsReceived++;
        }
        else
        {
            AsyncTestEventsReceived++;
        }
    }

	void BusDestroyedListener(MessageSystem.BaseMessage e)
	{
		Debug.LogFormat("MessageSystemTesting.BusDestroyedListener(): {0}\nStack: {1}", e, Environment.StackTrace);
	}

}
