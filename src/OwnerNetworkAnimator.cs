/*
 * A NetworkAnimator whose animation state is driven by the owner instead of the server.
 */
using UnityEngine;
using Unity.Netcode.Components;

public class OwnerNetworkAnimator : NetworkAnimator
{
    protected override bool OnIsServerAuthoritative()
    {
        return false;
    }
}
