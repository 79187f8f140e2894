/*
 * Drives a full-screen fade around level loads and shows the chosen map's picture and name.
 * SetLoadStatus starts a phase and resets the fade image's alpha and the timer; Update then
 * advances the phase each frame through HandleLoad. FadeIn raises alpha over about one second,
 * then switches itself to Loading with the screen shown. FadeOut lowers alpha over about four
 * seconds and ends at None. Loading lasts until a caller sets another status.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WELVEREN
{
    public class LoadScreen : MonoBehaviour
    {
        [System.Serializable]
        public class Map
        {
            public string name;
            public Sprite picture;
        }

        #region LoadStatus state machine
        /// <summary>
        /// Phases run None, FadeIn, Loading, FadeOut and back to None. Only FadeIn advances on its
        /// own (to Loading), and only FadeOut ends on its own (at None).
        /// </summary>
        public enum LoadStatus { None, FadeIn, Loading,  FadeOut }

        #endregion

        public Map[] mapInfo;
        public PlayerSlot[] leftSlots, rightSlots;

        public GameObject screen;
        public Image loadBar;
        public Image background;
        public Image toFade;
        public Text mapName;

        private LoadStatus loadStatus;
        private float loadTimer;

        private Player[] playerList;

        public void SetFill(float amount)
        {
            loadBar.fillAmount = amount;
        }

        /// <summary>
        /// id indexes mapInfo, so it must lie within that array.
        /// </summary>
        public void Activate(int id)
        {
            background.sprite = mapInfo[id].picture;
            mapName.text = mapInfo[id].name;
        }

        void Update()
        {
            HandleLoad();
        }

		public void SetLoadStatus(LoadStatus loadStatus)
		{
			this.loadStatus = loadStatus;

			if (loadStatus == LoadStatus.FadeIn)
			{
				toFade.gameObject.SetActive(true);
				screen.gameObject.SetActive(false);

				Color temp = toFade.color;
				temp.a = 0;
				// Resetting the timer makes HandleLoad start the lerp from its first value.
				loadTimer = 0;

				toFade.color = temp;
			}
			else if (loadStatus == LoadStatus.FadeOut)
			{
				screen.gameObject.SetActive(false);
				toFade.gameObject.SetActive(true);

				Color temp = toFade.color;
				temp.a = 1;
				loadTimer = 0;

				toFade.color = temp;
			}
		}

		public LoadStatus GetLoadStatus()
		{
			return loadStatus;
		}

		private void HandleLoad()
		{
			if (loadStatus == LoadStatus.FadeIn)
			{
				Color temp = toFade.color;
				// Alpha is computed from the timer before the timer advances, so each frame lags
				// one step behind. Lerp clamps its input, so alpha never exceeds 1.
				temp.a = Mathf.Lerp(0, 1, loadTimer);
				loadTimer += Time.deltaTime;

				toFade.color = temp;

				// For example, at 60 frames per second the timer passes 1 after about 61 frames,
				// roughly one second.
				if (loadTimer > 1f)
				{
					loadTimer = 0;
					loadStatus = LoadStatus.Loading;

					temp.a = 1;
					toFade.color = temp;

					screen.gameObject.SetActive(true);
					return;
				}
			}
			else if (loadStatus == LoadStatus.Loading)
			{
				// The screen is re-enabled every frame, so anything else hiding it during Loading
				// is overridden.
				screen.SetActive(true);
			}
			else if (loadStatus == LoadStatus.FadeOut)
			{
				Debug.Log("Fading out");
				Color temp = toFade.color;
				temp.a = Mathf.Lerp(1, 0, loadTimer);
				// The timer runs at quarter speed. At 60 frames per second it passes 1 after about
				// 241 frames, roughly four seconds.
				loadTimer += Time.deltaTime * 0.25f;

				toFade.color = temp;

				// Alpha was last set from a timer still below 1, so it may not reach exactly 0
				// before the image is hidden.
				if (loadTimer > 1f)
				{
					loadStatus = LoadStatus.None;
					toFade.gameObject.SetActive(false);
				}
			}
		}


		// Fill the slots with current players
		private void FillPlayerSlots()
        {
            // Takes a snapshot of the room's player list. The loop body takes no action.
            playerList = PhotonNetwork.PlayerList;
            for (int i = 0; i < playerList.Length; i++)
            {

            }
        }

        private void FillPlayerSlot(PlayerSlot toFill, Player player, int localId, int team)
        {
            toFill.playerName.text = string.Empty;
        }

        private void OnDisable()
        {
            Debug.Log("Foking disabled");
        }

    }
}
