/*
 * Holds one log entry: a title, a time span and a creation string.
 */
using UnityEngine;

public class LogData
{
	public string title = string.Empty;
	public System.TimeSpan ts;
	public string created = string.Empty;
	
}
