/*
 * Extension methods that write or read one value on a PhotonStream, so one line serves both
 * directions in a serialize callback: x = x.RealSync(stream). The argument is a copy, so the
 * caller must assign the return value; reading only changes what comes back. Sender and receiver
 * must make the same calls in the same order with the same types, because the stream is an ordered
 * sequence of values.
 */
using Photon.Pun;
using UnityEngine;

public static class PhotonSerializationExtensionMethods
{
   public static float RealSync(this float floatToSync, PhotonStream stream)
   {
      if (stream.IsWriting)
      {
         stream.SendNext(floatToSync);
      }
      else if (stream.IsReading)
      {
         // The cast unboxes the next value. If the sender wrote a different type at this position,
         // it throws InvalidCastException.
         floatToSync = (float) stream.ReceiveNext();
      }

      // When writing, the input comes back unchanged, so assigning the result back to the source
      // does no harm.
      return floatToSync;
   }

   public static int RealSync(this int intToSync, PhotonStream stream)
   {
      if (stream.IsWriting)
      {
         stream.SendNext(intToSync);
      }
      else if (stream.IsReading)
      {
         intToSync = (int) stream.ReceiveNext();
      }

      return intToSync;
   }

   public static Vector3 RealSync(this Vector3 vector3ToSync, PhotonStream stream)
   {
      if (stream.IsWriting)
      {
         stream.SendNext(vector3ToSync);
      }
      else if (stream.IsReading)
      {
         vector3ToSync = (Vector3) stream.ReceiveNext();
      }

      return vector3ToSync;
   }

   public static Quaternion RealSync(this Quaternion quaternionToSync, PhotonStream stream)
   {
      if (stream.IsWriting)
      {
         stream.SendNext(quaternionToSync);
      }
      else if (stream.IsReading)
      {
         quaternionToSync = (Quaternion) stream.ReceiveNext();
      }

      return quaternionToSync;
   }

   public static bool RealSync(this bool boolToSync, PhotonStream stream)
   {
      if (stream.IsWriting)
      {
         stream.SendNext(boolToSync);
      }
      else if (stream.IsReading)
      {
         boolToSync = (bool) stream.ReceiveNext();
      }

      return boolToSync;
   }

   public static string RealSync(this string stringToSync, PhotonStream stream)
   {
      if (stream.IsWriting)
      {
         stream.SendNext(stringToSync);
      }
      else if (stream.IsReading)
      {
         stringToSync = (string) stream.ReceiveNext();
      }

      return stringToSync;
   }
}
