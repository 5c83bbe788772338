/*
 * Captures Unity log messages through Application.logMessageReceived, filters them by the static
 * m_Level bit mask, and keeps them in a newest-first text block for an on-screen scroll view and
 * in a pending line list. OnGUI draws the panel plus Debug, Save and Clear buttons placed relative
 * to screen width. Saving appends to outLog.txt under LocalPath, creating the directory and file
 * when absent; with m_AutoSave each message is appended as it arrives, otherwise the Save button
 * writes the pending lines. Awake subscribes and OnDestroy unsubscribes, so a destroyed component
 * stops receiving messages.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class GuiTextDebug: MonoBehaviour
{
	public bool m_ShowGUI = true;
	public bool m_AutoSave = false;

	/// <summary>
	/// One bit per level so levels can be combined; All sets all four bits.
	/// </summary>
	public enum LogLevel
	{
		None		= 0x0000,
		Log			= 0x0001,
		Error		= 0x0002,
		Warning		= 0x0004,
		Exception	= 0x0008,
		All			= 0x000F
	}

	/// <summary>
	/// Static, so every instance shares one filter; clearing a bit hides that level everywhere.
	/// </summary>
	public static LogLevel m_Level = LogLevel.All;

	private GUIStyle debugBoxStyle;
	private bool debugIsOn;
	/// <summary>
	/// Static, so the displayed text is shared by all instances of this component.
	/// </summary>
	private static string windowText = string.Empty;
	private Vector2 scrollViewVector = Vector2.zero;
	/// <summary>
	/// Lines waiting for a manual save; every SaveLog call empties it after writing.
	/// </summary>
	private List< string > m_Lines = new List<string>( );

	private const string win_localPath		= "c:/GameData/";
	private const string android_localPath	= "sdcard/GameData/";
	private const string ios_localPath	= "/GameData/";
	private const string logFileName		= "outLog.txt";

	private string LocalPath {
		get { 
			return android_localPath;
		}
	}

	private string outpath = string.Empty;

	void Awake()
	{
		Application.logMessageReceived += HandleExceptionLog;
		debugBoxStyle = new GUIStyle( );
		debugBoxStyle.alignment = TextAnchor.UpperLeft;
	}

	void OnDestroy()
	{
		Application.logMessageReceived -= HandleExceptionLog;
	}

	void HandleExceptionLog( string logString, string stackTrace, LogType type )
	{
		LogLevel level = LogLevel.Log;
		// Assert is reported as Log, and any unlisted type keeps the Log default.
		switch( type ) {
		case LogType.Error:
			level = LogLevel.Error;
			break;
		case LogType.Assert:
			level = LogLevel.Log;
			break;
		case LogType.Warning:
			level = LogLevel.Warning;
			break;
		case LogType.Log:
			level = LogLevel.Log;
			break;
		case LogType.Exception:
			level = LogLevel.Exception;
			break;
		default:
			break;
		}

		// Passes only when the level's bit is set in m_Level; with m_Level = Error|Warning (0x6),
		// a Log message gives 0x6 & 0x1 = 0, so it is dropped.
		if( level == ( m_Level & level ) ) {
			string dateTimeStr = DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" );
			// Timestamp, level name and message on one line, with the stack trace on the following
			// lines.
			string newString = string.Format( "[{0}][{1}]:{2}\r\n{3}",dateTimeStr, level, logString, stackTrace );
			debug( newString );
		}
	}

	/// <summary>
	/// Queues the entry with a trailing CRLF, then puts the old windowText after it so the newest
	/// message shows at the top.
	/// </summary>
	private void debug( string newString )
	{
		StringBuilder str = new StringBuilder( );
		str.Append( newString );
		str.Append( "\r\n" );
		m_Lines.Add( str.ToString( ) );
		str.Append( windowText );
		windowText = str.ToString( );
		// Auto save appends only this message, and SaveLog(string) also empties m_Lines.
		if( m_AutoSave ) {
			SaveLog( newString );
		}
	}

	void OnGUI()
	{
		if( !m_ShowGUI ) {
			return;
		}

		if( debugIsOn ) {
			GUI.depth = 0;
			scrollViewVector = GUI.BeginScrollView( 
					new Rect( 0, 80, Screen.width * 0.5f, Screen.height * 0.5f ), 
					scrollViewVector, 
					new Rect( 0, 80, Screen.width * 0.5f, Screen.height * 0.5f ),
					true,
					true );
			GUI.TextArea( 
					new Rect( 10, 80, Screen.width * 0.5f, Screen.height * 0.5f ), 
					windowText );

			GUI.EndScrollView( );
		}
		if( GUI.Button( new Rect( Screen.width * 0.8f, 100, 75, 40 ), "Debug" ) ) {
			debugIsOn = !debugIsOn;
		}

		if( GUI.Button( new Rect( Screen.width * 0.8f, 200, 75, 40 ), "Save" ) ) {
			// Skipped under auto save because each message has already been written as it arrived.
			if( !m_AutoSave ) {
				SaveLog( );
			}
		}

		// Resets only the on-screen text and pending lines; outLog.txt is left as it is.
		if( GUI.Button( new Rect( Screen.width * 0.8f, 300, 75, 40 ), "Clear" ) ) {
			windowText = string.Empty;
			m_Lines.Clear( );
		}
	}

	void SaveLog()
	{
		FileStream stream = null;
		if( !Directory.Exists( LocalPath ) ) {
			Directory.CreateDirectory( LocalPath );
		}

		outpath = LocalPath + logFileName;
		// Appending keeps output from earlier saves and sessions in the same file.
		if( File.Exists( outpath ) ) {
			stream = new FileStream( outpath, FileMode.Append, FileAccess.Write );
		} else  {
			stream = new FileStream( outpath, FileMode.Create, FileAccess.Write );
		}
		StreamWriter writer = new StreamWriter( stream, UTF8Encoding.UTF8 );
		for( int _i = 0; _i < m_Lines.Count; ++_i ) {
			writer.WriteLine( m_Lines[_i] );
		}
		writer.Flush( );
		writer.Close( );
		stream.Close( );
		// Emptied after writing so the next Save does not repeat these lines.
		m_Lines.Clear( );
	}

	void SaveLog( string logStr )
	{
		FileStream stream = null;
		if( !Directory.Exists( LocalPath ) ) {
			Directory.CreateDirectory( LocalPath );
		}

		outpath = LocalPath + logFileName;
		if( File.Exists( outpath ) ) {
			stream = new FileStream( outpath, FileMode.Append, FileAccess.Write );
		} else  {
			stream = new FileStream( outpath, FileMode.Create, FileAccess.Write );
		}
		StreamWriter writer = new StreamWriter( stream, UTF8Encoding.UTF8 );
		writer.WriteLine( logStr );
		writer.Flush( );
		writer.Close( );
		stream.Close( );
		m_Lines.Clear( );
	}
}
