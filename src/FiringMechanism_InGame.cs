using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Fires a weapon or a tower: magazine, reserve, fire rate and reload. A shot goes through the owner's PHelp, so every
/// client spawns the bullet.
/// </summary>
public class FiringMechanism_InGame : NetworkBehaviour {

    [Header("Its tag names the weapon for the statistics")]
    public GameObject Bullet;
    public GameObject muzzleFlash;
    public float damage = 10f;
    [Header("Shots a second")]
    public float fireRate = 4f;
    public int magazineSize = 10;
    public int currentMagazine = 10;
    public int maxAmmo = 100;
    public int currentAmmo = 50;
    public bool isInfiniteAmmo;
    public float reloadTime = 1f;
    public bool isReloading;
    public bool isEquiped;
    public bool isBuilding;
    public bool isPassive;
    public bool instakill;
    public PHelp _Player;

    private float nextShot;
    private bool isOnItemBar;

    /// <summary>
    /// Public, because PHelp calls it again after parenting a new weapon to the player.
    /// </summary>
    public void Start() {
        if (!_Player) {
            _Player = GetComponentInParent<PHelp>();
        }
        if (!_Player || !GetComponentInParent<PlayerInventory>() || !_Player.isLocalPlayer) {
            return;
        }

        SkillBarItem sbi = GetComponent<SkillBarItem>();
        if (!isOnItemBar && sbi && ItemBar.instance) {
            isOnItemBar = true;
            ItemBar.instance.AddSkillBarItem(sbi);
        }
        // Weapons keep the owned-weapons statistic up to date themselves.
        if (PlayerStatistics.instance && PHelp.instance) {
            PlayerStatistics.instance.UpdateCurrentlyOwnedWeapons();
        }
        Disarm(_Player.currentWeaponNetid);
    }

    public void Shoot() {
        if (!enabled || isReloading || Time.time < nextShot) {
            return;
        }
        if (currentMagazine <= 0) {
            Reload();
            return;
        }
        currentMagazine--;
        nextShot = Time.time + 1f / fireRate;
        _Player.CmdShoot(netId, damage);
    }

    public void _ShootNoCheck(float dmg) {
        GameObject bullet = Instantiate(Bullet, transform.position, transform.rotation);
        BulletScript bs = bullet.GetComponent<BulletScript>();
        bs._Weapon = this;
        bs.damage = dmg;
        if (muzzleFlash) {
            Instantiate(muzzleFlash, transform.position, transform.rotation);
        }
    }

    public void Reload() {
        if (isReloading || currentMagazine >= magazineSize || (!isInfiniteAmmo && currentAmmo <= 0)) {
            return;
        }
        StartCoroutine(DoReload());
    }

    IEnumerator DoReload() {
        isReloading = true;
        yield return new WaitForSeconds(reloadTime);
        int moved = magazineSize - currentMagazine;
        if (!isInfiniteAmmo) {
            moved = Mathf.Min(moved, currentAmmo);
            currentAmmo -= moved;
        }
        currentMagazine += moved;
        isReloading = false;
    }

    /// <summary>
    /// Only the weapon with the given netId stays equipped and shown. A building item shows its preview while equipped and
    /// hides it again when put away.
    /// </summary>
    public void Disarm(NetworkInstanceId id) {
        bool wasEquiped = isEquiped;
        isEquiped = netId == id;
        TowerScript tower = GetComponent<TowerScript>();
        if (isBuilding && tower) {
            if (isEquiped) {
                tower.Show();
            } else if (wasEquiped) {
                tower.DeActive();
            }
        } else {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
                r.enabled = isEquiped;
            }
        }
    }

    /// <summary>
    /// On the placed copy: the owner is set, and the tower's hooks place and arm it.
    /// </summary>
    [ClientRpc]
    public void RpcPlaceBuilding(GameObject go, Vector3 position, Quaternion rotation, GameObject player) {
        go.GetComponent<FiringMechanism_InGame>()._Player = player.GetComponentInChildren<PHelp>(true);
        TowerScript tower = go.GetComponent<TowerScript>();
        tower.position = position;
        tower.rotation = rotation;
        tower.isPlaced = true;
    }
}
