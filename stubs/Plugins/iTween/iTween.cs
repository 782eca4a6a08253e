// Stand-in for the iTween plug-in: MoveTo (along a path) and FadeTo, run by a component on the object it moves.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class iTween : MonoBehaviour
{
    const float LOOK_AHEAD = 0.05f;

    static readonly List<iTween> running_ = new List<iTween>();

    Hashtable args_;
    bool isFade_;
    bool started_;
    bool paused_;
    bool stopped_;
    float elapsed_;
    float time_;
    float delay_;
    string loopType_;
    string easeType_;
    Vector3[] path_;
    Renderer[] renderers_;
    float[] fromAlpha_;
    float toAlpha_;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween: Hash needs an even number of arguments");
            // An odd count gives an empty table here; iTween's Hash logs an error and returns
            // null.
            return table;
        }
        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, true);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.stopped_ = true;
            Destroy(tween);
        }
    }

    public static void Pause()
    {
        SetPaused(true);
    }

    public static void Resume()
    {
        SetPaused(false);
    }

    static void SetPaused(bool paused)
    {
        running_.RemoveAll(t => t == null);
        foreach (iTween tween in running_)
        {
            tween.paused_ = paused;
        }
    }

    static void Launch(GameObject target, Hashtable args, bool isFade)
    {
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        // Keys such as speed, islocal, includechildren, onstart and onupdate are ignored here,
        // though iTween honours them, so time alone sets the length and positions are always in
        // world space.
        iTween tween = target.AddComponent<iTween>();
        tween.args_ = clean;
        tween.isFade_ = isFade;
        tween.time_ = clean.ContainsKey("time") ? Convert.ToSingle(clean["time"]) : 1f;
        tween.delay_ = clean.ContainsKey("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
        tween.loopType_ = clean.ContainsKey("looptype") ? clean["looptype"].ToString().ToLowerInvariant() : "none";
        // Without easetype the tween runs linearly here, while iTween's own default ease is not
        // linear.
        tween.easeType_ = clean.ContainsKey("easetype") ? clean["easetype"].ToString() : "linear";
        running_.Add(tween);
    }

    void OnDestroy()
    {
        running_.Remove(this);
    }

    void Begin()
    {
        started_ = true;
        if (isFade_)
        {
            renderers_ = GetComponentsInChildren<Renderer>();
            fromAlpha_ = new float[renderers_.Length];
            for (int i = 0; i < renderers_.Length; i++)
            {
                fromAlpha_[i] = renderers_[i].material.color.a;
            }
            toAlpha_ = args_.ContainsKey("alpha") ? Convert.ToSingle(args_["alpha"]) : 0f;
            return;
        }
        // The path starts at its first point here, while iTween, unless movetopath is false, first
        // leads the object from where it stands to that point.
        if (args_["path"] is Vector3[] points)
        {
            path_ = (Vector3[])points.Clone();
        }
        else if (args_["path"] is Transform[] nodes)
        {
            path_ = Array.ConvertAll(nodes, n => n.position);
        }
        else if (args_["position"] is Vector3 position)
        {
            path_ = new[] { transform.position, position };
        }
        else
        {
            path_ = new[] { transform.position };
        }
    }

    void Update()
    {
        if (paused_ || stopped_)
        {
            return;
        }
        elapsed_ += Time.deltaTime;
        if (elapsed_ < delay_)
        {
            return;
        }
        if (!started_)
        {
            Begin();
        }
        float t = time_ > 0f ? (elapsed_ - delay_) / time_ : 1f;
        bool done = false;
        if (loopType_ == "loop")
        {
            t -= (float)Math.Floor(t);
        }
        else if (loopType_ == "pingpong")
        {
            t %= 2f;
            if (t > 1f)
            {
                t = 2f - t;
            }
        }
        else if (t >= 1f)
        {
            t = 1f;
            done = true;
        }
        Apply(Ease(t));
        if (done)
        {
            stopped_ = true;
            Complete();
            Destroy(this);
        }
    }

    float Ease(float t)
    {
        EaseType ease;
        // Names are matched against HOTween's EaseType case-insensitively, so an iTween ease it
        // lacks, such as spring, falls back to linear here.
        if (!easeType_.Equals("linear", StringComparison.OrdinalIgnoreCase) && Enum.TryParse(easeType_, true, out ease))
        {
            return Easing.Evaluate(ease, t, 1f);
        }
        return t;
    }

    void Apply(float t)
    {
        if (isFade_)
        {
            for (int i = 0; i < renderers_.Length; i++)
            {
                if (renderers_[i] != null)
                {
                    Color color = renderers_[i].material.color;
                    color.a = fromAlpha_[i] + (toAlpha_ - fromAlpha_[i]) * t;
                    renderers_[i].material.color = color;
                }
            }
            return;
        }
        Vector3 position = PointOnPath(t);
        transform.position = position;
        if (args_["orienttopath"] is bool orient && orient)
        {
            Vector3 ahead = PointOnPath(Math.Min(t + LOOK_AHEAD, 1f));
            if (ahead != position)
            {
                Quaternion look = Quaternion.LookRotation(ahead - position);
                float lookTime = args_.ContainsKey("looktime") ? Convert.ToSingle(args_["looktime"]) : 0f;
                transform.rotation = lookTime > 0f ? Quaternion.Slerp(transform.rotation, look, Time.deltaTime / lookTime) : look;
            }
        }
    }

    // Catmull-Rom through the points, each segment taking the same share of the time.
    Vector3 PointOnPath(float t)
    {
        if (path_.Length == 1)
        {
            return path_[0];
        }
        int sections = path_.Length - 1;
        int i = Math.Max(0, Math.Min((int)(t * sections), sections - 1));
        float u = t * sections - i;
        Vector3 p0 = path_[Math.Max(i - 1, 0)];
        Vector3 p1 = path_[i];
        Vector3 p2 = path_[i + 1];
        Vector3 p3 = path_[Math.Min(i + 2, path_.Length - 1)];
        return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (p2 - p0) * u + 2f * p1);
    }

    void Complete()
    {
        if (!args_.ContainsKey("oncomplete"))
        {
            return;
        }
        GameObject target = args_["oncompletetarget"] as GameObject ?? gameObject;
        string method = args_["oncomplete"].ToString();
        if (args_.ContainsKey("oncompleteparams"))
        {
            target.SendMessage(method, args_["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
}
