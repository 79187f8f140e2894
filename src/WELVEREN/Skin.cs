/*
 * Manages selectable skin variants, each one a descendant object under meshHolder. Set builds the
 * element list, unlocks the first two elements, restores the saved index from PlayerPrefs under
 * the given name and publishes it as a local player property. NetworkLoad builds the same list for
 * another player and shows the index taken from that player's property. NextSkin cycles through
 * unlocked elements and saves the choice. SkinElement keeps each variant's unlock state as the
 * value 1 in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVEREN
{
    /// <summary>
    /// Used for customizable skins.
    /// </summary>
    [System.Serializable]
    public class Skin
    {
        public GameObject meshHolder;
        string myName;

        SkinElement[] elements;
        int curElement;

        public void Set(string newName)
        {
            myName = newName;

            Transform[] tranHolder;
            // Passing true includes inactive objects. The array starts with meshHolder's own
            // Transform, which is why the loop starts at 1 and the element count is Length - 1.
            tranHolder = meshHolder.GetComponentsInChildren<Transform>(true);

            elements = new SkinElement[tranHolder.Length - 1];

            for (int i = 1; i < tranHolder.Length; i++)
            {
                elements[i - 1] = new SkinElement(tranHolder[i].gameObject.name, tranHolder[i].gameObject);
                // Only i = 1 and 2 pass this test, so elements 0 and 1 always start unlocked.
                if (i < 3)
                {
                    elements[i - 1].unlocked = true;
                }
            }
            Load();
        }

        /// <summary>
        /// Advances with wrap-around, for example from 3 to 0 when there are 4 elements, and calls
        /// itself again to skip locked entries. Because Set unlocks element 0, the search stops at
        /// the latest when it wraps back to 0.
        /// </summary>
        public void NextSkin()
        {
            ClearAll();

            if (elements[curElement].mesh)
            {
                elements[curElement].mesh.SetActive(false);
            }

            curElement++;

            if (curElement > elements.Length - 1)
            {
                curElement = 0;
            }

            if (!elements[curElement].unlocked)
            {
                NextSkin();
                return;
            }

            if (elements[curElement].mesh)
            {
                elements[curElement].mesh.SetActive(true);
            }

            Save();
        }

        public string CurName()
        {
            return elements[curElement].name;
        }

        public void ClearAll()
        {
            foreach (SkinElement s in elements)
            {
                s.mesh.SetActive(false);
            }
        }

        public void Save()
        {
            // The key is the name passed to Set or NetworkLoad; the network property lets other
            // clients rebuild this choice in NetworkLoad.
            PlayerPrefs.SetInt(myName, curElement);
            NetworkPlayers.SetLocalPlayerProperty(myName, curElement);
        }

        public void Load()
        {
            ClearAll();

            // When the key is missing this gives 0. A saved index that is out of range falls back
            // to the first skin.
            curElement = PlayerPrefs.GetInt(myName);
            if (curElement < 0 || curElement >= elements.Length)
            {
                curElement = 0;
            }
            NetworkPlayers.SetLocalPlayerProperty(myName, curElement);
            elements[curElement].mesh.SetActive(true);
        }

        public void NetworkLoad(string newName, Photon.Realtime.Player player)
        {
            myName = newName;

            Transform[] tranHolder;
            tranHolder = meshHolder.GetComponentsInChildren<Transform>(true);

            elements = new SkinElement[tranHolder.Length - 1];

            for (int i = 1; i < tranHolder.Length; i++)
            {
                elements[i - 1] = new SkinElement(tranHolder[i].gameObject.name, tranHolder[i].gameObject);
                if (i < 3)
                {
                    elements[i - 1].unlocked = true;
                }
            }

            ClearAll();
            object property = NetworkPlayers.GetPlayerProperty(player, myName);
            // Only an int inside the element range is used; a missing or non-int property falls
            // back to 0.
            curElement = property is int index && index >= 0 && index < elements.Length ? index : 0;
            elements[curElement].mesh.SetActive(true);
        }

        public void Unlock(int skinId)
        {
            elements[skinId].Unlock(elements[skinId].name);
        }

        /// <summary>
        /// Collects the locked elements and picks one with Random.Range, whose integer upper bound
        /// is exclusive. The unlock flag is written under newName.
        /// </summary>
        public void UnlockRandom(string newName, int skinId)
        {
            List<SkinElement> skinElements = new List<SkinElement>();

            //  Add all skins that are LOCKED -- not unlocked - to skinElements.
            for (int i = 0; i < elements.Length; i++)
            {
                if(elements[i].unlocked == false) { skinElements.Add(elements[i]); }
            }

            //  Unlock a random skin from skinElements list.
            var randomIndex = Random.Range(0, skinElements.Count);
            skinElements[randomIndex].Unlock(newName);
         }
    }

    [System.Serializable]
    public class SkinElement
    {
        public string name;
        public GameObject mesh;
        public bool unlocked;

        public SkinElement(string newName, GameObject newMesh)
        {
            name = newName;
            mesh = newMesh;
        }

        /// <summary>
        /// The flag is read only while the element is locked, so once it is set it stays set.
        /// </summary>
        public void CheckIfUnlocked(string newName)
        {
            if (!unlocked)
            {
                unlocked = PlayerPrefs.GetInt(newName) == 1;
            }
        }

        public void Unlock(string newName) {
            PlayerPrefs.SetInt(newName, 1);
        }
    }
}
