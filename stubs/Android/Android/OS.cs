// Stands in for Android.OS: the saved-state Bundle and StatFs free space.
using System;
using System.IO;

namespace Android.OS
{
	/// <summary>Saved instance state; the host always starts activities fresh (null).</summary>
	public sealed class Bundle
	{
	}

	/// <summary>
	/// Free space of the file system holding a path (DriveInfo), in 4096-byte blocks. The stand-in
	/// device can be given less room: BELSAFEN_FREE_BYTES caps the free bytes it reports.
	/// </summary>
	public sealed class StatFs
	{
		const long BlockSize = 4096;
		readonly long freeBytes;

		public StatFs(string path)
		{
			freeBytes = new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace;
			if (long.TryParse(Environment.GetEnvironmentVariable("BELSAFEN_FREE_BYTES"), out var cap))
				freeBytes = Math.Min(freeBytes, cap);
		}

		public long BlockSizeLong => BlockSize;

		public long AvailableBlocksLong => freeBytes / BlockSize;
	}
}
