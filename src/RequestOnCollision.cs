/*
 * Asks for ownership of this networked object when a locally owned character hits it while another
 * client owns it. Further requests are blocked for one second after each one.
 */
using System.Collections;
using UnityEngine;
using WELVEREN;
using Photon.Pun;


public class RequestOnCollision : MonoBehaviour
{

    PhotonView phoView;
    bool canRequest = true;

    void Awake()
    {
        phoView = GetComponent<PhotonView>();
    }


    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Character" && canRequest == true)
        {
            if (other.gameObject.GetComponent<WELVERENObject>().phoView.IsMine == true
                && canRequest == true && phoView.IsMine == false)
            {
                //Request this cube
                RequestPhoView();
            }
        }
    }

    void RequestPhoView()
    {
        phoView.RequestOwnership();
        Debug.Log("STEALING CUBE");
        StartCoroutine(DenyRequest());
    }


    /// <summary>
    /// Clears canRequest for one second, so repeated contacts during that time send no new
    /// ownership requests.
    /// </summary>
    IEnumerator DenyRequest()
    {
        canRequest = false;
        yield return new WaitForSeconds(1.0f);
        canRequest = true;
    }
}
