/*
 * Keeps a player object's weapon choice, display name, building placement, weapon spawning and
 * damage or heal requests in step between its client and the server, using Commands that clients
 * send up and ClientRpcs and SyncVars that the server sends back out. Weapon changes flow from
 * EquipWeapon to CmdDisarm, which sets the synced weapon id on the server, and the WeaponChanged
 * hook then runs on clients to disarm or select the weapon. Start must run on the local player
 * before the static instance and the local* properties can be used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Prototype.NetworkLobby;
public class PHelp : NetworkBehaviour
{
	//this class handles most networkCommands
    //it should only be attached in the player object/ the object with persistent authority
	public  static PHelp instance;
    public FiringMechanism_InGame currentWeapon;

    /// <summary>
    /// Because this SyncVar has a hook, the hook does not get the value written for it, so
    /// WeaponChanged stores newId itself at its end.
    /// </summary>
    [SyncVar(hook = "WeaponChanged"), HideInInspector] public NetworkInstanceId currentWeaponNetid;
    [SyncVar, HideInInspector] public string playerName = string.Empty;
    [HideInInspector] public string _newid = string.Empty;

	/// <summary>
	/// Sending the id that is already current clears currentWeapon instead of selecting it again,
	/// so equipping the same weapon twice acts like a toggle.
	/// </summary>
	private void WeaponChanged(NetworkInstanceId newId)
    {
        _newid = newId.ToString();    
		if(currentWeaponNetid != newId)
        {
            List<FiringMechanism_InGame> fms = new List<FiringMechanism_InGame>(this.GetComponentsInChildren<FiringMechanism_InGame>(true));

            //remove from weapon holder un-pooled
            fms.ForEach(a =>
            {
                // Every weapon under this player, inactive ones included, gets the new id so each
                // can decide for itself whether to disarm.
                a.Disarm(newId);
            });
 
            //if this is player and also being hooked
            if(isLocalPlayer)
            {
                //replace the current weapon
                FiringMechanism_InGame fm = fms.Find(a => a.netId == newId);
                if(fm)
                {
                    // Only the local player's copy keeps a weapon reference; on other clients the
                    // list is still used to disarm, but currentWeapon is left as it was.
                    currentWeapon = fm;

                    //needs to be here for syncing clients
                    if(PlayerStatistics.instance)
                    {
                        PlayerStatistics.instance.ResetWeaponChangingStreak();
                    }

                }
                else
                {
                    //no current weapon
                    currentWeapon = null;
                }
            }
        }
        else
        {
            currentWeapon = null;
        }
        // Stored last, so the comparison at the top of the method still sees the old id.
        currentWeaponNetid = newId;
	}
	
    /// <summary>
    /// Depends on instance, which Start sets only on the local player's object, so these properties
    /// can only be read after that Start has run.
    /// </summary>
    public static PlayerHealth localHealth
    {
        get
        {
           return instance.GetComponentInChildren<PlayerHealth>();  
        }
    }
    public static PlayerInventory localInventory
    {
        get
        {
           return instance.GetComponentInChildren<PlayerInventory>();
        }
    }
    public static PlayerMovement localMovement
    {
        get
        {
            return instance.GetComponent<PlayerMovement>();
        }
    }

	private void Start()
	{
        if (isLocalPlayer)
        {
            // Set before the lobby lookup so other scripts that read PHelp.instance during the
            // same frame already find it.
            instance = this; //put here because otherwise other objects get a null ref attempting to get this instance

            LobbyManager _lm = FindObjectOfType<LobbyManager>();

            if(_lm)
            {
                List<LobbyPlayer> lps = new List<LobbyPlayer>(_lm.GetComponentsInChildren<LobbyPlayer>(true));

                // The lobby player with the same playerControllerId is taken as this player's
                // lobby entry, and its name is sent to the server.
                LobbyPlayer lp = lps.Find(a => a.playerControllerId == this.playerControllerId);

                if(lp)
                {
                    CmdSetName(lp.playerName);
                }
            }
        }
	}
    [Command]
    void CmdSetName(string _name)
    {
        // Runs on the server; the SyncVar then carries the name to every client.
        playerName = _name;
    }
	public void EquipWeapon( NetworkInstanceId weaponId)
	{
        
		if(isLocalPlayer)
		{
            // Sends nothing when the weapon is already current.
            if(currentWeaponNetid != weaponId)
            {   
                CmdDisarm(weaponId);        
            }    
		}
	}
    
    public void PlaceBuilding(GameObject go, Vector3 position, Quaternion rotation, GameObject player)
    {
        
        // The two Commands are sent in this order: the server reads go's item name to choose the
        // prefab before the second Command unspawns go.
        CmdPlaceBuilding(go,position,rotation, player);
        CmdUnSpawnBuilding(go);
        if(PlayerStatistics.instance)
        {
            //need to manually do this because buildings are initiated from a different class then the rest of the buildings and
            //it can't trigger OnStartAuthoity to update the stats
            PlayerStatistics.instance.UpdateNumberOfTinyBarricadesAlive();
            // These counters are refreshed right after the Commands are sent, on this client,
            // without waiting for the server's spawn.
            PlayerStatistics.instance.UpdateNumberOfLargeBarricadesAlive();
            PlayerStatistics.instance.UpdateNumberOfMachineGunTowersAlive();
            PlayerStatistics.instance.UpdateNumberOfEachTypeOfTurretAliveSimultaniously();
        }
    }

    [Command]
    void CmdPlaceBuilding(GameObject go, Vector3 position, Quaternion rotation, GameObject player)
    {
        // Picks the first registered spawn prefab whose SkillBarItem name matches the placed
        // object's, so go acts only as a template for the new building.
        GameObject go2 =Instantiate(NetworkManager.singleton.spawnPrefabs.Find(a => a.GetComponent<SkillBarItem>() && a.GetComponent<SkillBarItem>().itemName == go.GetComponent<SkillBarItem>().itemName),position,rotation);
        go2.GetComponent<FiringMechanism_InGame>().enabled = true;
		// Records the placing player's PHelp on the new building.
		go2.GetComponent<FiringMechanism_InGame>()._Player = player.GetComponentInChildren<PHelp>(true); //players never get unspawned so this should be ok

        // Spawning comes before the Rpc call so clients already have the new object when
        // RpcPlaceBuilding reaches them.
        NetworkServer.Spawn(go2);

        go2.GetComponent<FiringMechanism_InGame>().RpcPlaceBuilding(go2,position,rotation,player);

    }
    [Command]
    void CmdUnSpawnBuilding(GameObject go)
    {
        NetworkServer.UnSpawn(go);
    }

	[Command] private void CmdDisarm(NetworkInstanceId wepid)
	{
        currentWeaponNetid = wepid;  
    }

	[Command] public void CmdShoot(NetworkInstanceId weaponId, float dmg)
	{
        //using an rpc here, even tho this will be called multiple times to all clients it seems like assigning rp to the gun is difficult
        //and causes lots of nullRefs. maybe it is better to do it this way anyways
        RpcShoot(weaponId, dmg);
	}
	/// <summary>
	/// Runs on every client, which fires the weapon through _ShootNoCheck with the damage the
	/// shooter sent.
	/// </summary>
	[ClientRpc] private void RpcShoot(NetworkInstanceId weaponId, float dmg)
	{
        FiringMechanism_InGame fm = ClientScene.objects[weaponId].GetComponent<FiringMechanism_InGame>();
        if (fm)
        {
            fm._ShootNoCheck(dmg);
            
        }
        else
        {
            Debug.Log(weaponId.ToString());
        }
            
        
	}

    
    public void GetWeapon(string weaponName,NetworkInstanceId netid)
    {
        CmdGetWeapon(weaponName, netid);
    }

    [Command]
    private void CmdGetWeapon(string weaponName, NetworkInstanceId netid)
    {
        GameObject go;
        
        // Only the first prefab with a matching name is spawned because of the break; if no name
        // matches, nothing is spawned and no Rpc is sent.
        for (int i = 0; i < NetworkManager.singleton.spawnPrefabs.Count; i++)
        {
            SkillBarItem sbi = NetworkManager.singleton.spawnPrefabs[i].GetComponent<SkillBarItem>();
            if(sbi && sbi.itemName == weaponName)
			{
                go = sbi.gameObject;
                GameObject go2 = Instantiate(go);
                NetworkServer.Spawn(go2);
                
				RpcGetWeapon(go2,netid);
                break;
			} 
        }
    }
	[ClientRpc] private void RpcGetWeapon(GameObject weaponGo, NetworkInstanceId netid)
	{
        // Finds the owner by scanning every NetworkIdentity in the scene for the id that was
        // passed in.
        List<NetworkIdentity> nids = new List<NetworkIdentity>(FindObjectsOfType<NetworkIdentity>());
        NetworkIdentity nid = nids.Find(a=>a.netId == netid);
        GameObject owner = null;
        if (nid)
        {
            owner = nid.gameObject;
        }
        
        if(owner)
        {
            WeaponSpawPosition wsp = owner.GetComponentInChildren<WeaponSpawPosition>(true);
            if(wsp)
            {
                // Attaching the weapon to the owner's spawn point and resetting its local
                // transform puts it in the hand position on each client.
                weaponGo.transform.SetParent(wsp.transform);

                weaponGo.transform.localPosition = Vector3.zero;
                weaponGo.transform.localScale = Vector3.one;
                weaponGo.transform.localRotation = Quaternion.identity;
                FiringMechanism_InGame fm = weaponGo.GetComponent<FiringMechanism_InGame>();
                // Start is called here directly, after the weapon has been parented.
                fm.Start();
            }
            else
            {
                // Only this client's copy is destroyed; the server's spawned object is not
                // affected.
                Destroy(weaponGo);
            }
            
        }
        else
        {
            Debug.Log("no temp");
        }
        
	}

    [Command]
    public void CmdDropPickUp( Vector3 pos, GameObject drop)
    {
        GameObject go = Instantiate(drop);
        go.transform.position = pos;       
        NetworkServer.Spawn(go);
    }

    public GameObject moneyPref;
    [Command]
    public void CmdDropMoney(Vector3 pos, int amount)
    {
        // Spawns one money object per unit at the same position, so an amount of 5 gives five
        // objects and an amount of zero or less gives none.
        for (int i = 0; i < amount; i++)
        {
            GameObject go = Instantiate(moneyPref);
            go.transform.position = pos;
            NetworkServer.Spawn(go);
        }
      
    }
    [Command]
    public void CmdDealDamageToEnemy(NetworkInstanceId enemyId, float dmg, Vector3 direction, float _forceMultipler)
    {
        GameObject go = ClientScene.FindLocalObject(enemyId);
        if(go)
        {
            // The server looks up the enemy by its network id and passes the damage to that
            // enemy's own Command.
            go.GetComponent<EnemyHealth>().CmdOnDamaged(dmg, direction, _forceMultipler);
        }
    }
    [Command]
    public void CmdDealDamageToIHealth(NetworkInstanceId ihId, float dmg)
    {
        GameObject go = ClientScene.FindLocalObject(ihId);
        if(go)
        {
            go.GetComponent<IHealth>().CmdRegisterDamaged(dmg);
        }
    }

    [Command]
    public void CmdChooseTarget(NetworkInstanceId enemyId, NetworkInstanceId targetId)
    {
        GameObject go = ClientScene.FindLocalObject(enemyId);
        if(go)
        {
            // The server picks up the target choice and sends it to every client through the
            // enemy's Rpc.
            go.GetComponent<EnemyMover>().RpcChooseTarget(targetId);
        }
    }

    public void DealDamageToMe(float dmg)
    {
        CmdDealDamageToMe(dmg);
    }


    [Command]
    public void CmdDealDamageToMe(float dmg)
    {
        // Damage is applied to the server's copy of this player's PlayerHealth.
        GetComponentInChildren<PlayerHealth>().OnDamaged(dmg);
    }

    [Command]
    public void CmdHealMyBuilding(NetworkInstanceId ihId, float _health)
    {
        GameObject go = ClientScene.FindLocalObject(ihId);
        if(go)
        {
            // The value sent is passed to SetHealth as it is, not added to the building's current
            // health.
            go.GetComponent<IHealth>().SetHealth(_health);
        }
    }
}
