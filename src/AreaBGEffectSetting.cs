using System;
using UnityEngine;

public class AreaBGEffectSetting : MonoBehaviour
{
    #region methods
    
    /// <summary>
    /// Plays the tweener.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    public static void PlayTweener( UITweener tweener )
    {
        if ( tweener == null )
            return;

        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
    
    /// <summary>
    /// Plays the tweener.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    /// <param name="delay">Delay.</param>
    public static void PlayTweener( UITweener tweener, float delay )
    {
        if ( tweener == null )
            return;

        // Delay is set before the reset so the replay waits the new delay.
        tweener.delay = delay;
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }

    /// <summary>
    /// Plays the tweeners.
    /// </summary>
    /// <param name="tweeners">Tweeners.</param>
    public static void PlayTweener( UITweener[] tweeners )
    {
        if ( tweeners == null )
            return;

        foreach ( var t in tweeners )
        {
            PlayTweener( t );
        }
    }
    
    /// <summary>
    /// Plays the tweeners.
    /// </summary>
    /// <param name="tweeners">Tweeners.</param>
    /// <param name="delay">Delay.</param>
    public static void PlayTweener( UITweener[] tweeners, float delay )
    {
        if ( tweeners == null )
            return;

        foreach ( var t in tweeners )
        {
            // Unlike the single overload, a null element here throws before the null check in
            // PlayTweener is reached.
            t.delay = delay;
            PlayTweener( t );
        }
    }

    /// <summary>
    /// Resets the tweener.
    /// </summary>
    /// <param name="tweener">Tweener.</param>
    public static void ResetTweener( UITweener tweener )
    {
        // No null check here, unlike the play helpers.
        tweener.ResetToBeginning();
    }

    /// <summary>
    /// Resets the tweeners.
    /// </summary>
    /// <param name="tweeners">Tweeners.</param>
    public static void ResetTweener( UITweener[] tweeners )
    {
        foreach ( var t in tweeners )
        {
            ResetTweener( t );
        }
    }
   
    /// <summary>
    /// Randomizes the value.
    /// </summary>
    /// <returns>The value.</returns>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Max.</param>
    /// <param name="current">Current.</param>
    public static int RandomizeValue( int min, int max, int current )
    {
        // An empty or inverted range returns 0, which may lie outside min..max.
        if ( min == max || min > max )
            return 0;

        int ret = 0;
        do
        {
            // The upper bound is exclusive for ints, so max + 1 makes max reachable; for 5..15
            // results are 5 to 15.
            ret = UnityEngine.Random.Range( min, max + 1 );
        }
        while( ret == current );
        
        return ret;
    }
    
    #endregion
    
    #region params
    
    protected bool doPlay;
    protected int currentIdleTime;
    protected int currentPositionX;
    protected int currentPositionY;

    [SerializeField] protected int minIdleTime = 5;
    [SerializeField] protected int maxIdleTime = 15;
    [SerializeField] protected int minPositionX = -3;
    [SerializeField] protected int maxPositionX = 5;
    [SerializeField] protected int minPositionY = -4;
    [SerializeField] protected int maxPositionY = 5;
    #endregion
}
