/*
 * Arrow selector over weather types, with the base display and stepping.
 */
using UnityEngine;
using WELVEREN;

public class Weather_ArrowSelection : ArrowSelection<Weather.WeatherType>
{

}
