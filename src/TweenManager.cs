/*
 * Wraps iTween by building the Hashtable of option keys it reads, so callers pass typed arguments
 * instead of string keys. ValueTo tweens a plain float or Vector3 and reports each step by
 * message. MakeTween drives a transform through MoveTween, or an alpha fade through FadeTween.
 * Every tween set up here sets ignoretimescale, so it keeps running while Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Picks the iTween call. To variants go from the current state to the given x/y/z, From variants
/// start at x/y/z and end at the current state, and RotateBy rotates by an amount.
/// </summary>
public enum MoveTween
{
    MoveTo,
    ScaleTo,
    MoveFrom,
    ScaleFrom,
    RotateTo,
    RotateFrom,
    RotateBy
}

public class TweenManager
{
    //Allow us to make a normal value iTween

    public void ValueTo(GameObject target,float from,float to,float time,string OnUpdateMethod = "OnUpdate")
    {
        // iTween interpolates between from and to over time seconds and sends OnUpdateMethod, with
        // the current value, to target each step. A component on target therefore needs a method
        // with that name.
        Hashtable hash = new Hashtable();

        hash.Add("from", from);
        hash.Add("to", to);
        hash.Add("time", time);

        hash.Add("ignoretimescale",true);

        hash.Add("onupdate", OnUpdateMethod);

        iTween.ValueTo(target, hash);
    }

    /// <summary>
    /// Vector3 version, so the OnUpdateMethod receiver must take a Vector3.
    /// </summary>
    public void ValueTo(GameObject target,Vector3 from, Vector3 to, float time, string OnUpdateMethod = "OnUpdate")
    {
        Hashtable hash = new Hashtable();

        hash.Add("from", from);
        hash.Add("to", to);
        hash.Add("time", time);

        hash.Add("ignoretimescale", true);

        hash.Add("onupdate", OnUpdateMethod);

        iTween.ValueTo(target, hash);
    }

    /// <summary>
    /// x, y and z are always all sent, each defaulting to 1, so an axis the caller leaves out is
    /// set to 1 as well; a MoveTo given no values aims at position (1,1,1). isLocal picks local
    /// space, delay waits before the start, and name tags the tween.
    /// </summary>
    public void MakeTween(MoveTween tweenType, GameObject objToTween, float customX = 1f, 
                                        float customY = 1f, float customZ = 1f, float customTime = 1f,
                                        iTween.EaseType easeType = iTween.EaseType.linear,
                                        bool isLocal = false,
                                        string OnCompleteMethod = "OnCompleteTween",
                                        GameObject onCompleteTarget = null,
                                        float customTweenDelay = 0f, string customTweenName = "")
    {
        Hashtable hash = new Hashtable();

        hash.Add("x", customX);
        hash.Add("y", customY);
        hash.Add("z", customZ);

        hash.Add("time", customTime);

        hash.Add("ignoretimescale",true);
        hash.Add("delay", customTweenDelay);

        hash.Add("name", customTweenName);

        hash.Add("easetype", easeType);

        hash.Add("islocal", isLocal);

        // Without a target no oncomplete key is set, so OnCompleteMethod has no effect.
        if (onCompleteTarget != null)
        {
            hash.Add("oncompletetarget", onCompleteTarget);

            hash.Add("oncomplete", OnCompleteMethod);
        }

        switch (tweenType)
        {
            case MoveTween.MoveTo:
                iTween.MoveTo(objToTween, hash);
                break;
            case MoveTween.ScaleTo:
                iTween.ScaleTo(objToTween, hash);
                break;
            case MoveTween.MoveFrom:
                iTween.MoveFrom(objToTween, hash);
                break;
            case MoveTween.ScaleFrom:
                iTween.ScaleFrom(objToTween, hash);
                break;
            case MoveTween.RotateTo:
                iTween.RotateTo(objToTween, hash);
                break;
            case MoveTween.RotateFrom:
                iTween.RotateFrom(objToTween, hash);
                break;
            case MoveTween.RotateBy:
                iTween.RotateBy(objToTween, hash);
                break;
            // Reached only by an integer cast outside the seven MoveTween members. It still starts
            // a MoveTo before logging.
            default:
                iTween.MoveTo(objToTween, hash);
                Debug.LogError("tweenType " + tweenType.ToString() + " does not exist");
                break;
        }
    }

    //Overload to allow passing params
    public void MakeTween<T>(MoveTween tweenType, GameObject objToTween, float customX = 1f,
                                        float customY = 1f, float customZ = 1f, 
                                        bool useTime = true, float customTime = 1f,
                                        iTween.EaseType easeType = iTween.EaseType.linear,
                                        bool isLocal = false,
                                        string OnCompleteMethod = "OnCompleteTween",
                                        GameObject onCompleteTarget = null,
                                        T onCompletePrams = default(T),
                                        float customTweenDelay = 0f, string customTweenName = "")
    {
        // Like the non-generic MoveTween overload, plus useTime and onCompletePrams. With useTime
        // false, customTime goes to iTween as speed instead of a duration, so the tween's length
        // follows the distance covered.
        Hashtable hash = new Hashtable();
        hash.Add("x", customX);
        hash.Add("y", customY);
        hash.Add("z", customZ);

        if (useTime)
        {
            hash.Add("time", customTime);
        }
        else
        {
            hash.Add("speed", customTime);
        }

        hash.Add("ignoretimescale", true);
        hash.Add("delay", customTweenDelay);

        hash.Add("name", customTweenName);

        hash.Add("easetype", easeType);

        hash.Add("islocal", isLocal);

        //we allow this to be null in case we wanted to call this method in the inspector
        if (onCompleteTarget != null)
        {
            hash.Add("oncompletetarget", onCompleteTarget);

            hash.Add("oncomplete", OnCompleteMethod);

            // For a value type T, default(T), such as 0, is not null, so it is still sent; only a
            // null reference is left out.
            if (onCompletePrams != null)
            {
                hash.Add("oncompleteparams", onCompletePrams);
            }
                       
        }

        switch (tweenType)
        {
            case MoveTween.MoveTo:
                iTween.MoveTo(objToTween, hash);
                break;
            case MoveTween.ScaleTo:
                iTween.ScaleTo(objToTween, hash);
                break;
            case MoveTween.MoveFrom:
                iTween.MoveFrom(objToTween, hash);
                break;
            case MoveTween.ScaleFrom:
                iTween.ScaleFrom(objToTween, hash);
                break;
            case MoveTween.RotateTo:
                iTween.RotateTo(objToTween, hash);
                break;
            case MoveTween.RotateFrom:
                iTween.RotateFrom(objToTween, hash);
                break;
            case MoveTween.RotateBy:
                iTween.RotateBy(objToTween, hash);
                break;
            default:
                iTween.MoveTo(objToTween, hash);
                Debug.LogError("tweenType " + tweenType.ToString() + " does not exist");
                break;
        }
    }

    /// <summary>
    /// FadeTo moves objToTween's alpha toward customAlpha; FadeFrom starts at customAlpha and
    /// returns to the current alpha. Both run over customTime.
    /// </summary>
    public void MakeTween(FadeTween tweenType, GameObject objToTween, float customAlpha = 1f,
                                        float customTime = 1f,
                                        iTween.EaseType easeType = iTween.EaseType.linear,
                                        string OnCompleteMethod = "OnCompleteTween",
                                        GameObject onCompleteTarget = null,
                                        float customTweenDelay = 0f, string customTweenName = "")
    {
        Hashtable hash = new Hashtable();

        hash.Add("alpha", customAlpha);

        hash.Add("time", customTime);

        hash.Add("ignoretimescale", true);
        hash.Add("delay", customTweenDelay);

        hash.Add("name", customTweenName);

        hash.Add("easetype", easeType);

        switch (tweenType)
        {
            case FadeTween.FadeTo:
                iTween.FadeTo(objToTween, hash);
                break;
            case FadeTween.FadeFrom:
                iTween.FadeFrom(objToTween, hash);
                break;
            // Unlike the move overloads, an unknown value starts no tween here and only logs.
            default:
                Debug.LogError("tweenType " + tweenType.ToString() + " does not exist");
                break;
        }
    }

    /// <summary>
    /// Matches the default OnCompleteMethod name. iTween delivers that callback as a message to
    /// components on onCompleteTarget.
    /// </summary>
    public void OnCompleteTween()
    {
        Debug.Log("Tween Complete");
    }
}
