/*
 * Static logging helpers that put a tag and " ==> " before each message and print only while
 * isPrintLog is true. There are also formatters that write vectors and quaternions as
 * parenthesised, comma-separated components.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public sealed class LogUtil
{
	#region public method
	public static void Log(string tag, string message)
	{
		if (isPrintLog == true)
		{
			Debug.Log(tag + " ==> " + message);
		}
	}
	
	public static void LogError(string tag, string message)
	{
		if (isPrintLog == true)
		{
			Debug.LogError(tag + " ==> " + message);
		}
	}

	public static void LogWarning(string tag, string message)
	{
		if (isPrintLog == true)
		{
			Debug.LogWarning(tag + " ==> " + message);
		}
	}

	/// <summary>
	/// Logged with its stack trace; no tag is added.
	/// </summary>
	public static void LogException(System.Exception excepton)
	{
		if (isPrintLog == true)
		{
			Debug.LogException(excepton);
		}
	}
	
	/// <summary>
	/// Builds the text without printing it and regardless of isPrintLog; it has no space before the
	/// arrow, unlike Log.
	/// </summary>
	public static string GetLogMessage(string tag, string message)
	{
		return tag + "==> " + message;
	}

	/// <summary>
	/// Components use StringBuilder's float formatting, for example (1.5, 2) gives "(1.5,2)" under
	/// an invariant culture.
	/// </summary>
	public static string GetVector2Text(Vector2 vector2)
	{
		StringBuilder textBuilder = new StringBuilder();
		textBuilder.Append('(');
		textBuilder.Append(vector2.x).Append(',');
		textBuilder.Append(vector2.y);
		textBuilder.Append(')');
		return textBuilder.ToString();
	}

	public static string GetVector3Text(Vector3 vector3)
	{
		StringBuilder textBuilder = new StringBuilder();
		textBuilder.Append('(');
		textBuilder.Append(vector3.x).Append(',');
		textBuilder.Append(vector3.y).Append(',');
		textBuilder.Append(vector3.z);
		textBuilder.Append(')');
		return textBuilder.ToString();
	}

	public static string GetVector4Text(Vector4 vector4)
	{
		StringBuilder textBuilder = new StringBuilder();
		textBuilder.Append('(');
		textBuilder.Append(vector4.x).Append(',');
		textBuilder.Append(vector4.y).Append(',');
		textBuilder.Append(vector4.z).Append(',');
		textBuilder.Append(vector4.w);
		textBuilder.Append(')');
		return textBuilder.ToString();
	}

	public static string GetQuaternionText(Quaternion quaternion)
	{
		StringBuilder textBuilder = new StringBuilder();
		textBuilder.Append('(');
		textBuilder.Append(quaternion.x).Append(',');
		textBuilder.Append(quaternion.y).Append(',');
		textBuilder.Append(quaternion.z).Append(',');
		textBuilder.Append(quaternion.w);
		textBuilder.Append(')');
		return textBuilder.ToString();
	}
	#endregion public method

	#region public static field
	/// <summary>
	/// Setting this false silences Log, LogError, LogWarning and LogException; the text helpers are
	/// unaffected.
	/// </summary>
	public static bool isPrintLog = true;
	#endregion 
}
