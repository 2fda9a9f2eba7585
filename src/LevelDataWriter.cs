/*
 * Appends one line per level to LevelTimes.txt, with every value rounded to a whole number and
 * padded with zeros: the level to two digits, the distance to five and the speed to four. For
 * example, level 3, speed 45.6, distance 1234.4 and time 59.4 give "L03: 01234 - speed 0046,
 * length 59s".
 */
using UnityEngine;
using System.IO;
using System;

public class LevelDataWriter
{
	public static void WriteLevelDistanceAndTime(int level, float speed, float distance, float time)
	{
		//first get the frame values and create the line
		string levelString = string.Empty;
		if (level < 10)
		{
			levelString += "0";
		}
		levelString += level.ToString();

		string speedString = string.Empty;
		if (speed < 10)
		{
			speedString += "000";
		}
		else if (speed < 100)
		{
			speedString += "00";
		}
		else if (speed < 1000)
		{
			speedString += "0";
		}
		int roundedRes = (int)Math.Round(speed, 0);
		speedString += roundedRes.ToString();
		
		string distanceString = string.Empty;
		if (distance < 10)
		{
			distanceString += "0000";
		}
		else if (distance < 100)
		{
			distanceString += "000";
		}
		else if (distance < 1000)
		{
			distanceString += "00";
		}
		else if (distance < 10000)
		{
			distanceString += "0";
		}
		roundedRes = (int)Math.Round(distance, 0);
		distanceString += roundedRes.ToString();
		
		roundedRes = (int)Math.Round(time, 0);
		string timeString = roundedRes.ToString();
		
		// The true argument appends instead of overwriting; level 1 first writes an empty line, so
		// each run starts a new block.
		using (StreamWriter writer = new StreamWriter(Application.dataPath + "LevelTimes.txt", true)) 
		{
			if (level == 1) writer.WriteLine(string.Empty);
			writer.WriteLine("L" + levelString + ": " + distanceString + " - speed " + speedString + ", length " + timeString + "s");
		}
	}
}
