// Stand-in for Photon PUN's PhotonView (PUN not available here).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// A networked object's id and its RPC entry point.
/// </summary>
public class PhotonView : MonoBehaviour {
    public int viewID { get; set; }

    /// <summary>
    /// Calls the [PunRPC] method named methodName, with these arguments, on every component of this
    /// GameObject that has one. In offline mode, All runs it here at once. Without offline mode
    /// there is no room to send it to (the relay is a later part), so it is refused with an error.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
        if (!PhotonNetwork.offlineMode) {
            Debug.LogError("PhotonView.RPC(" + methodName + "): not connected to Photon and not in offline mode.");
            return;
        }
        ExecuteRpc(methodName, parameters ?? new object[0]);
    }

    private void ExecuteRpc(string methodName, object[] parameters) {
        bool found = false;
        foreach (MonoBehaviour component in GetComponents<MonoBehaviour>()) {
            MethodInfo method = FindRpcMethod(component.GetType(), methodName, parameters);
            if (method != null) {
                found = true;
                try {
                    method.Invoke(component, parameters);
                } catch (TargetInvocationException e) {
                    // The RPC's own exception surfaces, as with a direct call.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
        if (!found) {
            Debug.LogError("PhotonView " + viewID + ": no [PunRPC] method " + methodName + " taking these " + parameters.Length + " arguments on " + gameObject.name + ".");
        }
    }

    /// <summary>
    /// Private methods of base classes count too; the most derived match wins.
    /// </summary>
    private static MethodInfo FindRpcMethod(Type type, string methodName, object[] parameters) {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
            foreach (MethodInfo method in t.GetMethods(flags)) {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && Accepts(method, parameters)) {
                    return method;
                }
            }
        }
        return null;
    }

    private static bool Accepts(MethodInfo method, object[] parameters) {
        ParameterInfo[] declared = method.GetParameters();
        if (declared.Length != parameters.Length) {
            return false;
        }
        for (int i = 0; i < declared.Length; i++) {
            Type parameterType = declared[i].ParameterType;
            if (parameters[i] == null ? parameterType.IsValueType : !parameterType.IsInstanceOfType(parameters[i])) {
                return false;
            }
        }
        return true;
    }
}
