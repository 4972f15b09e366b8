/*
 * Runs the networked day/night cycle and copies its tunable lighting values into the scene every
 * frame, in the editor as well. A client that changes the part of the day updates its own flag and
 * asks the server to act. The server looks at every PlayerHealth: if none is alive, all clients
 * show the game-over canvas; otherwise each client sets the Animator's "Day" bool and respawns the
 * players. The round wait time reaches the server and the clients through a command and an RPC,
 * and each side then counts it down in Update.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

[ExecuteInEditMode]
[NetworkSettings(sendInterval = 1, channel = 1)]
public class DayNightEffects : NetworkBehaviour
{
    /// <summary>
    /// OnEnable assigns this, so it points to the most recently enabled instance.
    /// </summary>
    public static DayNightEffects instance;
    public UnityStandardAssets.ImageEffects.GlobalFog globalFog;
    public Light dayDirectionalLight;
    public Light nightDirectionalLight;
    public float globalFogDensity = 1.57f;
    public float dayLightIntensity = 0.2f;
    public float nightLightIntensity = 1.77f;
    public Color fogColor;
    public Transform campfireEffect;
    public Light campfireLight;
    public float campfireYScale = 1.0f;
    public float campfireRange = 1.0f;
    /// <summary>
    /// SetPartOfTheDay compares against this flag, so a repeated call with the same value sends
    /// nothing.
    /// </summary>
    public bool isDayCurrently = false;
    public int nightsSurvived = 0;
    public float waitTillNextRound = 0;
    public float enemyHpScale = 1f;

    void Start ()
    {
        // Copies the Animator's starting state so the first comparison is correct.
        isDayCurrently = GetComponent<Animator>().GetBool("Day");
    }

    public void SetNightsSurvived(int survivedNight)
    {
        nightsSurvived = survivedNight;
    }

    void OnEnable()
    {
        instance = this;
    }

    public void SetWaitTime(float waitTime)
    {
        CmdSetWaitTime(waitTime);
    }

    [Command]
    public void CmdSetWaitTime(float waitTime)
    {
        RpcSetWaitTime(waitTime);
        // The RPC updates the clients, and this line sets the server's own copy.
        waitTillNextRound = waitTime;
    }

    [ClientRpc]
    public void RpcSetWaitTime(float waitTime)
    {
        waitTillNextRound = waitTime;
    }

    public void SetPartOfTheDay(bool isDay)
    {
        if(isDayCurrently != isDay)
        {
            isDayCurrently = isDay;
            Cmd_SetPartOfTheDay();
        }
    }

    [Command]
    void Cmd_SetPartOfTheDay()
    {
        List<PlayerHealth> players = new List<PlayerHealth>(FindObjectsOfType<PlayerHealth>());
        // Exists is false both when all players are dead and when there are no players, so an
        // empty list also ends the game.
        if (!players.Exists(a => !a.isDead))
        {
            Rpc_AllLost();
        }
        else
        {
            Rpc_SetPartOfTheDay(isDayCurrently);
        }
    }

    [Command]
    public void Cmd_CheckGameOver()
    {
        List<PlayerHealth> players = new List<PlayerHealth>(FindObjectsOfType<PlayerHealth>());
        if (!players.Exists(a => !a.isDead))
        {
            Rpc_AllLost();
        }
    }

    [ClientRpc]
    void Rpc_SetPartOfTheDay(bool state)
    {
        List<PlayerHealth> players = new List<PlayerHealth>(FindObjectsOfType<PlayerHealth>());
        GetComponent<Animator>().SetBool("Day", state);
        // Each switch respawns every player on each client.
        players.ForEach(a => a.Respawn());
        if(!isDayCurrently && PlayerStatistics.instance)
            PlayerStatistics.instance.UpdateMoneySpentDuringOneDay(0, true);
    }

    [ClientRpc]
    void Rpc_AllLost()
    {
        GameOverCanvas.instance.Show();
    }

    void Update () 
    {
        // Counts down only while the value is positive, so it can stop slightly below zero; for
        // example, 0.01 left with a 0.016 frame leaves -0.006.
        if (waitTillNextRound > 0)
            waitTillNextRound -= Time.deltaTime;
        if (globalFog)
            globalFog.heightDensity = globalFogDensity;
        if (dayDirectionalLight)
            dayDirectionalLight.intensity = dayLightIntensity;   
        if (nightDirectionalLight)
            nightDirectionalLight.intensity = nightLightIntensity;   
        if (campfireEffect)
            campfireEffect.localScale = campfireYScale*Vector3.one;
        if (campfireLight)
            campfireLight.range = campfireRange;
        RenderSettings.fogColor = fogColor;

        if (nightDirectionalLight && dayDirectionalLight)
        {
            // Adds the two lights' colours, each weighted by its intensity. White lights at 1.77
            // and 0.2 give 1.97 per channel, which is above 1.
            Color sum = nightDirectionalLight.color * nightDirectionalLight.intensity + dayDirectionalLight.color * dayDirectionalLight.intensity;
            Shader.SetGlobalColor("_LightSum", sum);
        }
    }
}
