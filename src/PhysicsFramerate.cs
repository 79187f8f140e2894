/*
 * Arrow selector over four physics-rate levels labelled as percentages. A static helper turns a
 * level into a fixed timestep based on the display refresh rate.
 */
using UnityEngine;

public class PhysicsFramerate : ArrowSelection<int>
{
    protected override string GetDisplayString(int selection)
    {
        if (selection == 0)
        {
            return "100%";
        }
        if(selection == 1)
        {
            return "75%";
        }
        if(selection == 2)
        {
            return "50%";
        }
        if(selection == 3)
        {
            return "25%";
        }

        // Levels outside 0 to 3 show an empty label.
        return string.Empty;
    }

    public static float GetFixedTimeStepValue(int selection)
    {
        // The timestep is a multiple of one display frame. At 60 Hz, level 0 gives about 0.0167 s
        // and level 2 gives about 0.0333 s, which is half as many physics steps.
        float refreshRate = Screen.currentResolution.refreshRate;
        if(selection == 0)
        {
            return (1 / refreshRate);
        }

        if(selection == 1)
        {
            return (1 / refreshRate) * 1.5f;
        }

        if(selection == 2)
        {
            return (1 / refreshRate) * 2.0f;
        }
       
        if(selection == 3)
        {
            return (1 / refreshRate) * 4.0f;
        }

        // Any other level falls back to one step per display frame, the same as level 0.
        return (1 / refreshRate);
    }
}
