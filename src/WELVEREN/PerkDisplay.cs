/*
 * Shows up to two perk icons for a character type. Perk ids come either from a party member's save
 * data or from a lobby player's network properties. An id of -1 marks an empty slot and hides its
 * image; any other id indexes the baby or daddy perk list, and the icon sprite is loaded from
 * Resources by that perk's path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class PerkDisplay : MonoBehaviour
    {
        [SerializeField] private Perk_List daddy_perks;
        [SerializeField] private Perk_List baby_perks;

        [SerializeField] private Image perkOne;      
        [SerializeField] private Image perkTwo;

        public void Display(PartyMember member, CharacterType type)
        {
            // Any type other than Baby reads the daddy perk slots.
            int perk_one_id = (type == CharacterType.Baby) ? member.GameSaveData.CustomizationSave.babyPerkOne : member.GameSaveData.CustomizationSave.daddyPerkOne;
            int perk_two_id = (type == CharacterType.Baby) ? member.GameSaveData.CustomizationSave.babyPerkTwo : member.GameSaveData.CustomizationSave.daddyPerkTwo;

            Perk_Data data_one = null;
            Perk_Data data_two = null;

            if (perk_one_id != -1)
            {
                data_one = (type == CharacterType.Baby) ? baby_perks.perks[perk_one_id] : daddy_perks.perks[perk_one_id];
                perkOne.sprite = Resources.Load<Sprite>(data_one.PerkIconPath);
            }
            if (perk_two_id != -1)
            {
                data_two = (type == CharacterType.Baby) ? baby_perks.perks[perk_two_id] : daddy_perks.perks[perk_two_id];
                perkTwo.sprite = Resources.Load<Sprite>(data_two.PerkIconPath);
            }

            // Images are shown only for filled slots; a hidden image keeps its previous sprite.
            perkOne.gameObject.SetActive(data_one != null);
            perkTwo.gameObject.SetActive(data_two != null);
        }

        public void Display(LobbyPlayer player, CharacterType type)
        {
            // Both ids stay -1 for any type other than Baby or Daddy, which hides both icons.
            int perk_one_id = -1;
            int perk_two_id = -1;

            if (type == CharacterType.Baby)
            {
                perk_one_id = NetworkPlayers.GetBabyPerkOne(player.PhotonPlayer, player.LocalId);
                perk_two_id = NetworkPlayers.GetBabyPerkTwo(player.PhotonPlayer, player.LocalId);
            }
            else if (type == CharacterType.Daddy)
            {
                perk_one_id = NetworkPlayers.GetDaddyPerkOne(player.PhotonPlayer, player.LocalId);
                perk_two_id = NetworkPlayers.GetDaddyPerkTwo(player.PhotonPlayer, player.LocalId);
            }

            Perk_Data data_one = null;
            Perk_Data data_two = null;

            if (perk_one_id != -1)
            {
                // Only Baby and Daddy reach this point, so the daddy list serves every non-Baby
                // case here.
                data_one = (type == CharacterType.Baby) ? baby_perks.perks[perk_one_id] : daddy_perks.perks[perk_one_id];
                perkOne.sprite = Resources.Load<Sprite>(data_one.PerkIconPath);
            }
            if (perk_two_id != -1)
            {
                data_two = (type == CharacterType.Baby) ? baby_perks.perks[perk_two_id] : daddy_perks.perks[perk_two_id];
                perkTwo.sprite = Resources.Load<Sprite>(data_two.PerkIconPath);
            }

            perkOne.gameObject.SetActive(data_one != null);
            perkTwo.gameObject.SetActive(data_two != null);
        }
    }
}
