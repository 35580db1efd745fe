/*
 * Keeps one progress record per upload id in a table shared by the whole process under one lock:
 * ReadBody writes it through SetProgress, other readers fetch it by id, and ids come from a single
 * counter.
 */
using System.Collections.Generic;
using RalraRa;
using RalraRa.Net;

internal partial class Module
{
	// The progress records of all uploads in the process, by id; FileUpProgress reads them.
	static readonly Dictionary<int, ProgressRecord> s_progress = new Dictionary<int, ProgressRecord>();
	static int s_lastProgressID;

	static void SetProgress(int id, long total, long done, bool completed)
	{
		// Id 0 means the upload is not tracked.
		if (id == 0)
			return;
		lock (s_progress)
			s_progress[id] = new ProgressRecord { Total = total, Transferred = done, Completed = completed };
	}

	public static ProgressRecord GetProgress(int id)
	{
		ProgressRecord r;
		lock (s_progress)
			s_progress.TryGetValue(id, out r);
		return r;
	}

	// An id that no record uses.
	public static int NextProgressID()
	{
		lock (s_progress)
		{
			// Skips 0, which SetProgress ignores, and ids still in the table.
			do
				s_lastProgressID++;
			while (s_lastProgressID == 0 || s_progress.ContainsKey(s_lastProgressID));
			return s_lastProgressID;
		}
	}

	public static unsafe int NextProgressID(FileUpShim* h) => NextProgressID();

	public static unsafe void ResetProgressID(FileUpShim* h, int id)
	{
		lock (s_progress)
			s_progress.Remove(id);
	}

	public static unsafe void ResetAllProgressID(FileUpShim* h)
	{
		lock (s_progress)
			s_progress.Clear();
	}
}
