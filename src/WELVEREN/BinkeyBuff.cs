/*
 * Blocks eating and drinking while active by disabling both again in every DuringBuff call, and
 * plays insert and remove sounds through the character. On removal it releases every Binkey found
 * under the mouth position: each goes to the map's item parent with physics and colliders turned
 * back on. Eating and drinking are then restored.
 */
using UnityEngine;

/// <summary>
/// This buff prevents the Baby from eating and drinking
/// </summary>

namespace WELVEREN
{
    public class BinkeyBuff : Buff
    {
        Binkey binkey;
        string BinkeyInsert = "Binky_insert";
        string BinkeyRemove = "Binky_remove";
        protected override void ApplyBuff()
        {
            base.ApplyBuff();
            toBuff.PlaySound(BinkeyInsert);
        }

        protected override void DuringBuff()
        {
            base.DuringBuff();
            toBuff.SetCanEat(false);
            toBuff.SetCanDrink(false);
        }

        protected override void RemoveBuff()
        {
            // Searches all children of mouthPos, so zero, one or several Binkeys are each
            // released.
            Binkey[] binkeys = toBuff.bodyParts.mouthPos.GetComponentsInChildren<Binkey>();
            foreach(var Key in binkeys)
            {
                
                Key.transform.parent = Map.instance.ItemParent;
                Key.SetToNone();
                Key.SetKinematic(false);
                Key.colliders.Activate();
            }
            toBuff.SetCanEat(true);
            toBuff.SetCanDrink(true);
            base.RemoveBuff();
            toBuff.PlaySound(BinkeyRemove);
        }
    }
}
