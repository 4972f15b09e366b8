/*
 * Drives the server-side wave loop. A timed wait counts down, then StartNextRound builds a
 * shuffled queue of difficulty types for the new night. The Spawn coroutine takes one entry every
 * spawnTime seconds and spawns it at a random child point with no layer 10 collider within 5
 * units. Spawned enemies are tracked in enemyList, which GetEnemies prunes of destroyed entries.
 * Update polls every 60th frame at night: once the queue is empty and no living enemy remains, it
 * records statistics, switches to day and restarts the wait, which calls StartNextRound when it
 * expires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class MasterSpawner : NetworkBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awoken spawner is the one other code reaches.
	/// </summary>
	public static MasterSpawner instance;
	/// <summary>
	/// The first StartNextRound raises this from 1 to 2 before the first spawn order is built.
	/// </summary>
	public int roundNumber = 1;
	public float spawnTime = 3f;
	public float waitBetweenRounds = 20f;
	/// <summary>
	/// Seconds remaining in the current wait between rounds, counted down by NextRoundWaiter.
	/// </summary>
	public float waitLeft;
	public int maxConcurrentEnemies = 15;

	public List<GameObject> weakEnemyprefs;
	public List<GameObject> mediumEnemyprefs;
	public List<GameObject> hardEnemyprefs;

	public List<EnemyHealth> enemyList;

	/// <summary>
	/// Difficulty types still to spawn this night; its Count is the "left to spawn" figure. It
	/// starts empty, so no enemy spawns until a round is started.
	/// </summary>
	private Queue<DifficultyType> enemySpawnOrder;
	/// <summary>
	/// Raised to 1 by CheckPlayerCount when zero, and passed to every enemy-count formula.
	/// </summary>
	private int playerCount;

	public bool isWaiting;

	void Awake()
	{
		if(PlayerStatistics.instance)
		{
			PlayerStatistics.instance.ResetStatistics();
		}
		instance = this;
		enemySpawnOrder = new Queue<DifficultyType>();
		CheckPlayerCount();
	}


	IEnumerator NextRoundWaiter(float waitTime)
	{
		// This only defers by one frame and then carries on into the countdown.
		if(isWaiting)
		{
			yield return null;
		}
		isWaiting = true;
		waitLeft = waitTime;
		DayNightEffects.instance.SetWaitTime(waitLeft);
		// WaitForEndOfFrame resumes once per frame, so each pass subtracts one frame's time.
		// Clients are sent the remaining time only on frames divisible by 200; the local value is
		// set directly at the start and the end.
		while(Application.isPlaying && waitLeft >= 0f)
		{
			waitLeft -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
			//wait some extra, since we do not need to update the UI often
			if(Time.frameCount % 200 == 0)
				DayNightEffects.instance.RpcSetWaitTime(waitLeft);
		}
		isWaiting = false;
		// StartNextRound only advances if the previous night is fully cleared; the display is
		// zeroed either way.
		StartNextRound();
		DayNightEffects.instance.SetWaitTime(0f);
	}

	void OnDisable()
	{
		isWaiting = false;
		// Stops both Spawn and any wait; OnEnable does not restart them.
		StopAllCoroutines();
	}

	void OnEnable()
	{
		if(!isWaiting)
		{
			//kindof a reset
			StopAllCoroutines();
		}
	}


	void CheckPlayerCount()
	{
		if(playerCount == 0)
		{
			playerCount = 1;
		}
	}


	// Use this for initialization
	void Start ()
	{
		// Spawn loops for the object's lifetime, idling while the queue is empty; the first wait
		// then starts the first night.
		StartCoroutine(Spawn ());
		//..and call it again
		StartCoroutine(NextRoundWaiter(waitBetweenRounds));
	}

	
	void UpdateStatisticsJustAsNightEnds()
	{
		// Counts a survived night only while it is still night, which is why CheckRoundEnding
		// calls this before switching to day. The game is saved in every case.
		if(PlayerStatistics.instance && !DayNightEffects.instance.isDayCurrently)
		{
			PlayerStatistics.instance.UpdateTotalNightsSurvived();
			PlayerStatistics.instance.UpdateDontMove();
			PlayerStatistics.instance.UpdateNightsWithoutBuildingsStreak();
			PlayerStatistics.instance.UpdateNightsWithoutChangingWeaponStreak(false);
			PlayerStatistics.instance.UpdateNightsInARowUsingSpecificWeapon();

			PlayerStatistics.instance.UpdateNightsInARowWithoutTakingDamage(false);
		}
		SaveGame.Save();
	}
	
	void UpdateStatisticsJustAsDayEnds()
	{
		if(PlayerStatistics.instance)
		{
			PlayerStatistics.instance.UpdateDaysWithoutSpendingMoneyStreak();
		}
		// Clears the local player's per-day spending flag so the next day's streak starts fresh.
		PHelp.localInventory.SetHasSpentMoneyThisDay(false);
	}

	
	//We don't strictly have to check it every frame!
	void Update ()
	{
		// Round end is checked only at night, on every 60th frame.
		if(Time.frameCount % 60 == 0 && !DayNightEffects.instance.isDayCurrently)
		{
			CheckRoundEnding();
		}
	}


	void CheckRoundEnding()
	{
		// A night is over when nothing is queued and every tracked enemy is either dead or
		// destroyed.
		if(GetEnemiesLeftToSpawnThisRound() <= 0)
		{
			if(GetEnemies().FindAll(a => !a.isDead).Count <= 0)
			{
				UpdateStatisticsJustAsNightEnds();
				DayNightEffects.instance.SetPartOfTheDay(true);
				DayNightEffects.instance.SetNightsSurvived(roundNumber);
				if(PlayerStatistics.instance)
				{
					PlayerStatistics.instance.UpdateNightsSurvived(DayNightEffects.instance.nightsSurvived);
				}
				// Prevents a second countdown from starting while one is already running.
				if(!isWaiting)
				{
					StartCoroutine(NextRoundWaiter(waitBetweenRounds));
				}
			}
		}
	}


	IEnumerator Spawn()
	{
		while(Application.isPlaying)
		{
			//So the next enemy does not spawn immediately
			yield return new WaitForSeconds(spawnTime);
			// Spawns only when all three prefab lists are non-empty, entries remain queued, and
			// fewer than maxConcurrentEnemies tracked enemies exist, counting dead ones that are
			// not yet destroyed. If no spawn point is free, the entry stays queued for the next
			// tick.
			if(weakEnemyprefs.Count > 0 && mediumEnemyprefs.Count > 0 && hardEnemyprefs.Count > 0 && GetEnemiesLeftToSpawnThisRound() > 0 && GetEnemies().Count < maxConcurrentEnemies)
			{
				Transform validSpawnPoint = FindValidSpawnPoint();
				if(validSpawnPoint != null)
				{
					SpawnEnemyType(enemySpawnOrder.Dequeue(), validSpawnPoint);
				}
			}
		}
	}

	public void ForceSpawnEnemy()
	{
		Transform validSpawnPoint = FindValidSpawnPoint();
		if(validSpawnPoint != null)
		{
			// Always uses the first weak prefab and bypasses the queue, so enemies left to spawn
			// does not drop.
			GameObject enemyObject = Instantiate(weakEnemyprefs[0], validSpawnPoint.position, validSpawnPoint.rotation);
			
			enemyList.Add(enemyObject.GetComponentInChildren<EnemyHealth>(true));
			
			NetworkServer.Spawn (enemyObject);
		}
	}

	Transform FindValidSpawnPoint()
	{
		// GetComponentsInChildren includes this transform itself, hence its removal; nested
		// descendants also serve as spawn points.
		Transform[] spawnPoints = GetComponentsInChildren<Transform>();
		List<Transform> spawns = new List<Transform>(spawnPoints);
		spawns.Remove(transform);
		spawnPoints = spawns.ToArray();
		Queue<Transform> checkPoints = new Queue<Transform>();
		foreach(Transform point in spawnPoints)
		{
			checkPoints.Enqueue(point);
		}
		//randomize queue
		checkPoints = new Queue<Transform>(checkPoints.OrderBy(a => System.Guid.NewGuid()));
		
		// Only layer 10 blocks a point. Points are tried in shuffled order until one has no such
		// collider within 5 units, and null is returned once all have been tried.
		int mask = 1 << 10;
		
		
		Transform spawnPoint;
		Collider[] hits;
		do
		{
			if(checkPoints.Count <= 0)
			{
				return null;
			}
			
			spawnPoint = checkPoints.Dequeue();
			hits = Physics.OverlapSphere(spawnPoint.position, 5f, mask);
		}while(hits.Length > 0);

		return spawnPoint;
	}

	void SpawnEnemyType(DifficultyType aType, Transform aSpawnPoint)
	{
		GameObject enemyObject;
		int enemyType;
		switch (aType)
		{
			case DifficultyType.Weak:
				enemyType = Random.Range(0, weakEnemyprefs.Count);
				enemyObject = Instantiate(weakEnemyprefs[enemyType], aSpawnPoint.position, 
				                          aSpawnPoint.rotation);
				break;
			case DifficultyType.Medium:
				enemyType = Random.Range(0, mediumEnemyprefs.Count);
				enemyObject = Instantiate(mediumEnemyprefs[enemyType], aSpawnPoint.position, 
				                          aSpawnPoint.rotation);
			break;
			case DifficultyType.Hard:
				enemyType = Random.Range(0, hardEnemyprefs.Count);
				enemyObject = Instantiate(hardEnemyprefs[enemyType], aSpawnPoint.position, 
				                          aSpawnPoint.rotation);
			break;
			default:
				// An unmatched type gives an empty object with no EnemyHealth, so null is added to
				// the list and later pruned by GetEnemies.
				enemyObject = new GameObject();
				break;
		}
		enemyList.Add(enemyObject.GetComponentInChildren<EnemyHealth>(true));
		
		NetworkServer.Spawn (enemyObject);
	}

	/// <summary>
	/// Multiplies max health by the current hp scale and refills health, then multiplies agent
	/// speed by the round factor. Calling it twice on one enemy compounds both.
	/// </summary>
	public void SetStats(GameObject _enemy)
	{
		EnemyHealth eh = _enemy.GetComponent<EnemyHealth>();
		eh.maxHealth = eh.maxHealth * DayNightEffects.instance.enemyHpScale;
		eh.health = eh.maxHealth;
		
		NavMeshAgent nav = eh.GetComponent<NavMeshAgent>();		
		nav.speed = nav.speed * RoundCalculator.instance.SpeedMultipler();
	}

	/// <summary>
	/// Tracks and network-spawns any prefab outside the queue, so it does not affect enemies left
	/// to spawn.
	/// </summary>
	public GameObject SpawnEnemy(GameObject pref, Vector3 position, Quaternion rotation)
	{
		GameObject enemyObject;
		enemyObject = Instantiate(pref, position, rotation);
		
		enemyList.Add(enemyObject.GetComponentInChildren<EnemyHealth>(true));
		
		NetworkServer.Spawn (enemyObject);
		return enemyObject;
	}

	public List<EnemyHealth> GetEnemies()
	{
		//need to do this since we remvoe null enemies here based on 
		//whether  the enemy is null, not whether it is alive or not
		enemyList = enemyList.FindAll (a => a != null);
		return enemyList;
	}

	/// <summary>
	/// Recomputed from the formula each call; it equals the initial queue length, since both sum
	/// per-type rounded counts.
	/// </summary>
	public int GetMaxEnemiesThisRound()
	{
		return RoundCalculator.instance.GetTotalNumberOfEnemies( playerCount, roundNumber);
	}

	public int GetRoundNumber()
	{
		return roundNumber;
	}

	public int GetEnemiesLeftToSpawnThisRound()
	{
		return enemySpawnOrder.Count;
	}

	/// <summary>
	/// Clears the day spending state and replaces any remaining queue with a fresh shuffled order
	/// for the given round.
	/// </summary>
	public void SetRoundTo(int aRoundNumber)
	{
		roundNumber = aRoundNumber;
		UpdateStatisticsJustAsDayEnds();
		enemySpawnOrder = RoundCalculator.instance.EnemySpawnOrder(playerCount, roundNumber);
	}
	
	/// <summary>
	/// Advances only when nothing is queued and every tracked enemy has been destroyed; dead
	/// enemies still present block it. Otherwise it only logs and returns the unchanged round.
	/// </summary>
	public int StartNextRound()
	{
		//Is round over?
		if (GetEnemiesLeftToSpawnThisRound() <= 0 && GetEnemies().Count <= 0) 
		{
			DayNightEffects.instance.SetPartOfTheDay(false);
			CheckPlayerCount();
			//default return 1
			DayNightEffects.instance.enemyHpScale = RoundCalculator.instance.GetDifficulty (roundNumber);
			// The hp scale above uses the round before this increment: going from 2 to 3 sets the
			// scale from GetDifficulty(2), which is 1.21 by default.
			roundNumber++;
			//wave starts!
			SetRoundTo (roundNumber);
			Debug.Log ("enemies left :" + GetEnemiesLeftToSpawnThisRound () + ", enemies this round :" + GetMaxEnemiesThisRound ());
			return roundNumber;
		}
		else
		{
			Debug.Log ("round not finished");
			Debug.Log ("enemies left :" + GetEnemiesLeftToSpawnThisRound () + ", enemies this round :" + GetMaxEnemiesThisRound ());
			return roundNumber;
		}
	}

	/// <summary>
	/// Discards the returned round number.
	/// </summary>
	public void _StartNextRound()
	{
		StartNextRound();
	}

}
