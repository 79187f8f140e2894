/*
 * A serializable team objective with a remaining count, display data and menu objects. Completing
 * it lowers the count by one, and ActivateMenuObjects toggles every menu item together.
 */
using UnityEngine;

[System.Serializable]
public class GameObjective
{
    public enum Team
    {
        BLUE,
        RED
    }
    public Team team;

    public GameObject[] menuItems;
    public int count = 10;
    public string name;
    public Sprite icon;
    public GameObject objectiveToSpawn;

    public void CompleteObjective()
    {
        count--;
    }

    public void SpawnObjective()
    {
    }

    public void ActivateMenuObjects(bool state)
    {
        for (int i = 0; i < menuItems.Length; i++)
        {
            menuItems[i].SetActive(state);
        }
    }
}
