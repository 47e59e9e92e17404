/*
 * Test command and event whose Blocking flag lets listeners sort blocking dispatches from async
 * ones.
 */
using MessageSystem;

public class TestCommand : BaseCommand
{
	public bool Blocking;
	public TestCommand(bool block) : base(null)
	{
		Blocking = block;
	}
}

public class TestEvent : BaseEvent
{
    public bool Blocking;
    public TestEvent(bool block) : base(null)
    {
        Blocking = block;
    }
}
