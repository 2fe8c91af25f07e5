/*
 * Appends timestamped lines to one log file and creates the file's folder when the Log is built.
 * Info and Error differ only in the level word, and a lock on the instance serialises the writes.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace AnalyzerMobile.Web.Configuration
{
	public enum LogTarget
	{
		Module
	}

	/// <summary>
	/// Appends one line a message to its file.
	/// </summary>
	public class Log
	{
		private readonly string _filename;
		private readonly LogTarget _target;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Log(string filename, LogTarget target)
		{
			_filename = filename;
			_target = target;
			// The folder is created up front because AppendAllText creates a missing file but not
			// a missing folder.
			Directory.CreateDirectory(Path.GetDirectoryName(filename));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Info(string message)
		{
			Write("INFO", message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Error(string message)
		{
			Write("ERROR", message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsLoggerRegistered(LogTarget target)
		{
			// True only for the target given at construction.
			return target == _target;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Write(string level, string message)
		{
			// Appends from concurrent requests sharing this Log run one at a time, so two writers
			// never open the file together.
			lock (this)
			{
				// Each line holds the local time, the level and the message, ended by the
				// platform's newline.
				File.AppendAllText(_filename, String.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
			}
		}
	}
}
