/*
 * A purchase that unlocks an ammo type. The type counts only when it lies strictly between the
 * UnfiredTypes and FiredTypes markers. In that case its name is appended to the base label and
 * buying unlocks it, and Start marks the item as already taken if the type is already unlocked.
 */
using UnityEngine;

[AddComponentMenu("Interactions/Buy Bullets")]
public class BuyBulletsInteraction : BuyInteraction
{
    public BulletManager.AmmoType ammoType = BulletManager.AmmoType.Empty;

    public override void Start()
    {
        base.Start();

        if (ammoType > BulletManager.AmmoType.UnfiredTypes && ammoType < BulletManager.AmmoType.FiredTypes && BulletManager.IsAmmoTypeUnlocked(ammoType))
        {
            hasBeenPickedUp = true;
        }
    }

    public override string GetInteractionName()
    {
        string retVal = base.GetInteractionName() + " ";

        if (ammoType > BulletManager.AmmoType.UnfiredTypes && ammoType < BulletManager.AmmoType.FiredTypes)
        {
            retVal += BulletManager.GetAmmoTypeName(ammoType);
        }

        return retVal;
    }

    protected override void DoBuy(GameObject activatorObj)
    {
        base.DoBuy(activatorObj);

        if (ammoType > BulletManager.AmmoType.UnfiredTypes && ammoType < BulletManager.AmmoType.FiredTypes)
        {
            BulletManager.UnlockAmmoType(ammoType);
        }
    }
}
