/*
 * Persistent singleton that keeps load-time records in InGameLoadTimes.txt under the persistent
 * data path. Activate must run first: it builds the file handle and reads any existing contents
 * into Data. PrepareToWrite then opens a writer that replaces the file, Write and WriteLine add to
 * it, and Close flushes it and reloads Data from disk. Callers set StartTime and EndTime, which
 * feed LoadingTime.
 */
using UnityEngine;
using System.IO;
using System;

public class InGameLoadingWriter : MonoBehaviourSingletonPersistent<InGameLoadingWriter>
{
	//Variables
	private FileInfo m_FileInfo;
	private StreamWriter m_FileWriter;

	/// <summary>
	/// Null until Activate finds an existing file or Close reloads it.
	/// </summary>
	private string m_Data;

	private DateTime m_StartTime;
	private DateTime m_EndTime;

	//Properties
	public string Data
	{
		get { return m_Data; }
	}
	
	public DateTime StartTime
	{
		set { m_StartTime = value;}
	}
	
	public DateTime EndTime
	{
		set { m_EndTime = value;}
	}
	
	public float LoadingTime
	{
		get
		{
			// Example: a start at 10.0 s and an end at 12.5 s give 2.5; an end before the start
			// gives a negative value.
			TimeSpan difference = m_EndTime - m_StartTime;
			float totalSeconds = (float)difference.TotalSeconds;
			return totalSeconds;
		}	
	}

	//Functions
	public void Activate()
	{
		m_FileInfo = new FileInfo(Application.persistentDataPath + "/InGameLoadTimes.txt");
		
		if (m_FileInfo.Exists)
		{
			StreamReader reader = File.OpenText(Application.persistentDataPath + "/InGameLoadTimes.txt");
			m_Data = reader.ReadToEnd();
			reader.Close();
		}
	}

	public void PrepareToWrite()
	{
		if (!m_FileInfo.Exists)
		{
			// CreateText truncates any existing file, so earlier contents survive only in Data
			// until Close reads the new file back.
			m_FileWriter = m_FileInfo.CreateText();
		}
		else
		{
			m_FileWriter = m_FileInfo.CreateText();
		}
	}

	public void Write(string line)
	{
		m_FileWriter.Write(line);
	}

	public void WriteLine(string line)
	{
		m_FileWriter.WriteLine(line);
	}

	public void Close()
	{
		m_FileWriter.Close();

		//for the bug, update the read info
		StreamReader reader = File.OpenText(Application.persistentDataPath + "/InGameLoadTimes.txt");
		m_Data = reader.ReadToEnd();
		reader.Close();
	}
}
