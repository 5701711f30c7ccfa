/*
 * Thin wrappers around Unity's console logging for asserts, errors, warnings and prints. Nearly
 * every method carries Conditional("DEBUG"), so the compiler drops calls to it, and the evaluation
 * of their arguments, wherever DEBUG is not defined. Error(bool) has no such attribute and can log
 * in any build. The overloads that take a condition log only when it is false, and the format
 * overloads build the message with String.Format.
 */
using UnityEngine;
using System.Diagnostics;

namespace Alvanix.rLib
{
	public class rDebug
	{
		[Conditional("DEBUG")]
		public static void Assert(bool condition)
		{
			if (!condition)
			{
				UnityEngine.Debug.LogError("!!!!!Assert!!!!!");
			}
			return;
		}

		/// <summary>
		/// Logs unconditionally: there is no condition to test, so reaching the call is itself the
		/// report.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Assert(string format, params object[] args)
		{
			UnityEngine.Debug.LogError(System.String.Format(format, args));
			return;
		}

		[Conditional("DEBUG")]
		public static void Assert(bool condition, string format, params object[] args)
		{
			if (!condition)
			{
				UnityEngine.Debug.LogError(System.String.Format(format, args));
			}
			return;
		}

		/// <summary>
		/// Without the Conditional attribute this check is compiled into every build, and a false
		/// condition always reaches LogError.
		/// </summary>
		public static void Error(bool condition)
		{
			if (!condition)
			{
				UnityEngine.Debug.LogError("!!!!!Warning!!!!!");
			}
		}

		[Conditional("DEBUG")]
		public static void Error(string format, params object[] args)
		{
			return;
		}

		[Conditional("DEBUG")]
		public static void Error(bool condition, string format, params object[] args)
		{
			if (!condition)
			{
				// String.Format throws on a null format, so a null format goes straight to the log
				// unformatted instead.
				if (format != null)
				{
					UnityEngine.Debug.LogError(System.String.Format(format, args));
				} else
				{
					UnityEngine.Debug.LogError(format);
				}
			}
			return;
		}

		[Conditional("DEBUG")]
		public static void Warning(bool condition)
		{
			if (!condition)
			{
				UnityEngine.Debug.LogWarning("!!!!!Warning!!!!!");
			}
			return;
		}

		/// <param name='condition'>
		/// Condition.
		/// </param>
		/// <param name='format'>
		/// Format.
		/// </param>
		/// <param name='args'>
		/// Arguments.
		/// </param>
		[Conditional("DEBUG")]
		public static void Warning(bool condition, string format, params object[] args)
		{
			if (!condition)
			{
				if (format != null)
				{
					UnityEngine.Debug.LogWarning(System.String.Format(format, args));
				} else
				{
					UnityEngine.Debug.LogWarning(format);
				}
			}
			return;
		}

		/// <param name='format'>
		/// Format.
		/// </param>
		/// <param name='args'>
		/// Arguments.
		/// </param>
		[Conditional("DEBUG")]
		public static void Print(string format, params object[] args)
		{
			if (format != null)
			{
				UnityEngine.Debug.Log(System.String.Format(format, args));
			} else
			{
				UnityEngine.Debug.Log(format);
			}
			return;
		}

		[Conditional("DEBUG")]
		public static void Print(object obj)
		{
			UnityEngine.Debug.Log(obj);
			return;
		}

		[Conditional("DEBUG")]
		public static void Print()
		{
			// Writes to System.Console rather than the Unity log, as do PrintNoLine and Flush
			// below.
			System.Console.WriteLine("");
			return;
		}

		[Conditional("DEBUG")]
		public static void PrintNoLine(string format, params object[] args)
		{
			System.Console.Write(format, args);
			return;
		}

		[Conditional("DEBUG")]
		public static void PrintNoLine(object obj)
		{
			System.Console.Write(obj);
			return;
		}

		[Conditional("DEBUG")]
		public static void Break()
		{
			// Pauses the Unity editor so the scene can be inspected at this point.
			UnityEngine.Debug.Break();
			return;
		}

		[Conditional("DEBUG")]
		public static void Flush()
		{
			System.Console.Out.Flush();
			return;
		}

		[Conditional("DEBUG")]
		public static void Dump()
		{
		}
	}
}
