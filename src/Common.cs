/*
 * Static logging and assertion helpers that wrap UnityEngine.Debug and exist only in builds that
 * define DEBUG or ASSERT.
 */
using UnityEngine;
using System.Diagnostics;

public class Common
{
	/// <summary>
	/// Because of [Conditional], calls to the DEBUG methods, including evaluation of their
	/// arguments, are dropped wherever the DEBUG symbol is not defined.
	/// </summary>
	[Conditional ("DEBUG")]
	public static void Log (object message)
	{
		UnityEngine.Debug.Log (message);
	}

	[Conditional ("DEBUG")]
	public static void Log (string format, params object[] args)
	{
		UnityEngine.Debug.Log (string.Format (format, args));
	}

	[Conditional ("DEBUG")]
	public static void LogWarning (object message, Object context)
	{
		UnityEngine.Debug.LogWarning (message, context);
	}

	[Conditional ("DEBUG")]
	public static void LogWarning (Object context, string format, params object[] args)
	{
		UnityEngine.Debug.LogWarning (string.Format (format, args), context);
	}

	/// <summary>
	/// The Warning overloads log only when condition is false, so condition states what is
	/// expected.
	/// </summary>
	[Conditional ("DEBUG")]
	public static void Warning (bool condition, object message)
	{
		if (!condition)
			UnityEngine.Debug.LogWarning (message);
	}

	[Conditional ("DEBUG")]
	public static void Warning (bool condition, object message, Object context)
	{
		if (!condition)
			UnityEngine.Debug.LogWarning (message, context);
	}

	[Conditional ("DEBUG")]
	public static void Warning (bool condition, Object context, string format, params object[] args)
	{
		if (!condition)
			UnityEngine.Debug.LogWarning (string.Format (format, args), context);
	}

	/// <summary>
	/// A failed Assert throws UnityException instead of logging. With ASSERT undefined the whole
	/// check disappears, so the condition must not have side effects the game depends on.
	/// </summary>
	[Conditional ("ASSERT")]
	public static void Assert (bool condition)
	{
		if (!condition)
			throw new UnityException ();
	}

	[Conditional ("ASSERT")]
	public static void Assert (bool condition, string message)
	{
		if (!condition)
			throw new UnityException (message);
	}

	[Conditional ("ASSERT")]
	public static void Assert (bool condition, string format, params object[] args)
	{
		if (!condition)
			throw new UnityException (string.Format (format, args));
	}
}
