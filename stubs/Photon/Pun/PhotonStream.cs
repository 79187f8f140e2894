// Stand-in for PUN 2's PhotonStream: the values a view's observed components write for the other clients (none here).
using System.Collections.Generic;

namespace Photon.Pun
{
    public class PhotonStream
    {
        private readonly List<object> data = new List<object>();
        private int next;

        internal PhotonStream(bool write)
        {
            IsWriting = write;
        }

        public bool IsWriting { get; }
        public bool IsReading { get { return !IsWriting; } }

        public void SendNext(object obj)
        {
            data.Add(obj);
        }

        public object ReceiveNext()
        {
            return data[next++];
        }
    }
}
