/*
 * Collects reports of Unity log messages while the component is enabled. Handler receives each log
 * message and keeps only asserts, errors and exceptions. Each kept message is formatted with its
 * stack trace and added to a static list. Awake starts a coroutine that loops and waits
 * YJEngineConfig.LOG_REPORT_INTERVAL seconds each pass.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


public class YJLogManager : YJManager {

	#region Fields
	/// <summary>
	/// Static, so queued reports are shared by every instance.
	/// </summary>
	private static List<string> waitReportLogs = new List<string>();

	#endregion

	#region Instance

	public static YJLogManager Instance { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		StartCoroutine (ReportLog ());

	}

	private IEnumerator ReportLog()
	{
		while (true) {
			yield return new WaitForSeconds (YJEngineConfig.LOG_REPORT_INTERVAL);
		}
	}

	#endregion
	#region Unity Life Circle Methods

	void OnEnable()
	{
		Application.logMessageReceived += Handler;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= Handler;
	}

	void Handler(string message, string stackTrace, LogType type)
	{
		try
		{
			// Warnings and plain logs are not queued.
			if (type == LogType.Assert || type == LogType.Error || type == LogType.Exception)
			{
				EnqueueReport(message, stackTrace);
			}
		}
		catch (Exception)
		{
            //ignored
		}
	}

	private void EnqueueReport(string message, string stackTrace)
	{
        string details = string.Format("Message:{0}. StackTrace:{1}",message, stackTrace);

		waitReportLogs.Add (details);
	}
	#endregion
	#region Util Methods

	public void LogDebug(string log, string color)
	{
		Debug.Log (string.Format ("<color={0}>{1}</color>", color, log));
	}

	#endregion

}
