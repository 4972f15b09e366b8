/*
 * A trigger pickup that grants money to a player collider which is not itself a SkillBarItem, then
 * asks MHelp to remove its root object.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MoneyPickup : IPickup {

	public int minimum = 10;
	public int maximum = 20;

	void OnTriggerEnter(Collider collider){
		PlayerInventory pi = collider.gameObject.GetComponentInParent<PlayerInventory> ();

		SkillBarItem sbi = collider.GetComponent<SkillBarItem> ();

		// just to be safe, be careful with weapons
		if (!!pi && ! sbi) {

			if (pi.isLocalPlayer) {
				// The integer Random.Range excludes maximum, so the defaults give 10 to 19.
				int newMoney = Random.Range (minimum, maximum);
				pi.OnMoneyChanged (newMoney);
			}

			// remove
			MHelp.instance.OnMoneyPickUp (transform.root.gameObject);

		}
	}

}
