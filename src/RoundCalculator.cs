/*
 * Computes per-night enemy counts by difficulty, the enemy health scale and the speed factor used
 * by the spawner. Each count is a base plus per-player growth, raised by a bonus proportional to
 * the round, at a rate that depends on whether the night is easy, medium or late. Medium enemies
 * appear only after mediumNighsStart, and hard ones only from hardNightsStart. EnemySpawnOrder
 * turns the rounded counts into a shuffled queue. With the balancing flag set, Awake plots and
 * logs rounds 1 to 100.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoundCalculator : MonoBehaviour
{
	public int baseNrOfWeakEnemies = 10;
	public int baseNrOfMediumEnemies = 5;
	public int baseNrOfHardEnemies = 1;
		
	public int GrowPerPlayerWeak = 3;
	public int GrowPerPlayerMedium = 2;
	public int GrowPerPlayerHard = 1;
		
	public float easyNightsEnemyMultiplier = 0.3f;
	public float mediumNightsEnemyMultiplier = 0.2f;
	public float lateNightsEnemyMultiplier = 0.1f;
		

	public int mediumNighsStart = 5;
	public int hardNightsStart = 10;
	//for balancing!!
	public bool preCalcRoundsForBalancing;
	public int numberOfPlayersForBalancing = 1;

	public float baseDifficulty = 1f;
	public float difficultyMultiplier = 0.1f;
	
	public static RoundCalculator instance;

	public AnimationCurve weakEnemiesPerRound;
	public AnimationCurve mediumEnemiesPerRound;
	public AnimationCurve hardEnemiesPerRound;

	[Header("Speed")]
	public float startSpeedMultipler = 0.6f;
	public int maxSpeedAtRound = 5;

	public float SpeedMultipler()
	{
		// Mathf.Lerp clamps t to 1, and t is the round divided by (maxSpeedAtRound - 1). With the
		// defaults, round 2 gives 0.6 + 0.4 * 0.5 = 0.8, and round 4 onward gives 1. This reads
		// the spawner's static instance.
		return Mathf.Min( Mathf.Lerp(startSpeedMultipler, 1f, MasterSpawner.instance.roundNumber / (maxSpeedAtRound - 1f)), 1f);
	}

	void Awake()
	{
		instance = this;
		if(preCalcRoundsForBalancing)
		{
			// Adds keys for rounds 1 to 100 from the unrounded counts, and logs the rounded ones.
			for (int i = 1; i < 101; i++)
			{
				weakEnemiesPerRound.AddKey(i, CalcNrOfEnemies(numberOfPlayersForBalancing, DifficultyType.Weak, i));
				mediumEnemiesPerRound.AddKey(i, CalcNrOfEnemies(numberOfPlayersForBalancing, DifficultyType.Medium, i));
				hardEnemiesPerRound.AddKey(i, CalcNrOfEnemies(numberOfPlayersForBalancing, DifficultyType.Hard, i));
				Debug.Log("Round " + i + " : " + "Weak: " + Mathf.RoundToInt(CalcNrOfEnemies(numberOfPlayersForBalancing, DifficultyType.Weak, i))
				          + " Medium: " + Mathf.RoundToInt(CalcNrOfEnemies(numberOfPlayersForBalancing, DifficultyType.Medium, i))
				          + " Hard: " + Mathf.RoundToInt(CalcNrOfEnemies(numberOfPlayersForBalancing, DifficultyType.Hard, i)));
			}	
		}
	}
	
	public float GetDifficulty(int aRoundNumber)
	{
		// Compound growth; with the defaults this is 1.1 to the power of the round, so round 2
		// gives 1.21 and round 10 about 2.59.
		float difficulty = baseDifficulty * Mathf.Pow((1f + difficultyMultiplier), aRoundNumber);
		return difficulty;
	}
	
	/// <summary>
	/// A non-positive player count or round gives 0. Each type is rounded before summing, so the
	/// total matches the queue length.
	/// </summary>
	public int GetTotalNumberOfEnemies(int aPlayerCount, int aRoundNumber)
	{
		if(aPlayerCount <= 0 || aRoundNumber <= 0)
			return 0;

		float totalAmountEnemies = GetNumberOEnemies(aPlayerCount, aRoundNumber, DifficultyType.Weak);
		totalAmountEnemies += GetNumberOEnemies(aPlayerCount, aRoundNumber, DifficultyType.Medium);
		totalAmountEnemies += GetNumberOEnemies(aPlayerCount, aRoundNumber, DifficultyType.Hard);
	
		return Mathf.RoundToInt(totalAmountEnemies);
	}
	
	public int GetNumberOEnemies(int aPlayerCount, int aRoundNumber, DifficultyType aType)
	{
		if(aPlayerCount <= 0 || aRoundNumber <= 0)
			return 0;

		float numberOfEnemies = CalcNrOfEnemies(aPlayerCount, aType, aRoundNumber);
		return Mathf.RoundToInt(numberOfEnemies);
	}
	
	float CalcNrOfEnemies(int aPlayerCount, DifficultyType aType, int aRoundNumber)
	{
		// A round equal to mediumNighsStart still counts as easy because of the strict comparison,
		// while hardNightsStart itself counts as late.
		bool isLateNight = aRoundNumber >= hardNightsStart;
		bool isMediumNight = aRoundNumber > mediumNighsStart && aRoundNumber < hardNightsStart;
		
		float numberOfEnemies = 0;

		switch (aType) 
		{				
			case DifficultyType.Weak:
				numberOfEnemies = baseNrOfWeakEnemies + (aPlayerCount * GrowPerPlayerWeak);
				break;
			case DifficultyType.Medium:
				if (isMediumNight || isLateNight)
					numberOfEnemies = baseNrOfMediumEnemies + (aPlayerCount * GrowPerPlayerMedium);
				break;
			case DifficultyType.Hard:
				if (isLateNight)
					numberOfEnemies = baseNrOfHardEnemies + (aPlayerCount * GrowPerPlayerHard);
				break;
		}
		
		// With one player and the defaults, round 3 weak gives 13 + 13 * 0.3 * 3 = 24.7, which
		// rounds to 25. Round 6 medium gives 7 + 7 * 0.2 * 6 = 15.4, which rounds to 15.
		if (isLateNight) 
			numberOfEnemies += numberOfEnemies * lateNightsEnemyMultiplier * aRoundNumber;
		else if (isMediumNight)
			numberOfEnemies += numberOfEnemies * mediumNightsEnemyMultiplier * aRoundNumber;
		else
			numberOfEnemies += numberOfEnemies * easyNightsEnemyMultiplier * aRoundNumber;
		
		return numberOfEnemies;
	}

	public Queue<DifficultyType> EnemySpawnOrder(int aPlayerCount, int aRoundNumber)
	{
		Queue<DifficultyType> queue = new Queue<DifficultyType>();
		for(int i = 0; i < instance.GetNumberOEnemies(aPlayerCount, aRoundNumber, DifficultyType.Weak); i++)
		{
			queue.Enqueue(DifficultyType.Weak);
		}
		for(int i = 0; i < instance.GetNumberOEnemies(aPlayerCount, aRoundNumber, DifficultyType.Medium); i++)
		{
			queue.Enqueue(DifficultyType.Medium);
		}
		for(int i = 0; i < instance.GetNumberOEnemies(aPlayerCount, aRoundNumber, DifficultyType.Hard); i++)
		{
			queue.Enqueue(DifficultyType.Hard);
		}
		

		// Shuffles by sorting on a fresh random Guid per element; each difficulty appears exactly
		// its rounded count of times.
		return new Queue<DifficultyType>(queue.OrderBy(a => System.Guid.NewGuid()));
	}
}
