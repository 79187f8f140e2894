/*
 * Keeps one bool per item button recording whether that item is enabled, and shows the state by
 * swapping button colours and toggling the button's second child. SetOptions applies a whole
 * array, pushing each entry to ItemManager as ON or OFF and setting the spawn rate, while
 * GetOptions returns the array itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
	public class ItemSelectionScreen : MonoBehaviour
	{
        public Button[] itemButtons;
        public ColorBlock onColors;
        public ColorBlock offColors;

        bool[] syncOptions;

        public void Initialize()
        {
            // Every item starts enabled; this must run before SetItemState, which writes into this
            // array.
            syncOptions = new bool[itemButtons.Length];
            for(int i = 0; i < itemButtons.Length; i++)
            {
                syncOptions[i] = true;
            }
        }

        /// <summary>
        /// Takes in the id, and changes the button state and the synced option.
        /// </summary>
        public void SetItemState(int id, bool state)
        {
            // The second child is shown only while the item is off.
            itemButtons[id].transform.GetChild(1).gameObject.SetActive(!state);

            if (state)
            {
                itemButtons[id].colors = onColors;
                syncOptions[id] = true;
            }
			else
			{
				itemButtons[id].colors = offColors;
				syncOptions[id] = false;
			}
		}

        public bool[] GetOptions()
        {
            return syncOptions;
        }

        public void SetOptions(bool[] options, ItemManager.ItemSpawnRate rate)
        {
            // Stores the caller's array without copying it, and its length drives the loop, so it
            // must not be longer than itemButtons.
            syncOptions = options;
            for (int i = 0; i < options.Length; i++)
            {

                ItemManager.instance.ChangeItemSpawnState(i, options[i] ? ItemManager.ItemSpawnState.ON : ItemManager.ItemSpawnState.OFF);
                SetItemState(i, options[i]);
            }

            ItemManager.instance.currentRate = rate;
        }
    }
}
