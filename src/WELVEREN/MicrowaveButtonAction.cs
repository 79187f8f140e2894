/*
 * Maps a microwave button to one Microwave call chosen by its Type: digit entry with its number,
 * fan, light, start or stop.
 */
using UnityEngine;

namespace WELVEREN
{
    public class MicrowaveButtonAction : MonoBehaviour
    {
        public enum Type { Number, Fan, Light, Start, Stop }
        public Type type = Type.Number;
        public Microwave myWave;
        public int number = 0;
        public void DoAction()
        {
            if (type == Type.Number)
            {
                // Only Number buttons use the number field; every other type ignores it.
                myWave.AddDigit(number);
            }
            else if (type == Type.Fan)
            {
                myWave.ToggleFan();
            }
            else if (type == Type.Light)
            {
                myWave.ToggleLight();
            }
            else if (type == Type.Start)
            {
                myWave.StartMicrowave();
            }
            else if (type == Type.Stop)
            {
                myWave.StopMicrowave();
            }
        }
    }
}
