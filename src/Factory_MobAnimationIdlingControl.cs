/*
 * Plays this object's Animation whenever it is enabled and rewinds it when disabled, optionally
 * giving the named clip a random speed chosen once in Awake.
 */
using UnityEngine;

public class Factory_MobAnimationIdlingControl : MonoBehaviour
{
    [SerializeField] private bool randomizePlaySpeed;
    [SerializeField] private string animationName;

    private Animation anm;
    private float playSpeed;
    
    void Awake()
    {
        //ここの値は、アニメーションの再生速度
        if (randomizePlaySpeed)
        {
            // Integer Random.Range excludes its upper bound, so the speed is 0.5 to 1.4 in steps
            // of 0.1.
            playSpeed = Random.Range(5, 15) * 0.1f;
        }
        anm = GetComponent<Animation>();
    }

    void OnEnable()
    {
        // The random speed is applied only when a clip name is set.
        if (randomizePlaySpeed && !string.IsNullOrEmpty(animationName))
        {
            anm[animationName].speed = playSpeed;
        }
        anm.Play();
    }

    void OnDisable()
    {
        anm.Rewind();
    }
}
