/*
 * Holds the player's statistics as one float per StatType and raises StatisticsChanged after most
 * updates so achievements can re-check. Game code calls the Update methods on events such as
 * kills, movement, night ends and building changes. Counters read missing keys as 0, and building
 * counts are recomputed from the live TowerScript objects. Night streaks share wasResetThisNight:
 * a reset during a night makes the next night-end update store 0 instead of adding one. The Stats
 * setter replaces the whole dictionary, which is how loaded save data arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatistics : MonoBehaviour {


    private Dictionary<StatType, float> stats;

    public delegate void UpdateAchievements();
    /// <summary>
    /// Achievements subscribe CheckAchievement here; every raise re-checks all of them.
    /// </summary>
    public event UpdateAchievements StatisticsChanged;

    public static PlayerStatistics instance;

    public Dictionary<StatType, float> Stats {
        get { return stats; }
        set { 
               stats = value;
               // Replacing the dictionary notifies at once, so each achievement re-checks against
               // the newly assigned values.
               StatisticsChanged();
            }
    }

    /// <summary>
    /// Per-stat flag set by a reset call and cleared by the next non-reset call of that stat; a
    /// missing key reads as false.
    /// </summary>
    private Dictionary<StatType, bool> wasResetThisNight = new Dictionary<StatType, bool>();

    /// <summary>
    /// Snapshot from SetDistanceTraveledAtStartOfNight that UpdateDontMove compares against.
    /// </summary>
    private float distanceTravelledAtStartOfNight;
    

    public void Awake() {

        stats = new Dictionary<StatType, float>();
        // The first instance to wake stays the shared one; a later one keeps its own dictionary
        // but is not reachable through instance.
        if ( !instance ) instance = this;

    }

    /// <summary>
    /// Zeroes the streak statistics without raising StatisticsChanged and without touching
    /// wasResetThisNight; displays update on the next change.
    /// </summary>
    public void ResetStatistics() {

        Stats[StatType.NumberOfNightsStandingCompletelyStillInARow ] = 0;

        Stats[ StatType.NightsWithoutAnyBuildingsStreak ] = 0;

        Stats[ StatType.NightsWithoutChangingWeaponStreak ] = 0;
        Stats[ StatType.NightsInARowUsingPistol ] = 0;
        Stats[ StatType.NightsInARowUsingAK47 ] = 0;
        Stats[ StatType.NightsInARowUsingM16 ] = 0;
        Stats[ StatType.NightsInARowUsingMP5 ] = 0;
        Stats[ StatType.NightsInARowUsingRocketLauncher ] = 0;
        Stats[ StatType.NightsInARowUsingShotgun ] = 0;
        Stats[ StatType.NightsInARowUsingUZI ] = 0;

        Stats[ StatType.NightsInARowWithoutTakingDamage ] = 0;

        Stats[ StatType.DaysWithoutSpendingMoneyStreak] = 0;
    }



    public float GetStat( StatType aKey ) {

        float value;
        // A missing key leaves value at its default of 0, so stats never set read as 0.
        Stats.TryGetValue( aKey, out value );

        return value;

    }

    public void UpdateCurrentlyOwnedWeapons() {

        // Finds firing mechanisms on active objects under the local inventory; those flagged
        // isBuilding are left out of the weapon count.
        var firingMechanisms = PHelp.localInventory.gameObject.transform.GetComponentsInChildren<FiringMechanism_InGame>( );

        List<FiringMechanism_InGame> weapons = new List<FiringMechanism_InGame>();

        foreach ( FiringMechanism_InGame fm in firingMechanisms ) {
            if ( !fm.isBuilding )
                weapons.Add( fm );
        }

        Stats[ StatType.CurrentlyOwnedWeapons ] = weapons.Count;
        StatisticsChanged();
    }

    public void SetDistanceTraveledAtStartOfNight() {

        // The snapshot is taken only during the day, so a call made after night begins keeps the
        // earlier value.
        if ( DayNightEffects.instance.isDayCurrently ) {
            float value;
            Stats.TryGetValue( StatType.DistanceMoved, out value );

            distanceTravelledAtStartOfNight = value;
        }
    }

    public void UpdateDontMove() { 

        float value;
        Stats.TryGetValue( StatType.DistanceMoved, out value);


        float updatedValue = 0f;

        // Exact float comparison: any movement since the snapshot ends the streak, e.g. snapshot
        // 2.5 and current 2.5 gives the previous count plus one, while current 2.501 stores 0.
        if ( distanceTravelledAtStartOfNight == value ) {

            float nightsStandingStill;
            Stats.TryGetValue( StatType.NumberOfNightsStandingCompletelyStillInARow, out nightsStandingStill );

            updatedValue = nightsStandingStill + 1;
        }

        Stats[ StatType.NumberOfNightsStandingCompletelyStillInARow ] = updatedValue;

        StatisticsChanged();
    }

    public void UpdateCurrentMoneySavingStreakInGold(float aNumber, bool aReset = false ) {

        if ( aReset ) {
            Stats[StatType.CurrentMoneySavingStreakInGold] = 0;
        }
        else {
            float value;
            Stats.TryGetValue( StatType.CurrentMoneySavingStreakInGold, out value );
            // Adds aNumber to the running streak; a reset call stores 0 and ignores aNumber.
            Stats[ StatType.CurrentMoneySavingStreakInGold ] = value + aNumber;
        }

        StatisticsChanged( ); 

    }
    
    public void UpdateMoneySpentDuringOneDay( float aNumber, bool aReset = false) {


        if ( aReset ) {
            Stats[ StatType.MoneySpentDuringOneDay ] = 0;
        }
        else {
            float value;
            Stats.TryGetValue( StatType.MoneySpentDuringOneDay, out value );
            // Subtracts aNumber, so a negative argument makes the total grow, e.g. 0 - (-50)
            // stores 50.
            Stats[ StatType.MoneySpentDuringOneDay ] = value - aNumber ;
        }

        StatisticsChanged( );

    }

    public void UpdateNumberOfActivePowerUps() {

        List<MonoBehaviour> powerUps = new List<MonoBehaviour>( );
        powerUps.Add( PHelp.localInventory.gameObject.GetComponent<FireRateBuff>( ) );
        powerUps.Add( PHelp.localInventory.gameObject.GetComponent<SpeedBuff>() );
        powerUps.Add( PHelp.localInventory.gameObject.GetComponent<InstakillBuff>() );
        powerUps.Add( PHelp.localInventory.gameObject.GetComponent<DistractBuff>() );

        // GetComponent gives null for an absent buff, so after removing nulls the count is the
        // number of buffs present, 0 to 4.
        powerUps.RemoveAll( delegate ( MonoBehaviour item ) {
            return item == null;
        } );

        // This update does not raise StatisticsChanged.
        Stats[ StatType.NumberOfActivePowerups ] = powerUps.Count;

    }

    public void UpdateKillsWithInstaKillPowerup(bool aReset = false) {
                
        if ( aReset ) {
            Stats[ StatType.KillsWithInstaKillPowerup ] = 0;
        } 
        else { 

            // A kill counts only while an InstakillBuff component is on the inventory object;
            // otherwise the stat is left as it is but subscribers are still notified.
            if ( PHelp.localInventory.gameObject.GetComponent<InstakillBuff>( ) != null ) {
                float value;
                Stats.TryGetValue( StatType.KillsWithInstaKillPowerup, out value );
                Stats[ StatType.KillsWithInstaKillPowerup ] = value += 1f;
            }
        }

        StatisticsChanged();
    }

    public void UpdateTotalNumberOfPowerUps() {

        float value;
        Stats.TryGetValue( StatType.TotalNumberOfPowerups, out value );
        Stats[ StatType.TotalNumberOfPowerups ] = value += 1f;

        StatisticsChanged( );
    }

    public void UpdateAccumulativeDamageTaken( float aNumber ) {

        // A dead player has the accumulated damage cleared instead of having the hit added.
        if ( PHelp.localHealth.isDead ) {
            Stats[ StatType.AccumulativeDamageTaken ] = 0;
        }
        else {
            float value;
            Stats.TryGetValue( StatType.AccumulativeDamageTaken, out value );
            Stats[ StatType.AccumulativeDamageTaken ] = value + aNumber;
        }

        StatisticsChanged();
    }

    public void UpdateTotalNightsSurvived() {

        float value;
        Stats.TryGetValue( StatType.TotalNightsSurvived, out value );
        Stats[ StatType.TotalNightsSurvived ] = value += 1f;

        StatisticsChanged();
    }

    public void UpdateNightsSurvived( int aNumber ) {

        float value;
        Stats.TryGetValue( StatType.NightsSurvived, out value );

        // Keeps a best value: only a larger count replaces it and only then notifies, e.g. stored
        // 5, a call with 4 does nothing, a call with 7 stores 7.
        if ( aNumber > value ) {
            Stats[ StatType.NightsSurvived ] = aNumber;
            StatisticsChanged();
        }
    }

    public void UpdateNightsSurvivedWithAllCharactersPresent(int aNumber) {

        // All three tagged objects must be found; if any one is missing, the method returns
        // without changes or notification.
        GameObject[] characters = { GameObject.FindGameObjectWithTag( "Winston" ),  GameObject.FindGameObjectWithTag( "Izzy" ), GameObject.FindGameObjectWithTag( "Max" ) };

        foreach ( GameObject character in characters ) {
            if ( character == null ) {
                return;
            }
        }
            float value;
            Stats.TryGetValue( StatType.NightsSurvivedWithAllCharactersPresent, out value );

            if ( aNumber > value ) {
                Stats[ StatType.NightsSurvivedWithAllCharactersPresent ] = aNumber;
                StatisticsChanged( );
            }
        
    }
    public void UpdateDaysWithoutSpendingMoneyStreak() {

        // The day counter lives on the inventory: it goes up by one after a day without spending
        // and drops to 0 otherwise, and the stat mirrors it.
        if ( !PHelp.localInventory.GetHasSpentMoneyThisDay() ) {      
            PHelp.localInventory.SetDaysSinceSpentMoney( PHelp.localInventory.GetDaysSinceSpentMoney() + 1);    
        } else {
            PHelp.localInventory.SetDaysSinceSpentMoney( 0 );
        }

        Stats[ StatType.DaysWithoutSpendingMoneyStreak ] = PHelp.localInventory.GetDaysSinceSpentMoney( );

        StatisticsChanged( );

    }

    public void UpdateNightsInARowWithoutTakingDamage(bool aReset = false) {

        float updatedValue = 0f;

        if ( !aReset ) { 

            bool hasAlreadyResetOnceThisNight;
            // Example: streak 3, damage during the night calls with aReset true, which stores 0
            // and sets the flag; the night-end call finds the flag, stores 0 and clears it; the
            // next clean night end stores 1.
            wasResetThisNight.TryGetValue( StatType.NightsInARowWithoutTakingDamage, out hasAlreadyResetOnceThisNight );

            if ( !hasAlreadyResetOnceThisNight ) {
                float  value;

                Stats.TryGetValue( StatType.NightsInARowWithoutTakingDamage, out value );
                updatedValue = value + 1f;         
            }

            wasResetThisNight[ StatType.NightsInARowWithoutTakingDamage ] = false;
         
        }   else {
            wasResetThisNight[ StatType.NightsInARowWithoutTakingDamage ] = true;
        } 

        Stats[ StatType.NightsInARowWithoutTakingDamage ] = updatedValue;

        StatisticsChanged( );
    }
    
    public void UpdateNightsWithoutChangingWeaponStreak(bool aReset = false) {

        float updatedValue = 0f;

        if ( !aReset ) {

            bool hasAlreadyResetOnceThisNight;
            // Same flag pattern as the damage streak, keyed by this stat.
            wasResetThisNight.TryGetValue( StatType.NightsWithoutChangingWeaponStreak, out hasAlreadyResetOnceThisNight );

            if ( !hasAlreadyResetOnceThisNight ) {
                float value;

                Stats.TryGetValue( StatType.NightsWithoutChangingWeaponStreak, out value );
                updatedValue = value + 1f;
            }

            wasResetThisNight[ StatType.NightsWithoutChangingWeaponStreak ] = false;

        }
        else {
            wasResetThisNight[ StatType.NightsWithoutChangingWeaponStreak ] = true;
        }

        Stats[ StatType.NightsWithoutChangingWeaponStreak ] = updatedValue;

        StatisticsChanged( );

    }

    public void UpdateNightsInARowUsingSpecificWeapon( StatType aStatType, bool aReset = false) {

        float updatedValue = 0f;

        if ( !aReset ) {

            bool hasAlreadyResetOnceThisNight;
            // Same flag pattern, keyed by whichever weapon stat is passed in.
            wasResetThisNight.TryGetValue( aStatType, out hasAlreadyResetOnceThisNight );

            if ( !hasAlreadyResetOnceThisNight ) {
                float value;

                Stats.TryGetValue( aStatType, out value );
                updatedValue = value + 1f;
            }

            wasResetThisNight[ aStatType ] = false;

        }
        else {
            wasResetThisNight[ aStatType ] = true;
        }

        Stats[ aStatType ] = updatedValue;

        StatisticsChanged( );
    }

    public void ResetWeaponChangingStreak() {
        // Zeroes the general streak and every per-weapon streak and flags each one, so the next
        // night-end update of any of them stores 0.
        instance.UpdateNightsWithoutChangingWeaponStreak( true );
        instance.UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingPistol, true );
        instance.UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingAK47, true );
        instance.UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingM16, true );
        instance.UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingMP5, true );
        instance.UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingShotgun, true );
        instance.UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingRocketLauncher, true );
        instance.UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingUZI, true );
    }

    public void UpdateNightsInARowUsingSpecificWeapon() {

        // Maps the current weapon's bullet tag to its streak stat; an unknown tag updates nothing.
        // Only that weapon's streak moves; the others keep their values until reset.
        switch ( PHelp.instance.currentWeapon.Bullet.tag ) {
            case "Pistol Bullet":
            UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingPistol, false );
            break;

            case "AK47 Bullet":
            UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingAK47, false );
            break;

            case "M16 Bullet":
            UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingM16, false );
            break;
            case "MP5 Bullet":
            UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingMP5, false );
            break;
            case "Shotgun Bullet":
            UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingShotgun, false );
            break;

            case "Rocket Launcher Bullet":
            UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingRocketLauncher, false );
            break;

            case "Uzi Bullet":
            UpdateNightsInARowUsingSpecificWeapon( StatType.NightsInARowUsingUZI, false );
            break;

            default:
            break;
        }
    }

    public void UpdateNightsWithoutBuildingsStreak() {

        float updatedValue = 0f;

        // Any TowerScript in the scene ends the streak and stores 0.
        if ( FindObjectOfType<TowerScript>( ) == null ) {
            float value;
            Stats.TryGetValue( StatType.NightsWithoutAnyBuildingsStreak, out value );
            updatedValue = value + 1;
        }
        

        Stats[ StatType.NightsWithoutAnyBuildingsStreak ] = updatedValue;

        StatisticsChanged();
    }

    public void UpdateNumberOfTinyBarricadesAlive() {
        // Counts towers by GameObject tag; FindObjectsOfType returns only active objects.
        var towers = FindObjectsOfType<TowerScript>();

        float count = 0f;
        foreach ( TowerScript t in towers ) {
            if ( t.gameObject.tag == "Tiny Barricade" )
                count++;
        }
        Stats[ StatType.NumberOfTinyBarricadesAlive ] = count;

        StatisticsChanged();

    }

    public void UpdateNumberOfLargeBarricadesAlive() {

        var towers = FindObjectsOfType<TowerScript>( );

        float count = 0f;
        foreach ( TowerScript t in towers ) {
            if ( t.gameObject.tag == "Large Barricade" )
                count++;
        }
        Stats[ StatType.NumberOfLargeBarricadesAlive ] = count;

        StatisticsChanged( );
    }

    public void UpdateNumberOfEachTypeOfTurretAliveSimultaniously() {

        var towers = FindObjectsOfType<TowerScript>( );

        float result = 0f;

        float mortarTurretCount = 0f;

        float machineGunTurretCount = 0f;
        float rocketTurretCount= 0f;
        
       foreach ( TowerScript t in towers ) {

            if ( t.gameObject.tag == "Machine Gun Turret" ) {
                machineGunTurretCount++;
            }
            else if ( t.gameObject.tag == "Rocket Turret" ) {
                rocketTurretCount++;
            }
            else if ( t.gameObject.tag == "Mortar Turret" ) {
                mortarTurretCount++;
            }
        }

            // Complete sets are the smallest of the three counts, e.g. 3 machine gun, 2 rocket and
            // 1 mortar gives 1; if any type is missing the result is 0.
            result = Mathf.Min( machineGunTurretCount, rocketTurretCount, mortarTurretCount );

            Stats[ StatType.NumberOfEachSetOfAllTurretsAliveSimultaniously ] = result;

            StatisticsChanged( );
        
    }

    public void UpdateNumberOfBuildingsAlive() {

        var towers = FindObjectsOfType<TowerScript>( );

        // Counts every TowerScript regardless of tag.
        Stats[ StatType.NumberOfBuildingsAlive ] = towers.Length;

        StatisticsChanged( );

    }

    public void UpdateNumberOfMachineGunTowersAlive() {

        var towers = FindObjectsOfType<TowerScript>();

        float count = 0f;
        foreach ( TowerScript t in towers ) {
            if ( t.gameObject.tag == "Machine Gun Tower" )
                count++;
        }
        Stats[ StatType.NumberOfMachineGunTowersAlive ] = count;

        StatisticsChanged();

    }

    /// <summary>
    /// The default bumps the general EnemiesKilled; callers may pass another stat to count instead.
    /// </summary>
    public void UpdateNumberOfEnemiesKilled(StatType aTypeOfEnemy = StatType.EnemiesKilled) {

        float value;
        Stats.TryGetValue( aTypeOfEnemy, out value );
        Stats[ aTypeOfEnemy ] = value += 1;

        StatisticsChanged();

    }

    public void UpdateNumberOfEnemiesKilledBySpecificWeapon( string aBulletTag ) {


        // An unmatched tag keeps StatType.None, so those kills build up under None.
        StatType weaponType = StatType.None;

        switch ( aBulletTag ) {
            case "Pistol Bullet":
            weaponType = StatType.KillsWithPistol;
            break;

            case "AK47 Bullet":
            weaponType = StatType.KillsWithAK47;
            break;

            case "M16 Bullet":
            weaponType = StatType.KillsWithM16;
            break;
            case "MP5 Bullet":
            weaponType = StatType.KillsWithMP5;
            break;
            case "Shotgun Bullet":
            weaponType = StatType.KillsWithShotgun;
            break;

            case "Rocket Launcher Bullet":
            weaponType = StatType.KillsWithRocketLauncher;
            break;

            case "Uzi Bullet":
            weaponType = StatType.KillsWithUZI;
            break;

            default:
            break;
        }

        float value;
        Stats.TryGetValue( weaponType, out value );
        Stats[ weaponType ] = value += 1;

        StatisticsChanged( );
    }
    public void UpdateNumberOfKillsWithWeapon( StatType aWeaponType ) {

        float value;
        Stats.TryGetValue( aWeaponType, out value );
        Stats[ aWeaponType ] = value += 1;

        StatisticsChanged( );
    }

    public void UpdateDistanceMoved( Vector3 aMovementVector ) {

        float value;
        Stats.TryGetValue( StatType.DistanceMoved, out value );
        // Adds the vector length divided by 1000, e.g. a 5-unit move adds 0.005.
        Stats[ StatType.DistanceMoved ] = value + ( aMovementVector.magnitude / 1000 );

        StatisticsChanged();
    }
    
}
