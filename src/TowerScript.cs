/*
 * Runs a placeable, networked tower that targets the nearest live enemy in range and fires at it.
 * Synced placement, position and rotation values arrive through hook methods, which also mirror
 * each value into a string field. Placement unlocks the tower: Start, Active and ActivateWeaponry
 * run in turn. After that, Update aims and shoots, while a once-a-second coroutine picks the
 * target. When health reaches zero, the tower deals falloff damage to nearby enemies and destroys
 * its root object.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;

public class TowerScript : IHealth {

	FiringMechanism_InGame weapon;
	public Transform turretToRotate;
	[HideInInspector]
	public EnemyHealth target;
	SphereCollider col;
	List<EnemyHealth> enemies = new List<EnemyHealth>();

	public GameObject baseObject;
	public GameObject UICanvas;

	bool retargeting;
	[HideInInspector]
	public bool isActive = false;

	public Collider _collider;

	[HideInInspector]
	public string placedString = string.Empty;
	[HideInInspector]
	[SyncVar(hook="gotPlaced")]
	public bool isPlaced;

	[HideInInspector]
	public string posString = string.Empty;
	[HideInInspector]
	[SyncVar(hook="setPos")]
	public Vector3 position = Vector3.zero;
	
	[HideInInspector]
	public string rotString = string.Empty;
	[HideInInspector]
	[SyncVar(hook="setRot")]
	public Quaternion rotation = default(Quaternion);
	
	void setRot (Quaternion value) {
		rotation = value;
		transform.rotation = rotation;
		rotString = value.ToString();
	}
	void setPos (Vector3 value) {
		position = value;
		transform.position = position;
		posString = value.ToString();
	}

	/// <summary>
	/// Placing destroys the placement script, enables the range collider and re-runs Start, so
	/// health resets to maxHealth at that point. The tower joins TowerCounter only if its weapon
	/// belongs to PHelp.instance and is not passive, and only once.
	/// </summary>
	void gotPlaced(bool value) {
		isPlaced = value;

		if(isPlaced) {

			BuildingPlacementScript script = GetComponent<BuildingPlacementScript>();
			if(col) col.enabled = true;
			if(script) Destroy(script);
			
			Start();
			
			Active();
			ActivateWeaponry();
		}

		placedString = value.ToString();
		if(weapon._Player == PHelp.instance && !weapon.isPassive && !TowerCounter.instance.towers.Contains(this)) TowerCounter.instance.towers.Add(this);
	}
	
	[Space]
	[Header("On Death")]
	public GameObject deathEffect;
	public AnimationCurve deathDmgFallOff;
	public float deathDmgRadius = 3f;
	

	/// <summary>
	/// A tower held by a PlayerInventory parent has its base hidden and its weapon and UI disabled.
	/// </summary>
	public void Start()
	{
		SetHealth(maxHealth);
		weapon = GetComponentInParent<FiringMechanism_InGame>();
		if (!weapon) Debug.Log("need firingmechanism");
		col = GetComponent<SphereCollider>();

		if (GetComponentInParent<PlayerInventory>())
		{
			baseObject.SetActive(false);
			weapon.enabled = false;
			UICanvas.SetActive(false);
		}

		if(isPlaced) {
			BuildingPlacementScript script = GetComponent<BuildingPlacementScript>();
			if(script) Destroy(script);
			
			Active();
			ActivateWeaponry();
		}
	}

	public void Show() {
		baseObject.SetActive(true);
	}

	public void DeActive () {
		baseObject.SetActive(false);
		UICanvas.SetActive(false);
		weapon.enabled = false;
		isActive = false;
		GetComponent<NavMeshObstacle>().enabled = false;
	}

	public void Active () {
		// Passing true includes renderers on inactive children, so hidden parts become visible
		// again.
		List<Renderer> rends = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
		rends.ForEach(a => a.enabled = true);

		weapon = GetComponent<FiringMechanism_InGame>();
		baseObject.SetActive(true);
		UICanvas.SetActive(false);
		GetComponent<NavMeshObstacle>().enabled = true;
	}

	public void ActivateWeaponry () {
		weapon = GetComponent<FiringMechanism_InGame>();
		weapon.enabled = true;

		UICanvas.SetActive(true);

		// Passive weapons leave isActive false, so Update never aims or shoots for them.
		isActive = !weapon.isPassive;
		if(_collider) _collider.enabled = true;

	}

	public void OnDamaged(float dmg) {
		// An unplaced tower ignores damage.
		if(!isPlaced) return;
		SetHealth(health - dmg);
	}

	public override void OnHealthChanged () {

		if(health <= 0) {
			if(deathEffect) Instantiate(deathEffect, transform.position, transform.rotation);
			
			List<EnemyHealth> enemies = new List<EnemyHealth>(FindObjectsOfType<EnemyHealth>());
			for (int i = 0; i < enemies.Count; i++) {
				float dist = Vector3.Distance(enemies[i].transform.position, transform.position);
				if(dist <= deathDmgRadius) {
					EnemyHealth enemy = enemies[i];
					// The curve is sampled at the normalised distance: with radius 3, an enemy 1.5
					// away uses the curve's value at 0.5 as its multiplier.
					float dmgMultiply = deathDmgFallOff.Evaluate(dist / deathDmgRadius);
					enemy.OnHit(null, dmgMultiply, Vector3.zero, Vector3.zero, 1f);
				}
			}
			Destroy(transform.root.gameObject);
		}
	}

	System.Collections.IEnumerator DoRetargeting () {

		while (Application.isPlaying) {
			
			yield return new WaitForSeconds (1);
			// Every second, a target that is missing, dead, friendly, untargetable or beyond the
			// collider radius triggers a new search.
			if (!target || target.isDead || target.isFriend || !target.isTargetable || Vector3.Distance(target.transform.position, transform.position) > col.radius) _Retarget ();
		}
	}
	
	void Update () {

		if(!isActive) return;
		
		// The flag makes sure only one retargeting coroutine is started.
		if(!retargeting) {
			StartCoroutine (DoRetargeting ());
			retargeting = true;
		}

		// The range is checked again each frame, because the target can leave range between the
		// one-second checks.
		if(target && Vector3.Distance(target.transform.position, transform.position) <= col.radius) {
			turretToRotate.LookAt(target.transform.position);
			weapon.Shoot();
		}
	}
	
	void _Retarget () {
		enemies.Clear();
		enemies = new List<EnemyHealth>(FindObjectsOfType<EnemyHealth>());

		if (enemies.Count > 0) {
			// Dead and null enemies are dropped, then those outside the radius, and the rest are
			// sorted nearest first. The target becomes the nearest enemy, or null if none is in
			// range.
			enemies = enemies.FindAll(a => a != null && !a.isDead);
			enemies = enemies.FindAll(a => Vector3.Distance(a.transform.position, transform.position) <= col.radius);

			if(enemies.Count > 0) {
				enemies.Sort((EnemyHealth a, EnemyHealth b) => Vector3.Distance(a.transform.position, transform.position).CompareTo(Vector3.Distance(b.transform.position, transform.position)));
				target = enemies[0];
			} else target = null;
		}
	}

	public void OnTriggerEnter (Collider other) {
		EnemyHealth health = other.gameObject.GetComponentInParent<EnemyHealth>();
		if(health) {
			if(!enemies.Contains(health)) enemies.Add(health);
		}
	}

	public void OnTriggerExit (Collider other) {
		EnemyHealth health = other.gameObject.GetComponentInParent<EnemyHealth>();
		if(health) {
			if(enemies.Contains(health)) enemies.Remove(health);
		}
	}
}
