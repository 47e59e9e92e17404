using System;

/// <summary>
/// A long value kept locally and on the server (BalanceDataStore).
/// </summary>
public interface IDataStore
{
	event Action<long> OnDataModified;

	void AddValue(uint amount);
	void SubtractValue(uint amount);
	void SetValue(long amount);
	long GetValue();
	void ForceSave();
	void ForceLoad();
	void SetSaveDeltaLocally(bool doSave, string saveKey);
	void LoadLocalSave();
	bool UpdatedFromServer();
	void ExitApp();
}
