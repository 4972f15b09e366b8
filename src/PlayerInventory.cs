/*
 * Networked inventory holding the player's money and the money-spending state read by
 * PlayerStatistics. The local player's component publishes itself as the static instance in Awake
 * and again every frame. The spending fields are static, so all inventories in the process share
 * them. OnMoneyChanged applies a signed amount and updates the spending and saving-streak
 * statistics.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerInventory : NetworkBehaviour
{
    public static PlayerInventory instance = null;

    [SerializeField] int money;

    static bool hasSpentMoneyThisDay = false;
    static int daysSinceSpentMoney = 0;

    void Awake()
    {
        if (isLocalPlayer)
        {
            instance = this;
        }
    }

    void Update()
    {
        if (isLocalPlayer)
        {
            instance = this;
        }

        if (isLocalPlayer && PlayerStatistics.instance)
        {
            PlayerStatistics.instance.UpdateNumberOfActivePowerUps();
            // Reported on every frame in which the local inventory has no InstakillBuff.
            if (PHelp.localInventory.gameObject.GetComponent<InstakillBuff>() == null)
            {
                PlayerStatistics.instance.UpdateKillsWithInstaKillPowerup(true);
            }
        }
    }

    public void OnMoneyChanged(int amount)
    {
        if (amount < 0)
        {
            // Any negative amount marks the day as spent, and the streak below stays reset until
            // SetHasSpentMoneyThisDay clears the flag.
            hasSpentMoneyThisDay = true;

            if(PlayerStatistics.instance)
                PlayerStatistics.instance.UpdateMoneySpentDuringOneDay(amount, false);
        }

        money += amount;

        // E.g. +50 with no spending yet adds 50 to the streak; after a -20 purchase, every call
        // passes 0 with true instead.
        if (hasSpentMoneyThisDay == false)
        {
            if (PlayerStatistics.instance)
                PlayerStatistics.instance.UpdateCurrentMoneySavingStreakInGold(amount, false);
        }
        else
        {
            if (PlayerStatistics.instance)
                PlayerStatistics.instance.UpdateCurrentMoneySavingStreakInGold(0, true);
        }
    }

    public bool GetHasSpentMoneyThisDay()
    {
        return hasSpentMoneyThisDay;
    }

    public void SetHasSpentMoneyThisDay(bool aState)
    {
        hasSpentMoneyThisDay = aState;
    }

    public int GetDaysSinceSpentMoney()
    {
        return daysSinceSpentMoney;
    }

    public void SetDaysSinceSpentMoney(int aNumber)
    {
        daysSinceSpentMoney = aNumber;
    }

    public int GetMoney()
    {
        return money;
    }
}
