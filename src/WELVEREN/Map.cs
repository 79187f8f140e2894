/*
 * Sets up one playable map scene and exposes it through a static instance. On Start it turns off
 * the rooms disabled in MapSettings' in-game settings. It then gathers daddy spawns and crib
 * positions from the preferred rooms, falls back to every enabled room for whichever list is still
 * empty, and sizes the crib array to match. Cribs are instantiated the first time their index is
 * requested. Weather and time of day are chosen from the supported lists and applied through their
 * data, the bonus lists and the skybox.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Homebrew;


namespace WELVEREN
{
    public class Map : MonoBehaviour
    {
        /// <summary>
        /// Matched to supportedWeather by list index, not by name.
        /// </summary>
        [System.Serializable]
        public class WeatherBonusSettings {
            public string name = string.Empty;
            public List<GameObject> toActivate;
            public List<GameObject> toDeactivate;

            public UnityEngine.Events.UnityEvent onWeatherLoaded;

            /// <summary>
            /// Activation runs before deactivation, so an object in both lists ends up inactive;
            /// the event fires last.
            /// </summary>
            public void Load() {
                //Activate stuff
                for(int i = 0; i < toActivate.Count; i++) {
                    toActivate[i].gameObject.SetActive(true);
                }

                for(int i = 0; i < toDeactivate.Count; i++) {
                    toDeactivate[i].gameObject.SetActive(false);
                }

                onWeatherLoaded?.Invoke();
            }
        }

        [Foldout("Room Setup")]
        public Map_Data mapInfo;
        
        [Foldout("Room Setup")]
        [Header("Your room array should be parallel to the the mapInfo.rooms")]
        public Room[] rooms;

        [SerializeField]
        [Foldout("Room Setup")]
        [Header("If a preferred room is set and enabled, the spawn will be used")]
        List<Room> preferredBabySpawnRooms;

        [SerializeField]
        [Header("If a preferred room is set and enabled, the spawn will be used")]
        [Foldout("Room Setup")]
        List<Room> preferredDaddySpawnRooms;
        
        [Foldout("Ambient Light Colors")]
        [ColorUsage(true, true)]
        public Color whenLightingON;
        [ColorUsage(true, true)]
        [Foldout("Ambient Light Colors")]
        public Color whenLightingOFF;


        [Foldout("Optional")]
        [SerializeField]
        public DoorController doorController;

        [Foldout("Debug")]
        [SerializeField]
        CribSpawn[] spawnedCribs;
        /// <summary>
        /// Created on first access by the matching property.
        /// </summary>
        Transform itemParent;
        Transform vehicleParent;
        Transform welverenObjectParent;

        [SerializeField]
        [Foldout("Debug")]
        List<Transform> activeDaddySpawns = new List<Transform>();
        [SerializeField]
        [Foldout("Debug")]
        List<CribSpawnPosition> activeCribSpawns = new List<CribSpawnPosition>();

        [SerializeField]
        [Foldout("Reflection Probe")]
        ReflectionProbe darkProbe;
        [SerializeField]
        [Foldout("Debug")]
        ReflectionProbe[] reflectionProbes;

        /// <summary>
        /// Each Awake overwrites this, so the most recently awakened Map is the one used.
        /// </summary>
        public static Map instance;

        PhotonView phoView;

        public Transform ItemParent
        {
            get
            {
                if(itemParent != null)
                {
                    return itemParent;
                }

                // Created on first access under this map with a reset local transform; if it is
                // destroyed, Unity's null check makes the next access create a new one.
                itemParent = new GameObject("Items/").transform;
                itemParent.parent = transform;
                itemParent.LocalReset();
                return itemParent;
            }
        }

        public Transform VehicleParent
        {
            get
            {
                if (vehicleParent != null)
                {
                    return vehicleParent;
                }

                vehicleParent = new GameObject("Vehicles/").transform;
                vehicleParent.parent = transform;
                vehicleParent.LocalReset();
                return vehicleParent;
            }
        }

        public Transform WELVERENObjectParent
        {
            get
            {
                if (welverenObjectParent != null)
                {
                    return welverenObjectParent;
                }

                welverenObjectParent = new GameObject("WELVERENObjects/").transform;
                welverenObjectParent.parent = transform;
                welverenObjectParent.LocalReset();
                return welverenObjectParent;
            }
        }

        [SerializeField]
        [Foldout("Time Of Day (Optional)")]
        List<TimeOfDay_Data> supportedTimeOfDay;

        [SerializeField]
        [Foldout("Weather (Optional)")]
        List<Weather_Data> supportedWeather;

        [Foldout("Weather (Optional)")]
        [SerializeField]
        List<WeatherBonusSettings> weatherSettings;

        [SerializeField]
        Weather_Data loaded_weather;

        /// <summary>
        /// Null when no map instance exists.
        /// </summary>
        public static Weather_Data Weather => instance ? instance.loaded_weather : null;

        [SerializeField]
        TimeOfDay_Data loaded_time;

        public static TimeOfDay_Data TimeOfDay => instance ? instance.loaded_time : null;

        void Awake()
        {
            instance = this;
        }

		private void Start()
		{
			Map_JSON map_JSON = MapSettings.instance.InGameSettings;
			if (mapInfo != null)
			{
				// Rooms are matched by name, and because rooms runs parallel to mapInfo.rooms,
				// index z addresses both arrays. Settings entries with no matching name are
				// ignored.
				for (int i = 0; i < map_JSON.rooms.Length; i++)
				{
					for(int z = 0; z < mapInfo.rooms.Length; z++)
					{
						if(mapInfo.rooms[z].RoomName == map_JSON.rooms[i].RoomName)
						{
							if (!map_JSON.rooms[i].isOn)
							{
								rooms[z].TurnOffRoom();
							}
						}
					}
				}
			}

            // Preferred rooms contribute spawns unless their state is Disabled.
            if(preferredDaddySpawnRooms.Count > 0)
            {
                for(int i = 0; i < preferredDaddySpawnRooms.Count; i++)
                {
                    if(preferredDaddySpawnRooms[i]._RoomState != Room.RoomState.Disabled)
                    {
                        for(int z = 0; z < preferredDaddySpawnRooms[i].spawns.daddySpawns.Length; z++)
                        {
                            activeDaddySpawns.Add(preferredDaddySpawnRooms[i].spawns.daddySpawns[z]);
                        }
                    }
                }
            }

            if(preferredBabySpawnRooms.Count > 0)
            {
                for (int i = 0; i < preferredBabySpawnRooms.Count; i++)
                {
                    if (preferredBabySpawnRooms[i]._RoomState != Room.RoomState.Disabled)
                    {
                        for (int z = 0; z < preferredBabySpawnRooms[i].spawns.babyCribPositions.Length; z++)
                        {
                            activeCribSpawns.Add(preferredBabySpawnRooms[i].spawns.babyCribPositions[z]);
                        }
                    }
                }
            }

            // The flags are taken before the fallback, so each list falls back on its own. For
            // example, if every preferred daddy room is disabled, all enabled rooms supply daddy
            // spawns while the preferred crib positions are kept.
            bool hasDaddySpawns = activeDaddySpawns.Count > 0;
            bool hasBabySpawns = activeCribSpawns.Count > 0;

            for (int i = 0; i < rooms.Length; i++)
            {
                // The fallback takes only rooms whose state is exactly Enabled, whereas the
                // preferred lists accept any state except Disabled.
                if (rooms[i].GetRoomState() == Room.RoomState.Enabled)
                {
                    if(!hasDaddySpawns)
                    {
                        for (int z = 0; z < rooms[i].spawns.daddySpawns.Length; z++)
                        {
                            activeDaddySpawns.Add(rooms[i].spawns.daddySpawns[z]);
                        }
                    }
                    
                    if(!hasBabySpawns)
                    {
                        for (int z = 0; z < rooms[i].spawns.babyCribPositions.Length; z++)
                        {
                            activeCribSpawns.Add(rooms[i].spawns.babyCribPositions[z]);
                        }
                    }
                }
            }

            // One slot per crib position, each null until that crib is spawned.
            spawnedCribs = new CribSpawn[activeCribSpawns.Count];
            // Captured once and including inactive objects; the probe helpers below affect only
            // these probes.
            reflectionProbes = FindObjectsOfType<ReflectionProbe>(true);
		}

        /// <summary>
        /// Returns the state of the first room with that name, or logs an error and returns false
        /// when there is none.
        /// </summary>
        public bool IsRoomEnabled(string RoomName)
        {
            for (int i = 0; i < rooms.Length; i++)
            {
                if(rooms[i].RoomName == RoomName)
                {
                    return rooms[i]._RoomState == Room.RoomState.Enabled;
                }
            }

            Debug.LogError("Room not found: " + RoomName);
            return false;
        }

        public void SetDarkProbeImportance(int newImportance)
        {
            darkProbe.importance = newImportance;
        }

        public void SetActiveReflectionProbes(bool activateProbes)
        {
            for(int i = 0; i < reflectionProbes.Length; i++)
            {
                reflectionProbes[i].enabled = activateProbes;
            }
        }

        public void SetReflectionProbeIntensity(float newIntensity)
        {
            for(int i = 0; i < reflectionProbes.Length; i++)
            {
                reflectionProbes[i].intensity = newIntensity;
            }
        }

        /// <summary>
        /// Picks a random available daddy spawn
        /// </summary>
        public Transform GetRandomDaddySpawn()
        {
            // The integer Random.Range excludes its upper bound, so this needs at least one active
            // spawn; with none, index 0 is out of range.
            return activeDaddySpawns[Random.Range(0, activeDaddySpawns.Count)];
        }

        /// <summary>
        /// Gets a random crib ID from the active crib spawns
        /// </summary>
        public int GetCribID()
        {
            // Returns a value in [0, count); with no crib positions it returns 0, which is not a
            // valid index.
            return Random.Range(0, activeCribSpawns.Count);
        }

        /// <summary>
        /// Places a new crib prefab at the position and rotation of crib spawn id. It returns 0
        /// after spawning, or id when the slot was already filled.
        /// </summary>
        int SpawnCrib(int id)
        {
            int overrideID = 0;
            if(spawnedCribs[id] == null)
            {
                //Spawn a crib at that location
                spawnedCribs[id] = Instantiate(GamePrefabs.instance.cribPrefab);
                spawnedCribs[id].transform.position = activeCribSpawns[id].transform.position;
                spawnedCribs[id].transform.rotation = activeCribSpawns[id].transform.rotation;
            }
            else
            {
                overrideID = id; 
            }
            return overrideID;
        }

        /// <summary>
        /// Get a crib spawn at a specific ID, spawning the crib if needed
        /// </summary>
        public CribSpawn GetCribSpawn(int id)
        {
            if(spawnedCribs[id] == null)
            {
                // The return value of SpawnCrib is not used here.
                SpawnCrib(id);
            }
            return spawnedCribs[id];
        }

        public virtual void LoadWeather(Weather.WeatherType weatherType)
        { 
            int index = -1;
            // Takes the first non-null entry of that type, and its index links it to
            // weatherSettings.
            for(int i = 0; i < supportedWeather.Count; i++) {
                if (supportedWeather[i] == null) {

                    continue;
                }

                if(supportedWeather[i].type == weatherType) {
                    loaded_weather = supportedWeather[i];
                    index = i;
                    break;
                }
            }
            // loaded_weather is not cleared when nothing matches, so an earlier selection stays
            // and its OnLoaded runs again, while index stays -1 and the bonus settings are
            // skipped.
            if (loaded_weather == null) {
                return;
            }
            loaded_weather.OnLoaded();

            // The bonus settings apply only when weatherSettings has an entry at the same index.
            if (index < 0 || index >= weatherSettings.Count) {
                return;
            }

            weatherSettings[index].Load();            
        }
		public virtual void LoadTimeOfDay(TimeOfDay_Data.TimeOfDay timeOfDayType)
		{
            // There is no break here, so unlike weather, the last matching entry wins.
            for(int i = 0; i < supportedTimeOfDay.Count; i++)
            {
                if(supportedTimeOfDay[i]._TimeOfDay == timeOfDayType)
                {
                    loaded_time = supportedTimeOfDay[i];  
                }
			}
            // The skybox is set only when some time of day has been loaded, on this call or an
            // earlier one.
            if (loaded_time) {
                RenderSettings.skybox = loaded_time.skyBox;
            }
		}

		public void PlaySound(string eventName)
		{
			// Forwards the event name to SoundManager with a null second argument.
			SoundManager.PlaySound(eventName, null);
		}
	}
}
