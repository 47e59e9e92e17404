using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Casino.Tests
{
	/// <summary>
	/// Each test starts from a reset world, the game's static state as at start-up and an empty data
	/// folder, as a new start of the program would.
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
			ResetStatics(typeof(SceneList).Assembly);
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			try { Directory.Delete(DataFolder, true); } catch (IOException) { }
		}

		/// <summary>
		/// Sets the static fields of the game's classes back to their start-up values: clears them,
		/// then runs each class's static initialiser again.
		/// </summary>
		internal static void ResetStatics(Assembly game)
		{
			foreach (Type type in game.GetTypes())
			{
				if (type.ContainsGenericParameters)
				{
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						field.SetValue(null, null);
					}
				}
				if (type.TypeInitializer != null)
				{
					// ConstructorInfo.Invoke does not run an initializer that has already run: call it
					DynamicMethod rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, typeof(GameTest).Module, true);
					ILGenerator il = rerun.GetILGenerator();
					il.Emit(OpCodes.Call, type.TypeInitializer);
					il.Emit(OpCodes.Ret);
					((Action)rerun.CreateDelegate(typeof(Action)))();
				}
			}
		}
	}
}
