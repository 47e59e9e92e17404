// Part of the WildTangent stand-in: finds the repo's config/ folder, which plays the config server
// (CASINO_CONFIG if set, else the nearest folder above holding config/ and Casino.slnx).
using System;
using System.IO;

namespace WildTangent
{
	public static class ConfigFolder
	{
		// null when no config folder is found
		public static string Find()
		{
			string set = Environment.GetEnvironmentVariable("CASINO_CONFIG");
			if (!string.IsNullOrEmpty(set))
			{
				return Directory.Exists(set) ? Path.GetFullPath(set) : null;
			}
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string config = Path.Combine(dir.FullName, "config");
					if (Directory.Exists(config) && File.Exists(Path.Combine(dir.FullName, "Casino.slnx")))
					{
						return config;
					}
				}
			}
			return null;
		}
	}
}
