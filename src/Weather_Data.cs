/*
 * Asset for one weather type that holds a fog flag and four fog gradients, chosen by indoor or
 * outdoor and by night or other times.
 */
using UnityEngine;
using static WELVEREN.Weather;

[CreateAssetMenu(menuName = "ScriptableObjects/Weather/Generic")]
public class Weather_Data : ScriptableObject
{
   public WeatherType type;
   public bool useFog;
   public Gradient indoorGradient;
   public Gradient outdoorGradient;
   public Gradient indoorGradient_nighttime;
   public Gradient outdoorGradient_nightime;

   public Gradient GetFog(bool isOutside, TimeOfDay_Data.TimeOfDay timeOfDay)
   {
      // Any time of day other than Nighttime falls through to the daytime pair.
      if (timeOfDay == TimeOfDay_Data.TimeOfDay.Nighttime)
      {
         return !isOutside ? indoorGradient_nighttime : outdoorGradient_nightime;
      }

      return !isOutside ? indoorGradient : outdoorGradient;
   }

   /// <summary>
   /// Empty here; subclasses can override it to run their own setup.
   /// </summary>
   public virtual void OnLoaded()
   {
      
   }
}
