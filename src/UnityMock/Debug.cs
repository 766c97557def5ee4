/*
 * Wraps the UnityEngine.Debug drawing, logging and break calls behind Conditional attributes, so a
 * call is compiled in only when the calling code defines at least one of the listed symbols. The
 * symbols form levels: DEBUG_LEVEL_LOG keeps every call, DEBUG_LEVEL_WARN keeps warnings, errors
 * and breaks, DEBUG_LEVEL_ERROR keeps errors and breaks, and UNITY_EDITOR or DEVELOPMENT_BUILD
 * keep all of them. When a call is removed, its argument expressions are not evaluated either, so
 * side effects written inside a log message vanish in builds without these symbols.
 */
using System;
using UnityEngine;

namespace UnityMock
{
	/// <summary>
	/// Code inside namespace UnityMock resolves a bare Debug to this class rather than
	/// UnityEngine.Debug, which is why each body names UnityEngine.Debug in full instead of calling
	/// itself.
	/// </summary>
	public static class Debug
	{
		/// <summary>
		/// Conditional methods must return void, and the attributes test the symbols defined where
		/// the call is written, not in this file.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
			UnityEngine.Debug.DrawLine (start, end, color, duration);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
			UnityEngine.Debug.DrawLine (start, end, color);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void DrawLine(Vector3 start, Vector3 end)
		{
			UnityEngine.Debug.DrawLine (start, end);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
			UnityEngine.Debug.DrawRay (start, dir, color);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void DrawRay(Vector3 start, Vector3 dir)
		{
			UnityEngine.Debug.DrawRay (start, dir);
		}
		/// <summary>
		/// Attribute order does not matter; this overload keeps the same three symbols as the other
		/// draw calls.
		/// </summary>
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
			UnityEngine.Debug.DrawRay (start, dir, color, duration);
		}
		/// <summary>
		/// Unlike Log and the draw calls, breaks stay in at the warning and error levels.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_LEVEL_ERROR")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_WARN")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void Break()
		{
			UnityEngine.Debug.Break ();
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_ERROR")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_WARN")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void DebugBreak()
		{
			UnityEngine.Debug.DebugBreak ();
		}
		/// <summary>
		/// Log and the draw helpers stay in only at DEBUG_LEVEL_LOG, in the editor or in
		/// development builds.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void Log(object message)
		{
			UnityEngine.Debug.Log (message);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void Log(object message, UnityEngine.Object context)
		{
			UnityEngine.Debug.Log (message, context);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_WARN")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_ERROR")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void LogError(object message)
		{
			UnityEngine.Debug.LogError (message);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_WARN")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_ERROR")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void LogError(object message, UnityEngine.Object context)
		{
			UnityEngine.Debug.LogError (message, context);
		}
		/// <summary>
		/// LogWarning drops out when only DEBUG_LEVEL_ERROR is defined, a level that still keeps
		/// LogError.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_WARN")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning (message);
		}
		[System.Diagnostics.Conditional("DEBUG_LEVEL_LOG")]
		[System.Diagnostics.Conditional("DEBUG_LEVEL_WARN")]
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		public static void LogWarning(object message, UnityEngine.Object context)
		{
			UnityEngine.Debug.LogWarning (message, context);
		}
		/// <summary>
		/// Not conditional; reports what UnityEngine.Debug.isDebugBuild reports.
		/// </summary>
		public static bool isDebugBuild 
		{ 
			get 
			{ 
				return UnityEngine.Debug.isDebugBuild; 
			} 
		}
	}
}
