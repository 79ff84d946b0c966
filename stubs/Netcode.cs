// Stand-in for Unity's Netcode in one process, with no sockets: a server RPC is a plain call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode;

public class ServerRpcAttribute : Attribute
{
    public bool RequireOwnership = true;
}

public class NetworkManager : MonoBehaviour
{
    public static NetworkManager Singleton;
    public bool IsHost, IsClient;
    public ulong LocalClientId;
    public NetworkSceneManager SceneManager = new NetworkSceneManager();
    [SerializeField] private GameObject playerPrefab;
    internal List<NetworkObject> spawned = new List<NetworkObject>();

    private void Awake()
    {
        Singleton = this;
        gameObject.dontDestroy = true;
    }

    private void OnDestroy()
    {
        Shutdown();
        if (Singleton == this)
            Singleton = null;
    }

    public bool StartHost()
    {
        IsHost = true;
        return StartClient(0);
    }

    /// <summary>
    /// Joining spawns a local player owned by client 1 at once, with nothing to connect to. In
    /// Netcode, StartClient only starts connecting.
    /// </summary>
    public bool StartClient() => StartClient(1);

    private bool StartClient(ulong clientId)
    {
        IsClient = true;
        LocalClientId = clientId;
        GameObject player = Instantiate(playerPrefab, new Vector3(), new Quaternion());
        player.dontDestroy = true;
        player.GetComponent<NetworkObject>().Spawn(clientId);
        return true;
    }

    public void Shutdown()
    {
        foreach (NetworkObject o in spawned.ToList())
            o.Despawn(true);
        IsHost = IsClient = false;
    }
}

public class NetworkSceneManager
{
    /// <summary>
    /// The load mode is ignored and only this process loads. Netcode's scene manager has the server
    /// load the scene for all clients.
    /// </summary>
    public void LoadScene(string sceneName, LoadSceneMode loadSceneMode) => SceneManager.LoadScene(sceneName);
}

public class NetworkObject : Component
{
    public ulong OwnerClientId;
    public bool IsSpawned;

    public void Spawn(ulong ownerClientId = 0)
    {
        OwnerClientId = ownerClientId;
        IsSpawned = true;
        NetworkManager.Singleton.spawned.Add(this);
        foreach (NetworkBehaviour b in gameObject.components.OfType<NetworkBehaviour>().ToList())
            b.OnNetworkSpawn();
    }

    public void Despawn(bool destroy = true)
    {
        IsSpawned = false;
        NetworkManager.Singleton.spawned.Remove(this);
        if (destroy)
            Destroy(gameObject);
    }
}

public class NetworkBehaviour : MonoBehaviour
{
    public NetworkManager NetworkManager => NetworkManager.Singleton;
    public bool IsClient => NetworkManager != null && NetworkManager.IsClient;
    public bool IsHost => NetworkManager != null && NetworkManager.IsHost;
    public bool IsOwner => IsClient && GetComponent<NetworkObject>()?.OwnerClientId == NetworkManager.LocalClientId;

    public virtual void OnNetworkSpawn()
    {
    }
}

public struct NetworkObjectReference
{
    private NetworkObject reference;

    public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new NetworkObjectReference { reference = networkObject };

    public bool TryGet(out NetworkObject networkObject)
    {
        networkObject = reference != null && reference.IsSpawned ? reference : null;
        return networkObject != null;
    }
}
