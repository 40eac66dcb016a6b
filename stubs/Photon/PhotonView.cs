// Stand-in for Photon PUN classic's PhotonView and RPC types (PhotonTargets, PunRPC) (the Photon
// cloud is not available here): an RPC runs the [PunRPC] methods of the view's GameObject on this
// machine when the local player is among the targets; there are no other players to reach.
using System;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets
{
    All,
    Others,
    MasterClient
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.connected)
        {
            Debug.LogError("Could not execute RPC " + methodName + ". Not connected.");
            return;
        }
        if (target == PhotonTargets.Others || (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient))
        {
            return;
        }
        foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && method.GetParameters().Length == parameters.Length)
                {
                    method.Invoke(behaviour, parameters);
                }
            }
        }
    }
}
