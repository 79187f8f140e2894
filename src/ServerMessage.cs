/*
 * Moves an Animator float toward 1 while open and back toward 0 while closed, changing by one per
 * second.
 */
using UnityEngine;

public class ServerMessage : MonoBehaviour
{
    Animator anim;

    bool open;

    string Playtime = "Playtime";

    float time = 0;

    void Start()
    {
        anim = GetComponent<Animator>();

    }

    void Update()
    {

        time += (open ? 1 : -1) * Time.deltaTime;
        // Clamping makes the value stop at either end.
        time = Mathf.Clamp(time, 0, 1);

        anim.SetFloat(Playtime, time);
    }

    public void SetOpenBool(bool open)
    {
        this.open = open;
    }
}
