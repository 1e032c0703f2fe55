/*
 * Keeps the scene's Cinemachine virtual camera following the player. Start finds the camera and
 * the Player-tagged object, and UpdateFollowTarget retargets the camera when CharacterManager
 * spawns or switches a character.
 */
using Cinemachine;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private CinemachineVirtualCamera virtualCamera;

    void Start()
    {
        virtualCamera = FindObjectOfType<CinemachineVirtualCamera>();

        if (virtualCamera != null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                virtualCamera.Follow = player.transform;
            }
            else
            {
                Debug.LogError("Player GameObject with tag 'Player' not found.");
            }
        }
        else
        {
            Debug.LogError("CinemachineVirtualCamera not found in the scene.");
        }
    }

    /// <summary>
    /// virtualCamera is set only in Start, so a call that arrives earlier, such as from another
    /// object's Awake, logs the error instead of retargeting.
    /// </summary>
    public void UpdateFollowTarget(Transform newTarget)
    {
        if (virtualCamera != null)
        {
            virtualCamera.Follow = newTarget;
        }
        else
        {
            Debug.LogError("CinemachineVirtualCamera not found in the scene.");
        }
    }

    void Update()
    {
        
    }
}
