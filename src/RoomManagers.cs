using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent across scenes; creates the PlayerManager whenever the game scene loads.
/// </summary>
public class RoomManagers : MonoBehaviourPunCallbacks
{
    public static RoomManagers Instance;

    void Awake()
    {
        // A second copy destroys itself and stops here, so the first stays the Instance.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Subscribes on enable; OnDisable unsubscribes.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Build index 1 is the game scene; every client instantiates its own networked
        // PlayerManager.
        if (scene.buildIndex == 1) // menandakan kalo masuk d Game Scene
        {
            PhotonNetwork.Instantiate(System.IO.Path.Combine("PhotonPrefabs", "PlayerManager"), Vector3.zero, Quaternion.identity);
        }
    }
}
