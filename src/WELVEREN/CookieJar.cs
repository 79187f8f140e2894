/*
 * Keeps a random number of its cookies and shows the rest when the jar breaks. Awake removes the
 * first 0 to 2 entries from the list, since integer Random.Range excludes its upper bound.
 * BreakItem then activates every cookie that is left.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
    public class CookieJar : Item
    {
        public List<Edible> cookies;
        public int rngCookie;

        protected override void Awake()
        {
            base.Awake();
            rngCookie = Random.Range(0, 3);
            cookies.RemoveRange(0, rngCookie);
        }

        [PunRPC]
        public override void BreakItem(int[] ids)
        {
            base.BreakItem(ids);
            //spawn cookies
            for (int i = 0; i < cookies.Count; i++)
            {
                cookies[i].gameObject.SetActive(true);
            }
        }
    }
}
