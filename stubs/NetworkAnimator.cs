// Stand-in for Netcode's NetworkAnimator.
namespace Unity.Netcode.Components;

/// <summary>
/// Only the authority check is kept here; Netcode's version also syncs animator state.
/// </summary>
public class NetworkAnimator : NetworkBehaviour
{
    public bool IsServerAuthoritative() => OnIsServerAuthoritative();

    protected virtual bool OnIsServerAuthoritative() => true;
}
