/*
 * Arrow selector over time-of-day values, with the base display and stepping.
 */
using UnityEngine;
using WELVEREN;

public class TimeOfDay_ArrowSelection : ArrowSelection<TimeOfDay_Data.TimeOfDay>
{

}
