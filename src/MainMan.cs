/*
 * UnlockAll hides every object in locks, leaving the array itself unchanged.
 */
using UnityEngine;

public class MainMan : MonoBehaviour {

    public GameObject[] locks;

    public void UnlockAll()
    {
        for (int i = 0; i < locks.Length; i++)
        {
            locks[i].SetActive(false);
        }
    }
}
