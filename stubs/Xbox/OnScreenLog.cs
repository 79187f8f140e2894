// Stand-in for the Xbox samples' OnScreenLog: nothing is drawn, lines go to Debug.Log.
public static class OnScreenLog
{
    public static void Add(string msg)
    {
        UnityEngine.Debug.Log(msg);
    }
}
