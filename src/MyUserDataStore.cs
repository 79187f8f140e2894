/*
 * Declares load and save entry points that take player ids; neither body does any work.
 */
using UnityEngine;

public class MyUserDataStore : MonoBehaviour
{
    public void LoadUniquePlayer(int rewiredId, int uniqueId)
    {
    }

    public void SaveUniquePlayer(int uniqueId)
    {
    }
}
