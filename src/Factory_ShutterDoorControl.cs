/*
 * Keeps the door animation rewound and the deadCollision object hidden until Play shows that
 * object and plays the door animation.
 */
using UnityEngine;

public class Factory_ShutterDoorControl : MonoBehaviour
{
    public BoxCollider deadCollision;

    private Animation door;
    
    public void Play()
    {
        deadCollision.gameObject.SetActive(true);
        door.Play();
    }

    void Awake()
    {
        door = GetComponent<Animation>();
        door.Rewind();
        deadCollision.gameObject.SetActive(false);
    }
}
