/*
 * Reads level layouts and settings from Resources text assets, wrapping level numbers past the
 * last level file back onto existing ones. Layouts come from each level's Piece or Background
 * section; settings come from one shared file with a comma-separated key=value line per level.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class ReadLevelData
{
	private int startingLevelNum=0;
	private int maxLevelWeHave=35;

	private int getActualLevelNumber(int tempLevelNum)
	{
		int theActualLevelNum=0;
		if(tempLevelNum>maxLevelWeHave)
		{
			// Levels past maxLevelWeHave wrap back to 1: with 35 levels, level 36 maps to 1, 40 to
			// 5 and 70 to 35.
			theActualLevelNum=((tempLevelNum-1)%maxLevelWeHave)+1+startingLevelNum;
		}
		else
		{
			theActualLevelNum=tempLevelNum+startingLevelNum;
		}
		
		return theActualLevelNum;
	}

	public string[,] LoadMatrixOfLevel(int levelNum, bool isBackgroundMatrix)
	{
		Debug.Log("Elmevo97----ActualLevel: "+getActualLevelNumber(levelNum));
		string[,] stringMatrix;
		TextAsset txt = Resources.Load<TextAsset>("level_data_"+getActualLevelNumber(levelNum));
		string content = txt.text;
		
		Match m;
		if(!isBackgroundMatrix)
		{
			// Captures everything between the section name and the first following Ω, across line
			// breaks.
			m = Regex.Match(content, @"(?s)Piece(.*?)Ω");
		}
		else
		{
			m = Regex.Match(content, @"(?s)Background(.*?)Ω");
		}
		
		var temp = m.Groups[1].ToString().Trim();
		
		string[] lineOfContents = temp.Split("\n"[0]);
		string[] tileArray = lineOfContents[0].Split ("." [0]);
		// Width comes from the first row's dot-separated cells and height from the row count; the
		// matrix is indexed [column, row].
		stringMatrix = new string[tileArray.Length, lineOfContents.Length];
		
		
		for (int j=0; j<lineOfContents.Length; j++) 
		{
			string[] tileArray2 = lineOfContents[j].Split ('.');
			for (int i=0; i<tileArray2.Length; i++) 
			{		
				stringMatrix[i,j]=tileArray2[i];
			}
		}
		
		return stringMatrix;
	}
	
	
	
	public string getBasicInfoOfLevel(int levelNum)
	{
		string levelInfo="nothing";
		
		TextAsset txt = Resources.Load<TextAsset>("level_base");
		string content = txt.text;
		
		string[] levelArray = content.Split("\n"[0]);
		// Line n-1 of the file holds level n; a level past the file's end returns the default
		// text.
		int actualLevelNumber=getActualLevelNumber(levelNum)-1;

		if(actualLevelNumber<levelArray.Length)
		{
			levelInfo=levelArray[actualLevelNumber];
		}
		
		return levelInfo;
	}



	public string getLevelTypeOf(int levelNum)
	{
		ReadLevelData obj=new ReadLevelData();
		
		string levelInfo=obj.getBasicInfoOfLevel(getActualLevelNumber(levelNum));
		
		string[] basicInfoOfLevel=levelInfo.Split(","[0]);
		// Field 0 holds the level type; the value is the text after its equals sign.
		string levelType=basicInfoOfLevel[0].Split("="[0])[1];
		
		return levelType;
	}
	
	public int getLevelMovesOf(int levelNum)
	{
		ReadLevelData obj=new ReadLevelData();
		
		string levelInfo=obj.getBasicInfoOfLevel(getActualLevelNumber(levelNum));
		
		string[] basicInfoOfLevel=levelInfo.Split(","[0]);
		int maxMoves=0;
		// A non-numeric value leaves maxMoves at 0.
		Int32.TryParse(basicInfoOfLevel[1].Split("="[0])[1], out maxMoves);
		return maxMoves;
	}
	
	public int getLevelTargetScoreOf(int levelNum)
	{
		ReadLevelData obj=new ReadLevelData();
		
		string levelInfo=obj.getBasicInfoOfLevel(getActualLevelNumber(levelNum));
		
		string[] basicInfoOfLevel=levelInfo.Split(","[0]);
		int targetScore=0;
		bool isNumeric=Int32.TryParse(basicInfoOfLevel[2].Split("="[0])[1], out targetScore);
		if(!isNumeric)
		{
			Debug.LogError("Score is not numeric------?");
		}
				
		return targetScore;
	}

	public string getLevelTargetObstacleOf(int levelNum)
	{
		ReadLevelData obj=new ReadLevelData();
		
		string levelInfo=obj.getBasicInfoOfLevel(getActualLevelNumber(levelNum));
		
		string[] basicInfoOfLevel=levelInfo.Split(","[0]);
		string targetObstacle=string.Empty;
		// The obstacle field is optional; without a fourth field an empty string is returned.
		if(3<basicInfoOfLevel.Length)
		{
			targetObstacle=basicInfoOfLevel[3].Split("="[0])[1];
		}
		
		return targetObstacle;
	}	
}
