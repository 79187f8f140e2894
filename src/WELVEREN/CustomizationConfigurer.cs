/*
 * Lays out one customization menu for each local party member, from one to four, and rebuilds the
 * layout on enable and whenever a member is added or removed. Menus are cloned lazily from a
 * hidden reference into a four-slot array, so each slot keeps its instance across rebuilds.
 * ConfigureMenu moves the menus between two horizontal rows, binds each menu to its party member,
 * hides the slots that are not needed and then chooses a cell size. The party events are
 * subscribed in OnEnable and unsubscribed in OnDisable, so the static events do not call into this
 * object while it is disabled.
 */
namespace WELVEREN
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;
    using Homebrew;

    public class CustomizationConfigurer : MonoBehaviour
    {
        [SerializeField] private Customization_Menu reference;
        /// <summary>
        /// Slot index matches the party member index, from 0 to 3. A slot stays null until that
        /// party size first needs it.
        /// </summary>
        [SerializeField, Foldout("Generated")] private Customization_Menu[] menus = new Customization_Menu[4];
        [SerializeField] private VerticalLayoutGroup column;
        [SerializeField] private HorizontalLayoutGroup row;
        [SerializeField] private HorizontalLayoutGroup row1;
        private int bigCellSize = 120;
        private int smallCellSize = 55;
        private void OnEnable()
        {
            reference.gameObject.SetActive(false);
            // The argument is ignored by ConfigureMenu, because the layout depends only on
            // PartySize, so null is enough for the first build.
            ConfigureMenu(null);
            PartyManager.onPlayerAdded += ConfigureMenu;
            PartyManager.onPlayerRemoved += ConfigureMenu;
        }
        private void OnDisable()
        {
            PartyManager.onPlayerAdded -= ConfigureMenu;
            PartyManager.onPlayerRemoved -= ConfigureMenu;
        }
        private Customization_Menu GetMenu(int id)
        {
            if (menus[id] == null)
            {
                // The clone goes under the reference's parent and must be activated, because the
                // reference was hidden in OnEnable and clones copy that state. GenerateMenu runs
                // once for each slot, when that slot is first created.
                menus[id] = Instantiate(reference, reference.transform.parent);
                menus[id].gameObject.SetActive(true);
                menus[id].GenerateMenu();
            }
            return menus[id];
        }
        private void ConfigureMenu(PartyMember p)
        {
            // A party size outside 1 to 4 matches no branch. The previous layout then stays, but
            // the cell-size step below still runs.
            if (PartyManager.PartySize == 1)
            {
                GetMenu(0).ActivateForPartyMember(PartyManager.instance.PartyMembers[0]);
                GetMenu(0).gameObject.SetActive(true);
                // The null-conditional calls skip slots that have never been created.
                menus[1]?.gameObject.SetActive(false);
                menus[2]?.gameObject.SetActive(false);
                menus[3]?.gameObject.SetActive(false);
                row1.gameObject.SetActive(false);
            }
            else if (PartyManager.PartySize == 2)
            {
                GetMenu(0).gameObject.SetActive(true);
                GetMenu(0).ActivateForPartyMember(PartyManager.instance.PartyMembers[0]);
                GetMenu(1).gameObject.SetActive(true);
                // Menu 0 is never moved and stays under the reference's parent. From two members
                // on, the later menus are moved into the rows.
                GetMenu(1).transform.parent = row1.transform;
                GetMenu(1).ActivateForPartyMember(PartyManager.instance.PartyMembers[1]);
                menus[2]?.gameObject.SetActive(false);
                menus[3]?.gameObject.SetActive(false);
                row1.gameObject.SetActive(true);
            }
            else if (PartyManager.PartySize == 3)
            {
                GetMenu(0).ActivateForPartyMember(PartyManager.instance.PartyMembers[0]);
                GetMenu(0).gameObject.SetActive(true);
                GetMenu(1).gameObject.SetActive(true);
                GetMenu(1).transform.parent = row.transform;
                GetMenu(1).ActivateForPartyMember(PartyManager.instance.PartyMembers[1]);
                GetMenu(2).gameObject.SetActive(true);
                GetMenu(2).transform.parent = row1.transform;
                GetMenu(2).ActivateForPartyMember(PartyManager.instance.PartyMembers[2]);
                menus[3]?.gameObject.SetActive(false);
                row1.gameObject.SetActive(true);
            }
            else if (PartyManager.PartySize == 4)
            {
                GetMenu(0).ActivateForPartyMember(PartyManager.instance.PartyMembers[0]);
                GetMenu(0).gameObject.SetActive(true);
                GetMenu(1).gameObject.SetActive(true);
                GetMenu(1).transform.parent = row.transform;
                GetMenu(1).ActivateForPartyMember(PartyManager.instance.PartyMembers[1]);
                GetMenu(2).gameObject.SetActive(true);
                GetMenu(2).transform.parent = row1.transform;
                GetMenu(2).ActivateForPartyMember(PartyManager.instance.PartyMembers[2]);
                GetMenu(3).gameObject.SetActive(true);
                GetMenu(3).transform.parent = row1.transform;
                GetMenu(3).ActivateForPartyMember(PartyManager.instance.PartyMembers[3]);
                row1.gameObject.SetActive(true);
            }
            // The row's active state is not changed here, so this test depends on how row1 was set
            // above. In a solo party row1 is hidden, the test fails and menu 0 gets the big 120
            // cell. When both rows are active, every created menu, including hidden ones, gets the
            // small 55 cell.
            if (row.gameObject.activeSelf && row1.gameObject.activeSelf)
            {
                menus[0]?.SetGridElementSize(smallCellSize);
                menus[1]?.SetGridElementSize(smallCellSize);
                menus[2]?.SetGridElementSize(smallCellSize);
                menus[3]?.SetGridElementSize(smallCellSize);
            }
            else
            {
                // Only the first menu is resized in this branch. It is not null here for party
                // sizes 1 to 4, because GetMenu(0) created it above.
                menus[0].SetGridElementSize(bigCellSize);
            }
        }
    }
}
