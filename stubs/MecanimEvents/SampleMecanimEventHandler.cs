// Stand-in for the Mecanim events sample: calls back when an Animator enters or leaves a state.
using System.Collections.Generic;
using UnityEngine;

public class SampleMecanimEventHandler : MonoBehaviour
{
    public delegate void Callback();

    private Animator animator;
    private bool hasLastState;
    private int lastStateHash;
    private Dictionary<int, List<Callback>> beginCallbacks = new Dictionary<int, List<Callback>>();
    private Dictionary<int, List<Callback>> endCallbacks = new Dictionary<int, List<Callback>>();

    // Binds to the Animator on this object or its children; the current state counts as newly begun.
    public void Init()
    {
        animator = GetComponent<Animator>();
        if (animator == null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        hasLastState = false;
    }

    public void RegisterOnStateBegin(int hash, Callback cb)
    {
        Add(beginCallbacks, hash, cb);
    }

    public void RegisterOnStateEnd(int hash, Callback cb)
    {
        Add(endCallbacks, hash, cb);
    }

    // Removes a callback of the same target and method (callers pass a new delegate).
    public void UnRegisterOnStateBegin(int hash, Callback cb)
    {
        List<Callback> list;
        if (cb == null || !beginCallbacks.TryGetValue(hash, out list))
        {
            return;
        }
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].Target == cb.Target && list[i].Method == cb.Method)
            {
                list.RemoveAt(i);
                return;
            }
        }
    }

    void Update()
    {
        if (animator == null)
        {
            return;
        }
        int hash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
        if (hasLastState && hash == lastStateHash)
        {
            return;
        }
        bool hadOld = hasLastState;
        int oldHash = lastStateHash;
        hasLastState = true;
        lastStateHash = hash;
        if (hadOld)
        {
            Fire(endCallbacks, oldHash);
        }
        Fire(beginCallbacks, hash);
    }

    private static void Add(Dictionary<int, List<Callback>> callbacks, int hash, Callback cb)
    {
        if (cb == null)
        {
            return;
        }
        List<Callback> list;
        if (!callbacks.TryGetValue(hash, out list))
        {
            list = new List<Callback>();
            callbacks[hash] = list;
        }
        list.Add(cb);
    }

    // Runs a copy, since callbacks may register or unregister.
    private static void Fire(Dictionary<int, List<Callback>> callbacks, int hash)
    {
        List<Callback> list;
        if (!callbacks.TryGetValue(hash, out list))
        {
            return;
        }
        foreach (Callback cb in list.ToArray())
        {
            cb();
        }
    }
}
