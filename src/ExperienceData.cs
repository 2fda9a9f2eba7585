/*
 * Static formulas for experience thresholds, end-of-run score scaling and level-up rewards.
 */
using System;

public class ExperienceData 
{
	public static int GetExpMax(int level)
	{
		if (level < 1)
		{
			return 0;
		}
		if (level == 1)
		{
			return Tuner.DefaultLevelUpExp;
		}
		// Multiplies by 1.25 once per level from 1 to level: with a base of 100, level 2 gives
		// 156.25, rounded to 156.
		float exp = Tuner.DefaultLevelUpExp;
		
		for (int i=1; i<=level; i++)
		{
			exp *= 1.25f;
			exp = (float)Math.Round(exp, 10, MidpointRounding.AwayFromZero);
		}
		
		int tempInt = (int)Math.Round(exp, 0, MidpointRounding.AwayFromZero);

		return tempInt;
	}
	
	public static float GetEndScoreMultiplier()
	{
		int p = SaveManager.PlayerLevel;
		// Adds one percent per player level, e.g. level 20 gives 1.2.
		return (1f + (p / 100f));	
	}
	
	public static int GetMultipliedScore(int totalScore)
	{
		float multi = GetEndScoreMultiplier();
		float t = totalScore * multi;
		int tempInt = (int)Math.Round(t, 0, MidpointRounding.AwayFromZero);
		
		return tempInt;
	}
	
	public static int GetLevelUpOrbs(int level)
	{
		return 150 * level;
	}
	
	public static int GetLevelUpCubes(int level)
	{
		return 1;
	}
}
