using System;
using System.Threading.Tasks;

namespace BelsaFen
{
	/// <summary>
	/// Runs the app's background network work: the upload of saved registrations.
	/// </summary>
	public class DataManager
	{
		public static DataManager SharedInstance { get; } = new DataManager();

		readonly object runLock = new object();
		Task currentRun;

		/// <summary>
		/// Starts the upload unless one is still running, in which case that run is returned.
		/// Nothing it throws reaches the caller.
		/// </summary>
		public Task ExcuteNetworkTasks()
		{
			lock (runLock)
			{
				if (currentRun == null || currentRun.IsCompleted)
				{
					currentRun = Run();
				}
				return currentRun;
			}
		}

		async Task Run()
		{
			try
			{
				await MFDManager.SharedInstance.UploadDirtyRegistrations();
			}
			catch (Exception e)
			{
				Console.WriteLine("Network tasks failed: " + e.Message);
			}
		}
	}
}
