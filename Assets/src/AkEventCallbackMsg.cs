/*
 * Callback message holding its type, the sending GameObject and an untyped payload.
 */
using UnityEngine;
using System.Runtime.InteropServices; // Required for StructLayout

[StructLayout(LayoutKind.Sequential)]
public struct AkEventCallbackMsg
{
	public AkCallbackType type;
	public GameObject sender;
	public object info;
}
