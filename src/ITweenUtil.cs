/*
 * Chains tweens on a target so they run one after another. Consecutive takes alternating tween
 * functions and hashtables. It stores in each hashtable an oncomplete call back to
 * ITweenOnComplete that starts the next pair, then starts only the first tween. The component
 * counts pending links and removes itself after the last one runs.
 */
using UnityEngine;
using System;
using System.Collections;

public class ITweenUtil : MonoBehaviour {

    public int count;

    public static void Consecutive(GameObject target, params object[] funcs)
    {   
        ITweenUtil iu = target.GetComponent<ITweenUtil>();
        if( iu == null )
        {
            iu = target.AddComponent<ITweenUtil>();
        }
        
        // The arguments must alternate function and Hashtable, starting with the first tween.
        ITweenFunc f = funcs[0] as ITweenFunc;
        Hashtable hash = funcs[1] as Hashtable;
        
        Hashtable h = hash;
        for( int i = 2; i < funcs.Length; i += 2 )
        {
            var func = funcs[i] as ITweenFunc;
            var next_hash = funcs[ i+1 ] as Hashtable;
            
            // func and next_hash are declared inside the loop, so each closure captures its own
            // pair.
            Action next = delegate()
            {
                func( target, next_hash );
            };
            
            // Hashtable.Add throws on an existing key, so the hashtables passed in must not
            // already hold these keys.
            h.Add( "oncomplete", "ITweenOnComplete" );
            h.Add( "oncompleteparams", next );
            h.Add( "oncompletetarget", target );
            iu.count++;
            h = next_hash;
        }
        
        f(target, hash);
    }
    public void ITweenOnComplete( Action next )
    {
        if(next != null )
        {
            next();
        }
        // With three pairs, count starts at 2, and the component is destroyed after the second
        // callback.
        count--;
        if(count == 0)
        {
            Destroy(this);
        }
    }

}
