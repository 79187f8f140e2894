/*
 * Arrow selector over item spawn rates. It tints its label with the spawner's color for the chosen
 * rate, indexing Colors by the enum's integer value, and plays the matching intensity sound only
 * on non-silent changes.
 */
using UnityEngine;
using UnityEngine.UI;
using WELVEREN;

public class ItemSpawnRate_ArrowSelection : ArrowSelection<ItemSpawner.ItemSpawnRate>
{
    public override void SetSelectionSilent(ItemSpawner.ItemSpawnRate toSelect)
    {
        base.SetSelectionSilent(toSelect);
        // A silent set still recolors the label but plays no sound.
        selected_item_text.color = ItemSpawner.instance.Colors[(int)toSelect];
    }

    protected override void UpdateSelection(ItemSpawner.ItemSpawnRate selection)
    {
        base.UpdateSelection(selection);
        selected_item_text.color = ItemSpawner.instance.Colors[(int)selection];
        ItemToggleButton.PlaySound(selection);
    }
}
