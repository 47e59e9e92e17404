using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Casino.Tests
{
	/// <summary>
	/// Each test starts from a reset world and an empty data folder.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataFolder;

		protected GameTest()
		{
			DataFolder = Path.Combine(Path.GetTempPath(), "casino-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("CASINO_DATA", DataFolder);
			Engine.Reset();
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			try { Directory.Delete(DataFolder, true); } catch (IOException) { }
		}
	}
}
